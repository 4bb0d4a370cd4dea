/*
 * Reads and writes port and radio settings on networked units over SNMP for the configuration
 * form. The read methods build object identifiers by joining resource-table strings with a port
 * number, pass them to GetValues or SNMPGetRequest, and copy the returned strings by position into
 * out parameters. The write methods first validate their arguments. They then point the form-wide
 * snmpManager at the address, run DiscoverDevices and use deviceRegistry to confirm the address
 * belongs to a charger. Finally they clear and refill snmpManager.Objects and send it all in one
 * set request under the write community. Each write changes the shared manager's RemoteHost,
 * Community and Objects, and the parameter setters also change and restore its Timeout; caught
 * exceptions are shown in message boxes and turned into a false result.
 */
using System;
using System.Windows.Forms;

using BoltConfig.Devices;
using System.Security.Cryptography;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        // QUERY stand alone functions and methods

        /////////////////////////////////
        private bool ReadChannelStatus(string strIP, ushort nCommPort, out string strCommPort, out string strLicense, out string strDateTime,
            out string strExpiration, out UInt16 nRf)
        ///  Purpose    :   Queries the status values of a port on a unit
        ///  Inputs     :   IPAddress as a string, port number
        ///              :   strCommPort, strLicense, strDateTime, strExpiration, nRf passed by reference
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // aData is declared outside the try so the count check and the count error message
            // after the inner block can both read what GetValues put in it.
            string[] aData;
            try
            {
                // The wait cursor covers the blocking GetValues call; each error path below sets
                // the default cursor back before it opens a message box.
                Cursor waitCursor = Cursors.WaitCursor;
                Cursor.Current = waitCursor;
                // Empty defaults are set first, so when GetValues fails the method returns false
                // with empty strings and zero rather than leftover values.
                strCommPort = "";
                strLicense = "";
                strDateTime = "";
                strExpiration = "";
                nRf = 0;
                // Five OIDs are built from resource-table prefixes and the port number. The first
                // two have a suffix after the port and the last three end with it, so for port 3
                // the third OID is its prefix followed by "3". The position of each OID in this
                // array decides which out parameter its value fills below.
                string[] aOID = {ResourceStrings.LookupString(164276) + nCommPort.ToString() + ResourceStrings.LookupString(164182),
                    ResourceStrings.LookupString(164187) + nCommPort.ToString() + ResourceStrings.LookupString(164182),
                    ResourceStrings.LookupString(164213) + nCommPort.ToString(),
                    ResourceStrings.LookupString(164119) + nCommPort.ToString(),
                    ResourceStrings.LookupString(164145) + nCommPort.ToString()};
                // GetValues is expected to return one string per OID in the same order. A false
                // result ends the method at once, leaving the empty defaults in place.
                bool bSuccess = GetValues(strIP, aOID, out aData);
                if (bSuccess == false)
                {
                    // Error, don't process output
                    return bSuccess;
                }
                // At least five values are needed to fill every output. Extra values are ignored,
                // and a shorter result falls through to the count error below.
                if (aData.Length >= 5)
                {
                    try
                    {
                        // Values are mapped by position: the first OID's result goes to strLicense
                        // and the second to strCommPort, following the aOID order rather than the
                        // order of the method's parameters.
                        strLicense = aData[0];
                        strCommPort = aData[1];
                        strDateTime = aData[2];
                        strExpiration = aData[3];
                        // Convert.ToUInt16 throws FormatException for non-numeric text and
                        // OverflowException outside 0 to 65535 (for example "70000" or "-1"); such
                        // an exception is caught by the handler just below, after the four string
                        // outputs have already been set.
                        nRf = Convert.ToUInt16(aData[4]);
                        return bSuccess;
                    }
                    catch (Exception e)
                    {
                        // The cursor is reset before the dialog so the user is not shown a busy
                        // cursor while the message box waits for input.
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceStrings.LookupString(164050) + strIP + ResourceStrings.LookupString(164088) + e.Message,
                            ResourceStrings.LookupString(164093), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return bSuccess;
                    }
                }
                // Reached only when GetValues succeeded but returned fewer than five values; the
                // message includes the count actually received, for example 3.
                Cursor.Current = Cursors.Default;
                // Invalid number of return values
                MessageBox.Show(ResourceStrings.LookupString(163975) + strIP + ResourceStrings.LookupString(164019) + aData.Length.ToString(),
                    ResourceStrings.LookupString(164093), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception e)
            {
                // Catches anything thrown while building the OIDs or querying, including reading
                // Length when aData comes back null.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(164050) + strIP + ResourceStrings.LookupString(164088) + e.Message,
                    ResourceStrings.LookupString(164093), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The outputs are assigned again because C# requires every out parameter to be
                // definitely assigned on each return path, and the exception may have been thrown
                // before the first assignments ran.
                strCommPort = "";
                strLicense = "";
                strDateTime = "";
                strExpiration = "";
                nRf = 0;
                return false;
            }
        }
        /////////////////////////////////
        private bool ReadChannelInfo(string strIP, ushort nCommPort, out string strUsername, out string strPassword,
            out string strValue3, out string strValue4)
        ///  Purpose    :   Returns four information values of a port on a unit
        ///  Inputs     :   IPAddress as a string, port number, four strings that are passed
        ///             :       by reference
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // Filled through the out parameter of GetValues and read by both the count check and
            // the count error message.
            string[] aData;
            try
            {
                Cursor waitCursor = Cursors.WaitCursor;
                Cursor.Current = waitCursor;
                // Empty defaults are what callers get back alongside false when GetValues fails.
                strUsername = "";
                strPassword = "";
                strValue3 = "";
                strValue4 = "";
                // Four OIDs: the first two put a suffix after the port number and the last two end
                // with it. Their order decides which output each returned value fills.
                string[] aOID ={ ResourceStrings.LookupString(163939) + nCommPort.ToString() + ResourceStrings.LookupString(163965),
            ResourceStrings.LookupString(163842) + nCommPort.ToString() + ResourceStrings.LookupString(163965),
            ResourceStrings.LookupString(163868) + nCommPort.ToString(),
            ResourceStrings.LookupString(163902) + nCommPort.ToString()};
                // All four values are fetched in one call; a false result skips the mapping and
                // returns the empty defaults.
                bool bSuccess = GetValues(strIP, aOID, out aData);
                if (bSuccess == false)
                {
                    // Error, don't process output
                    return bSuccess;
                }
                // Four values are required. Shorter results fall through to the count error, and
                // longer ones have their extra entries ignored.
                if (aData.Length >= 4)
                {
                    try
                    {
                        // The first returned value is assigned to strPassword and the second to
                        // strUsername, so the mapping follows the aOID positions, not the
                        // parameter order of the method.
                        strPassword = aData[0];
                        strUsername = aData[1];
                        strValue3 = aData[2];
                        strValue4 = aData[3];
                        return bSuccess;
                    }
                    catch (Exception e)
                    {
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceStrings.LookupString(165848) + strIP + ResourceStrings.LookupString(165766) + e.Message,
                            ResourceStrings.LookupString(165771), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return bSuccess;
                    }
                }
                // Reached when GetValues succeeded but fewer than four values came back; the
                // message reports how many did.
                Cursor.Current = Cursors.Default;
                // Invalid number of return values
                MessageBox.Show(ResourceStrings.LookupString(165773) + strIP + ResourceStrings.LookupString(165817) + aData.Length.ToString(),
                    ResourceStrings.LookupString(165771), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception e)
            {
                // This handler does not return. Control falls out of the catch to the resets
                // below, which satisfy the definite-assignment rule for out parameters on this
                // path.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(165848) + strIP + ResourceStrings.LookupString(165766) + e.Message,
                    ResourceStrings.LookupString(165771), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Only the outer catch reaches these lines, since every path inside the try returns
            // before here.
            strUsername = "";
            strPassword = "";
            strValue3 = "";
            strValue4 = "";
            return false;
        }
        /////////////////////////////////
        private bool WriteChannelValue(string strIP, ushort nCommPort, string strLicense)
        ///  Purpose    :   Writes a value of up to 5 characters to a port of a charger and sets the port's reset object
        ///  Inputs     :   IPAddress as a string, port number, value string
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // Checks run in this order: address, value content, value length, discovery, device
            // lookup, device kind, port range. Nothing is sent until all of them pass.
            try
            {
                // An empty address is rejected before any network work is done.
                if (strIP == "")
                {
                    MessageBox.Show(ResourceStrings.LookupString(165737) + strIP, ResourceStrings.LookupString(165633),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // InputValidator.IsValid decides which input is acceptable; a rejected value is
                // shown back in the warning.
                if (InputValidator.IsValid(strLicense) == false)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165641) + strLicense, ResourceStrings.LookupString(165633),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // The value sent is always exactly five characters: longer input is refused here
                // rather than truncated, and shorter input is padded below.
                if (strLicense.Length > 5)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165592) + strLicense, ResourceStrings.LookupString(165633), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
                // Trailing spaces fill the value out to length five, so "AB" becomes "AB" followed
                // by three spaces, and the octet string sent always has five characters.
                if (strLicense.Length < 5)
                {
                    strLicense = strLicense.PadRight(5);
                }
                {
                    // RemoteHost is set before discovery and before the set request; it stays set
                    // to strIP after the method returns.
                    Cursor.Current = Cursors.WaitCursor;
                    snmpManager.RemoteHost = strIP;
                    // A failed discovery ends the method with false and the default cursor, with
                    // no message shown here.
                    if (DiscoverDevices() == false)
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                    // The object list is emptied after discovery so the set request carries only
                    // the two objects added below.
                    snmpManager.Objects.Clear();
                    ExtendedDevice dt;
                    // The lookup must succeed and yield a non-null entry; either failure produces
                    // the same warning naming the address.
                    if (deviceRegistry.TryGetDevice(strIP, out dt) == false || dt == null)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(165505) + strIP, ResourceStrings.LookupString(165633), MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                        return false;
                    }
                    // Only a device whose Kind is Charger accepts this write; any other kind is
                    // refused with a warning.
                    if (dt.Kind != DeviceType.Charger)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(165526) + strIP, ResourceStrings.LookupString(165633), MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                        return false;
                    }
                    // A port passes when it lies from 1 up to the device's MappedCode, or when it
                    // equals MappedCode. With MappedCode 4, ports 1 to 4 pass and 0 or 5 fail;
                    // with MappedCode 0, only port 0 passes.
                    if (!(nCommPort > 0 && nCommPort <= ((Device)dt).MappedCode || nCommPort == ((Device)dt).MappedCode))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(165548) + nCommPort.ToString(),
                            ResourceStrings.LookupString(165633), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    // The first object carries the padded value as an octet string, at an OID that
                    // has the port number between a prefix and a suffix.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(165446) + nCommPort.ToString() + ResourceStrings.LookupString(165472),
                        Value = strLicense,
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString
                   });
                    // The second object is an integer at an OID ending in the port number, with a
                    // fixed value from the resource table. Both objects go out together in the
                    // single set request.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(165477) + nCommPort.ToString(),
                        Value = ResourceStrings.LookupString(165382),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    try
                    {
                        // The community is set after discovery and right before the send, so the
                        // set request uses the write community whatever the manager held before.
                        snmpManager.Community = Globals.SNMPCommunity_Write; // Make sure I have write access
                        // One request sends every object in snmpManager.Objects, which at this
                        // point holds exactly the two added above.
                        snmpManager.SendSetRequest();
                        // A true result from CheckSnmpManagerError is treated as a failed write.
                        if (CheckSnmpManagerError())
                        {
                            Cursor.Current = Cursors.Default;
                            return false;
                        }

                    }
                    catch (Exception e)
                    {
                        // Exceptions from the send itself are reported with the address and the
                        // exception text.
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ResourceStrings.LookupString(165380) + strIP + ResourceStrings.LookupString(165408) + e.Message,
                            ResourceStrings.LookupString(165413), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                // True is returned only after the request was sent and CheckSnmpManagerError
                // reported no error.
                return true;
            }
            catch (Exception e)
            {
                // The outer handler covers exceptions from validation, discovery and the device
                // checks, and uses a different leading message from the send handler.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(165423) + strIP + ResourceStrings.LookupString(165408) + e.Message,
                    ResourceStrings.LookupString(165413), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /////////////////////////////////
        private bool ReadSingleValue(string strIP, ushort nCommPort, out string strUnitDateTime)
        ///  Purpose    :   Queries a single value of a port from a unit
        ///  Inputs     :   IPAddress as a string, port number, strUnitDateTime passed by reference
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            string strOID;
            string strData;
            try
            {
                Cursor waitCursor = Cursors.WaitCursor;
                Cursor.Current = waitCursor;
                // Defaults to empty so that a failed get leaves no stale text in the output.
                strUnitDateTime = "";
                // A single OID with the port number between a prefix and a suffix; for port 2 it
                // is the prefix, then "2", then the suffix.
                strOID = ResourceStrings.LookupString(165339) + nCommPort.ToString() + ResourceStrings.LookupString(165365);
                // SNMPGetRequest returns the value through strData, which is copied to the output
                // only when the call succeeds.
                bool bSuccess = SNMPGetRequest(strIP, strOID, out strData);
                if (bSuccess)
                {
                    strUnitDateTime = strData;
                }
                // The success flag from SNMPGetRequest is passed through unchanged.
                return bSuccess;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(165370) + strIP + ResourceStrings.LookupString(165280) + e.Message,
                    ResourceStrings.LookupString(165285), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached only from the catch. The output is assigned again because the exception may
            // have come before its first assignment, and C# requires out parameters to be assigned
            // on every return.
            strUnitDateTime = "";
            return false;
        }
        /////////////////////////////////
        private bool SetAllChannelsParameters(string strIP, int nPower, int nGradient, int nFreqCorrection, int nRFAttenuation, int nSquelch, int nDistance, int nModDeviation = 0,
            int nAFCompRate = 0, int nPool = 0)
        ///  Purpose    :   Sets the parameters on every channel of a charger via SNMP
        ///  Inputs     :   IPAddress as a string, parameter values
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // Receives the registry entry for the address; it is cast to Device below to reach its
            // Entries.
            ExtendedDevice dt;
            // The manager's current timeout is saved so it can be restored after this method
            // shortens it for the request.
            int nOriginalTimeout = snmpManager.Timeout;

            // All validation happens before any network traffic or timeout change, so a rejected
            // argument leaves snmpManager untouched. nPower accepts 0 to 2 and the other checked
            // values only 0 or 1, while nDistance is sent as given.
            try
            {
                // Check inputs
                if (nPower < 0 || nPower > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165295),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nGradient < 0 || nGradient > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165223),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nFreqCorrection < 0 || nFreqCorrection > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165132),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nRFAttenuation < 0 || nRFAttenuation > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165178),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nSquelch < 0 || nSquelch > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165094),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // The optional arguments default to 0, which passes their checks, so callers can
                // leave them out.
                if (nPool < 0 || nPool > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165005),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nModDeviation < 0 || nModDeviation > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(165048),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nAFCompRate < 0 || nAFCompRate > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(164973),
                        ResourceStrings.LookupString(165215), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // From here on the shared manager is changed: the target host and a timeout of 10
                // replace the previous settings.
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = strIP;
                snmpManager.Timeout = 10;
                // On a failed discovery the saved timeout is put back before returning.
                if (DiscoverDevices() == false)
                {
                    snmpManager.Timeout = nOriginalTimeout;
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                // Clearing after discovery means the request below holds only the objects this
                // method adds.
                snmpManager.Objects.Clear();
                if (deviceRegistry.TryGetDevice(strIP, out dt) == false || dt == null)
                {
                    MessageBox.Show(ResourceStrings.LookupString(164901) + strIP, ResourceStrings.LookupString(165215), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }
                if (dt.Kind != DeviceType.Charger)
                {
                    MessageBox.Show(ResourceStrings.LookupString(164922) + strIP, ResourceStrings.LookupString(165215), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }
                // ntemp holds the current record's Level, which becomes the trailing index of
                // every OID in that channel's group.
                int ntemp = 1;
                // Each record in Entries adds a group of ten integer objects, and all groups go
                // out in one set request; three records give thirty objects. An empty Entries adds
                // no objects.
                foreach (DeviceRecord lsot in ((Device)dt).Entries.Values)
                {
                    // Level, not the record's position in Entries, selects the channel index, so a
                    // record with Level 5 produces OIDs ending in "5".
                    ntemp = lsot.Level;
                    // Each object's OID is a resource-table prefix followed by the Level, and each
                    // value is the decimal text of the argument.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166864) + ntemp.ToString(),
                        Value = nGradient.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166897) + ntemp.ToString(),
                        Value = nFreqCorrection.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166802) + ntemp.ToString(),
                        Value = nRFAttenuation.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166835) + ntemp.ToString(),
                        Value = nSquelch.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166732) + ntemp.ToString(),
                        Value = nPower.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166765) + ntemp.ToString(),
                        Value = nDistance.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166670) + ntemp.ToString(),
                        Value = nPool.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166703) + ntemp.ToString(),
                        Value = nModDeviation.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166600) + ntemp.ToString(),
                        Value = nAFCompRate.ToString(),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                    // The last object of each group takes a fixed value from the resource table
                    // rather than an argument, and is added after the nine parameter objects for
                    // that channel.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                    {
                        Oid = ResourceStrings.LookupString(166633) + ntemp.ToString(),
                        Value = ResourceStrings.LookupString(166538),
                        ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                    });
                }
                try
                {
                    // The write community is set just before sending, after discovery has
                    // finished.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    // The original timeout is restored right after the send and before the error
                    // check, so it is back in place whether or not the check reports a failure.
                    snmpManager.Timeout = nOriginalTimeout;
                    // Any reported error fails the whole call; since every channel went out in one
                    // request, there is no per-channel result.
                    if (this.CheckSnmpManagerError())
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // When the send throws, the saved timeout is restored here instead of on the
                    // line after the send.
                    Cursor.Current = Cursors.Default;
                    snmpManager.Timeout = nOriginalTimeout;
                    MessageBox.Show(ResourceStrings.LookupString(166536) + strIP + ResourceStrings.LookupString(166564) + e.Message,
                        ResourceStrings.LookupString(166569), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception e)
            {
                // The outer handler also restores the saved timeout, covering exceptions thrown
                // anywhere after the timeout was shortened.
                Cursor.Current = Cursors.Default;
                snmpManager.Timeout = nOriginalTimeout;
                MessageBox.Show(ResourceStrings.LookupString(166579) + strIP + ResourceStrings.LookupString(166564) + e.Message,
                    ResourceStrings.LookupString(166569), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /////////////////////////////////
        private bool SetIncrementedParameters(string strIP, int nPower, int nGradient, int nFreqCorrection, int nRFAttenuation, int nSquelch, int nDistance, int nModDeviation = 0,
            int nAFCompRate = 0, int nPool = 0)
        ///  Purpose    :   Sets the parameters of a charger via SNMP, each value sent increased by one
        ///  Inputs     :   IPAddress as a string, parameter values
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // Receives the registry entry used for the charger check.
            ExtendedDevice dt;
            // Saved so the shortened timeout can be undone after the request.
            int nOriginalTimeout = snmpManager.Timeout;

            // Ranges here: nPower and nDistance accept 0 to 2, and every other value only 0 or 1.
            // The optional arguments default to 0 and pass.
            try
            {
                // Check inputs
                if (nPower < 0 || nPower > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166495),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nDistance < 0 || nDistance > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166423),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nGradient < 0 || nGradient > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166344),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nFreqCorrection < 0 || nFreqCorrection > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166389),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nRFAttenuation < 0 || nRFAttenuation > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166307),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nSquelch < 0 || nSquelch > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166223),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nPool < 0 || nPool > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166262),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nModDeviation < 0 || nModDeviation > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166177),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nAFCompRate < 0 || nAFCompRate > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166102),
                        ResourceStrings.LookupString(166415), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Each value is raised by one only after validation, so the device receives 1 to 3
                // for power and distance and 1 or 2 for the rest; for example, nSquelch 0 is sent
                // as "1" and nPower 2 as "3".
                nGradient = nGradient + 1;
                nFreqCorrection = nFreqCorrection + 1;
                nRFAttenuation = nRFAttenuation + 1;
                nSquelch = nSquelch + 1;
                nPool = nPool + 1;
                nModDeviation = nModDeviation + 1;
                nAFCompRate = nAFCompRate + 1;
                nPower = nPower + 1;
                nDistance = nDistance + 1;
                // The manager is changed only after the offsets are applied: target host first,
                // then the same shortened timeout of 10 as the other setters.
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = strIP;
                snmpManager.Timeout = 10;
                // A failed discovery ends the method with false.
                if (DiscoverDevices() == false)
                {
                    return false;
                }
                // Emptied after discovery so only the nine objects below are sent.
                snmpManager.Objects.Clear();
                if (deviceRegistry.TryGetDevice(strIP, out dt) == false || dt == null)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166030) + strIP, ResourceStrings.LookupString(166415), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }
                if (dt.Kind != DeviceType.Charger)
                {
                    MessageBox.Show(ResourceStrings.LookupString(166051) + strIP, ResourceStrings.LookupString(166415), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }
                // These OIDs come straight from the resource table with no channel index appended,
                // so the request carries nine unit-level objects rather than one group per
                // channel.
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(166073),
                    Value = nGradient.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(165972),
                    Value = nFreqCorrection.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(166007),
                    Value = nRFAttenuation.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(165906),
                    Value = nSquelch.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(165933),
                    Value = nPower.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167880),
                    Value = nDistance.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167915),
                    Value = nModDeviation.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167814),
                    Value = nAFCompRate.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                // nPool is added last here, while SetAllChannelsParameters adds it before the
                // modulation deviation; the order on the wire follows this list, not the parameter
                // list.
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167841),
                    Value = nPool.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });

                try
                {
                    // The write community is set immediately before the send.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    // The timeout is restored before the error check, so both outcomes leave the
                    // original value.
                    snmpManager.Timeout = nOriginalTimeout;
                    if (this.CheckSnmpManagerError())
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // Restores the timeout when the send throws.
                    Cursor.Current = Cursors.Default;
                    snmpManager.Timeout = nOriginalTimeout;
                    MessageBox.Show(ResourceStrings.LookupString(167868) + strIP + ResourceStrings.LookupString(167768) + e.Message,
                        ResourceStrings.LookupString(167773), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Covers exceptions raised after the timeout change but outside the send,
                // restoring the saved value.
                Cursor.Current = Cursors.Default;
                snmpManager.Timeout = nOriginalTimeout;
                MessageBox.Show(ResourceStrings.LookupString(167783) + strIP + ResourceStrings.LookupString(167768) + e.Message,
                    ResourceStrings.LookupString(167773), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /////////////////////////////////
        private bool SetDeviceLimits(string strIP, int nPower, int nGradient, int nFreqCorrection, int nRFAttenuation, int nSquelch, int nDistance, int nModDeviation = 0,
            int nAFCompRate = 0, int nPool = 0)
        ///  Purpose    :   Sets the limit parameters of a charger via SNMP
        ///  Inputs     :   IPAddress as a string, parameter values
        /// Outputs     :   True if successful, False if failed
        /// 
        /////////////////////////////////

        {
            // Receives the registry entry used for the charger check.
            ExtendedDevice dt;
            // Saved so the shortened timeout can be restored once the request has run.
            int nOriginalTimeout = snmpManager.Timeout;

            // These ranges are wider than in the other setters. nPower, nGradient,
            // nFreqCorrection, nRFAttenuation, nSquelch and nPool accept 0 to 2; nDistance,
            // nModDeviation and nAFCompRate accept 0 to 3.
            try
            {
                // Check inputs
                if (nPower < 0 || nPower > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167695),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nDistance < 0 || nDistance > 3)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167623),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nGradient < 0 || nGradient > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167678),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nFreqCorrection < 0 || nFreqCorrection > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167593),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nRFAttenuation < 0 || nRFAttenuation > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167509),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nSquelch < 0 || nSquelch > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167431),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nPool < 0 || nPool > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167468),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nModDeviation < 0 || nModDeviation > 3)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167389),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (nAFCompRate < 0 || nAFCompRate > 3)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167309),
                        ResourceStrings.LookupString(167743), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Values are sent unchanged, without the offset of one that
                // SetIncrementedParameters applies.
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = strIP;
                // The same shortened timeout as the other setters; it is restored after the send
                // or in the handlers.
                snmpManager.Timeout = 10;
                if (DiscoverDevices() == false)
                {
                    return false;
                }
                // Emptied after discovery so the request holds only the objects added below.
                snmpManager.Objects.Clear();
                if (deviceRegistry.TryGetDevice(strIP, out dt) == false || dt == null)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167240) + strIP, ResourceStrings.LookupString(167743), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }
                if (dt.Kind != DeviceType.Charger)
                {
                    MessageBox.Show(ResourceStrings.LookupString(167261) + strIP, ResourceStrings.LookupString(167743), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    return false;
                }

                // Nine unit-level integer objects at fixed OIDs from the resource table, one per
                // argument, all sent in one request.
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167291),
                    Value = nGradient.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167190),
                    Value = nFreqCorrection.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167217),
                    Value = nRFAttenuation.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167116),
                    Value = nSquelch.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167151),
                    Value = nPower.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167050),
                    Value = nDistance.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167077),
                    Value = nModDeviation.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(166976),
                    Value = nAFCompRate.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject
                {
                    Oid = ResourceStrings.LookupString(167011),
                    Value = nPool.ToString(),
                    ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger
                });
                try
                {
                    // The write community is set right before the send.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    // Restored before the error check so the original timeout is back on both
                    // outcomes.
                    snmpManager.Timeout = nOriginalTimeout;
                    if (this.CheckSnmpManagerError())
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // Restores the timeout when the send throws and reports the address and
                    // exception text.
                    Cursor.Current = Cursors.Default;
                    snmpManager.Timeout = nOriginalTimeout;
                    MessageBox.Show(ResourceStrings.LookupString(167038) + strIP + ResourceStrings.LookupString(166938) + e.Message,
                        ResourceStrings.LookupString(166943), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception e)
            {
                // The outer handler restores the saved timeout for exceptions raised outside the
                // send.
                Cursor.Current = Cursors.Default;
                snmpManager.Timeout = nOriginalTimeout;
                MessageBox.Show(ResourceStrings.LookupString(166945) + strIP + ResourceStrings.LookupString(166938) + e.Message,
                    ResourceStrings.LookupString(166943), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
