/*
 * Builds and sends one SNMP set request that writes a table of per-band threshold strings to a
 * meter, optionally paired with per-slot binary keys and followed by scalar device settings. Each
 * of the four methods validates its arguments, reporting most problems in message boxes, and pads
 * thresholds in place. It then points the shared snmpManager at the target host, runs
 * DiscoverDevices, clears the object list and switches to the write community. Finally it appends
 * one SNMPObject per value and sends them all with SendSetRequest. The two device-config methods
 * also require the host to be registered in deviceRegistry as a Multichannel or Stationary device.
 * Each method returns true only when the send succeeded and CheckSnmpManagerError reported
 * nothing; every other exit returns false.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Shared by all four write methods: each call overwrites RemoteHost, Community and the
        /// Objects list, so one write must finish before another starts on this instance.
        /// </summary>
        private nsoftware.IPWorksSNMP.Snmpmgr snmpManager;
        /// <summary>
        /// Looked up by the remote IP string in the device-config methods to decide whether the
        /// target may receive multi-channel settings.
        /// </summary>
        private DeviceRegistry deviceRegistry;

        //****SNMP Function: Sets the PM thresholds for up to 8 bands of 4 thresholds each****
        private bool WriteValueTable(string remoteIP, string[] thresholds)
        {
            // Writes only the threshold table: up to 8 bands of 4 text values, no keys and no
            // trailing setting. Validation failures return false before the cursor changes, and
            // any unexpected exception, including a null argument array, lands in the outer catch.
            try
            {
                // Used first as the validation index and later as the flat index into thresholds
                // while the band/threshold loops build the object list.
                int i;
                UInt16 band;
                // Check that the number of thresholds is between 4 and 32 and divisible by 4
                if (thresholds.Length < 4 || thresholds.Length > 32)
                {
                    DialogResult result = MessageBox.Show("Threshold Value must contain 4 - 32 values" + thresholds, ResourceStrings.LookupString(179210), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Returning here needs no cursor reset because WaitCursor is set only after
                    // all validation has passed.
                    return false;
                }
                // Together with the range check this accepts exactly eight counts: 4, 8, 12, 16,
                // 20, 24, 28 or 32; for example 6 values are rejected here.
                if (thresholds.Length % 4 != 0)
                {

                    MessageBox.Show("PM Threshold value must be divisible by 4, please re-enter.  " + thresholds, ResourceStrings.LookupString(179210), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Check that no threshold is longer than 5 characters
                for (i = 0; i < thresholds.Length; i++)
                {
                    // Only the length is tested here, not whether the text is numeric, so "12ab"
                    // passes and is sent as is.
                    if (thresholds[i].Length > 5)
                    {
                        MessageBox.Show("PM Threshold value must contain a number between 0 and 99999.  " + thresholds[i], ResourceStrings.LookupString(179210), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    // Short entries are normalised so every non-blank value going out is exactly 5
                    // characters long.
                    if (thresholds[i].Length < 5)
                    {
                        if (thresholds[i].Trim() != "")
                        {
                            // Pads with trailing spaces, e.g. "42" becomes "42" followed by three
                            // spaces; the caller's array is changed too because arrays are passed
                            // by reference.
                            thresholds[i] = thresholds[i].PadRight(5);
                        }

                        else
                        {
                            // A short whitespace-only entry such as "  " is sent as an empty
                            // string rather than padded spaces.
                            thresholds[i] = "";
                        }
                    }
                    // Covers the case the branch above cannot: a value of exactly 5 spaces skips
                    // the short-length branch but still collapses to "" here.
                    if (thresholds[i].Trim() == "")
                    {
                        thresholds[i] = "";
                    }
                }
                // From here on every return path resets the cursor to Default, including the
                // discovery failure and both catch blocks.
                Cursor.Current = Cursors.WaitCursor;
                // Initialize SNMP Connection
                snmpManager.RemoteHost = remoteIP;
                // RemoteHost is assigned before discovery so DiscoverDevices runs against this
                // host; a failed discovery aborts before any object is queued.
                if (!DiscoverDevices()) { Cursor.Current = Cursors.Default; return false; }
                // Cleared after discovery so the set request carries only the objects added below
                // and nothing left in the list from earlier calls.
                snmpManager.Objects.Clear();
                // Switches to the write community for the set; the manager keeps this value after
                // the method returns.
                snmpManager.Community = Globals.SNMPCommunity_Write;


                // Despite its name this is the number of thresholds per band; the outer loop fixes
                // the band count at 8, giving at most 32 slots.
                UInt16 bands = 4;
                // Restarts the flat index at the first threshold after validation left it at
                // thresholds.Length.
                i = 0;
                // Set thresholds for 8 bands
                for (band = 1; band <= 8; band++)
                {
                    // Slot i maps to band i/4+1 and threshold i%4+1; e.g. i = 6 gives band 2,
                    // threshold 3.
                    for (UInt16 threshold = 1; threshold <= bands; threshold++)
                    {
                        // With fewer than 32 values the inner loop stops for each remaining band,
                        // so with 12 values only bands 1 to 3 get objects and bands 4 to 8 add
                        // nothing.
                        if (i >= thresholds.Length)
                        {
                            break;
                        }
                        // The OID is the looked-up prefix followed by "band.threshold", and the
                        // threshold text is sent as an octet string.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(173030) +
                                          band.ToString() + "." + threshold.ToString(),
                            Value = thresholds[i],
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                        // Advances only after an object is queued, keeping i equal to the number
                        // of thresholds written so far.
                        i++;
                    }
                }
                // Send the SNMP request, check for errors
                try
                {
                    // All queued objects go out together in a single set request.
                    snmpManager.SendSetRequest();
                    // Check the response for error/no error messages
                    if (CheckSnmpManagerError())
                    {
                        // A reported SNMP error still resets the cursor before returning false.
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Catches only exceptions from the send or the error check, so the message can
                    // name the host that could not be reached.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Problem with SNMP connection to meter, IP Address: " + remoteIP + "\nError Message: " +
                                     ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                Cursor.Current = Cursors.Default;
                // Reaching here means the request was sent and no error was reported.
                return true;
            }

            catch (Exception ex)
            {
                // Catches anything thrown earlier, such as a null array at the Length checks or an
                // exception from the object list.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("There was an error in SnmpSetPm: " + ex.Message + "\nError Message: " + ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        
        //****SNMP Function: Sets the PM thresholds and keys for up to 8 bands of 4 thresholds each****
        private bool WriteKeyedTable(string remoteIP, string[] thresholds, string[] publicKeyBytes)
        {
            // Like WriteValueTable, but each slot also carries a binary key taken from
            // publicKeyBytes, and one integer setting is appended after the table.
            try
            {
                int i;
                UInt16 band;
                // Check that the number of thresholds is between 4 and 32 and divisible by 4
                if (thresholds.Length < 4 || thresholds.Length > 32)
                {
                    DialogResult result = MessageBox.Show("Threshold Value must contain 4 - 32 values" + thresholds, ResourceStrings.LookupString(172801), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (thresholds.Length % 4 != 0)
                {

                    MessageBox.Show("PM Threshold value must be divisible by 4, please re-enter.  " + thresholds, ResourceStrings.LookupString(172801), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Check that no threshold is longer than 5 characters
                for (i = 0; i < thresholds.Length; i++)
                {
                    if (thresholds[i].Length > 5)
                    {
                        MessageBox.Show("PM Threshold value must contain a number between 0 and 99999.  " + thresholds[i], ResourceStrings.LookupString(172801), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    if (thresholds[i].Length < 5)
                    {
                        if (thresholds[i].Trim() != "")
                        {
                            thresholds[i] = thresholds[i].PadRight(5);
                        }

                        else
                        {
                            thresholds[i] = "";
                        }
                    }
                    if (thresholds[i].Trim() == "")
                    {
                        thresholds[i] = "";
                    }
                }
                // The key array gets the same count rules as thresholds: 4 to 32 entries in
                // multiples of 4. Its entries are not length-checked here.
                if (publicKeyBytes.Length < 4 || publicKeyBytes.Length > 32)
                {
                    string message1 = "Encryption Key Value must contain 4 - 32 values" + publicKeyBytes;
                    MessageBox.Show(message1, ResourceStrings.LookupString(172801), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (publicKeyBytes.Length % 4 != 0)
                {
                    string message1 = "Encryption Key value must be divisible by 4, please re-enter.  " + publicKeyBytes;
                    MessageBox.Show(message1, ResourceStrings.LookupString(172801), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // The cursor is set only after both arrays have passed validation.
                Cursor.Current = Cursors.WaitCursor;
                // Initialize SNMP Connection
                snmpManager.RemoteHost = remoteIP;
                // Same order as the other writers: host, then discovery, then clearing the list
                // and choosing the write community.
                if (!DiscoverDevices()) { Cursor.Current = Cursors.Default; return false; }
                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Write;


                // Four slots per band across 8 bands, indexed by i exactly as in WriteValueTable.
                UInt16 bands = 4;
                i = 0;
                // Set keys and thresholds for 8 bands
                for (band = 1; band <= 8; band++)
                {
                    for (UInt16 threshold = 1; threshold <= bands; threshold++)
                    {
                        // The thresholds length alone ends the table; publicKeyBytes is read with
                        // the same index i, pairing each key with the threshold in the same
                        // position.
                        if (i >= thresholds.Length)
                        {
                            break;
                        }
                        // The key entry is converted from hex text by
                        // MultichannelDevice.HexStringToBytes and sent through ValueB as raw
                        // bytes. The OID uses a looked-up separator between band and threshold
                        // instead of ".".
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(172708) +
                                          band.ToString() + ResourceStrings.LookupString(172614) + threshold.ToString(),
                            ValueB = MultichannelDevice.HexStringToBytes(publicKeyBytes[i]),
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                        // The threshold entry follows its key, so the request alternates key and
                        // threshold objects slot by slot.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(172612) +
                                          band.ToString() + ResourceStrings.LookupString(172614) + threshold.ToString(),
                            Value = thresholds[i],
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                        // One increment covers both objects, so 8 thresholds produce 16 table
                        // objects.
                        i++;
                    }
                }
                // Appended after the whole table so it is the last object in the request; both its
                // OID and its integer value come from the resource table.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(172646),
                    Value = ResourceStrings.LookupString(172547),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                // Send the SNMP request, check for errors
                try
                {
                    // The send and error handling match WriteValueTable; only the outer catch
                    // message differs.
                    snmpManager.SendSetRequest();
                    // Check the response for error/no error messages
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Problem with SNMP connection to meter, IP Address: " + remoteIP + "\nError Message: " +
                                     ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                Cursor.Current = Cursors.Default;
                return true;
            }

            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                // Any exception outside the send, including one from HexStringToBytes on a
                // malformed key entry, is reported here.
                MessageBox.Show("There was an error in SnmpSetPmNorthwestTon: " + ex.Message + "\nError Message: " + ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        //****SNMP Function: Sets the PM thresholds and keys for 8 bands plus the device settings on a multi-channel device****
        private bool WriteDeviceConfig(string remoteIP, string[] thresholds, string[] encryptionKeys, ushort bandNum, ushort lowerThreshold, string reportingInterval, string publicKeyBytes, string channelless)
        {
            // Writes the key and threshold table plus reporting interval, optional public key,
            // optional channelless value, band number, lower threshold and a final fixed integer.
            // It checks all scalar settings first, then both arrays, then the device registry.
            try
            {
                int i;
                UInt16 band;
                // An empty host is rejected before anything else; a null host is not equal to ""
                // and passes this check.
                if (remoteIP == "")
                {
                    DialogResult result = MessageBox.Show(ResourceStrings.LookupString(172502) + remoteIP, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // bandNum is unsigned, so only 0 and 1 are accepted.
                if (bandNum > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(172534) + bandNum.ToString(), ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // lowerThreshold is limited to 0, 1 or 2.
                if (lowerThreshold > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(172439) + lowerThreshold.ToString(), ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                int intervalValue;
                // The interval must parse as an int; the original string, not intervalValue, is
                // what is sent later.
                if (!int.TryParse(reportingInterval, out intervalValue))
                {
                    MessageBox.Show(ResourceStrings.LookupString(172475) + reportingInterval, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Parsed values outside 0 to 255 are rejected, so "256" or "-1" stop here.
                if (intervalValue < 0 || intervalValue > 255)
                {
                    MessageBox.Show(ResourceStrings.LookupString(172370) + (intervalValue + 1).ToString(), ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Rejected keys return false without a message from this method.
                if (!CryptoHelper.IsValidKey(publicKeyBytes))
                {
                    return false;
                }
                int channellessValue;
                // The channelless text must pass TryParsePort; failure returns false without a
                // message from this method.
                if (!CryptoHelper.TryParsePort(channelless, out channellessValue))
                {
                    return false;
                }
                // Check that the number of thresholds is between 4 and 32 and divisible by 4
                if (thresholds.Length < 4 || thresholds.Length > 32)
                {
                    // Threshold count rules are the same as in the table writers, but these checks
                    // run only after the scalar settings.
                    string message = "Threshold Value must contain 4 - 32 values" + thresholds;
                    MessageBox.Show(message, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (thresholds.Length % 4 != 0)
                {
                    string message = "PM Threshold value must be divisible by 4, please re-enter.  " + thresholds;
                    MessageBox.Show(message, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Check that no threshold is longer than 5 characters
                for (i = 0; i < thresholds.Length; i++)
                {
                    // Each threshold is normalised in place to 5 characters or "", as in
                    // WriteValueTable.
                    if (thresholds[i].Length > 5)
                    {
                        MessageBox.Show("PM Threshold value must contain a number between 0 and 99999.  " + thresholds[i], ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    if (thresholds[i].Length < 5)
                    {
                        if (thresholds[i].Trim() != "")
                        {
                            thresholds[i] = thresholds[i].PadRight(5);
                        }

                        else
                        {
                            thresholds[i] = "";
                        }
                    }
                    if (thresholds[i].Trim() == "")
                    {
                        thresholds[i] = "";
                    }
                }
                // The key array is checked for count only, 4 to 32 in multiples of 4.
                if (encryptionKeys.Length < 4 || encryptionKeys.Length > 32)
                {
                    {
                        string message = "Encryption Key Value must contain 4 - 32 values" + encryptionKeys;
                        MessageBox.Show(message, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                if (encryptionKeys.Length % 4 != 0)
                {
                    {
                        string message = "Encryption Key value must be divisible by 4, please re-enter.  " + encryptionKeys;
                        MessageBox.Show(message, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                // Everything from here on resets the cursor before returning.
                Cursor.Current = Cursors.WaitCursor;
                // Initialize SNMP Connection
                snmpManager.RemoteHost = remoteIP;
                // Discovery runs before the registry lookup, and a failed discovery returns before
                // the lookup happens.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                // The list is cleared before the device-type checks; a rejected device returns
                // with the list empty and the write community already set.
                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Write;

                ExtendedDevice connectingMeter;
                // The host must be found in the registry and map to a non-null device.
                if (!deviceRegistry.TryGetDevice(remoteIP, out connectingMeter) || connectingMeter == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Device type was not found in list of valid devices for " + remoteIP, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Only Multichannel and Stationary devices are accepted; any other Kind stops
                // before any object is queued.
                if (connectingMeter.Kind != DeviceType.Multichannel && connectingMeter.Kind != DeviceType.Stationary)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error: You are trying to configure multi-channel thresholds on a non Multi-Channel device for " + remoteIP, ResourceStrings.LookupString(172526), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // Same 8-band, 4-slot layout and flat index as the other writers.
                UInt16 bands = 4;
                i = 0;
                for (band = 1; band <= 8; band++)
                {
                    for (UInt16 threshold = 1; threshold <= bands; threshold++)
                    {
                        if (i >= thresholds.Length)
                        {
                            break;
                        }
                        // Key object for the slot: hex text converted to bytes and sent as an
                        // octet string under the key prefix plus "band.threshold".
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(172139) + 
                            band.ToString() + "."+threshold.ToString(),
                            ValueB = MultichannelDevice.HexStringToBytes(encryptionKeys[i]),
                            ObjectType = SNMPObjectTypes.otOctetString
                        });

                        // Threshold object for the same slot, sent as text; together with the key
                        // object this gives two entries per slot.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(172043) +
                                          band.ToString() + "." + threshold.ToString(),
                            Value = thresholds[i],
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                        i++;
                    }
                }

                // The interval is sent as the validated text and typed as an integer.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(172069),
                    Value = reportingInterval,
                    ObjectType = SNMPObjectTypes.otInteger
                });

                //***Following Binary public key to meter***

                if (publicKeyBytes != "")
                {
                    // An empty key adds no object. A 64-character key is converted with
                    // CryptoHelper.HexToBytes and sent as bytes.
                    if (publicKeyBytes.Length == 64)
                    {
                        // Convert from hex string to byte array
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(174018),
                            ValueB = CryptoHelper.HexToBytes(publicKeyBytes),
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                    }
                    else
                    {
                        // A non-empty key of any other length that passed IsValidKey is sent
                        // unchanged as text under the same OID.
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(174018),
                            Value = publicKeyBytes,
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                    }
                }

                // An empty channelless string adds no object, so that setting is left out of the
                // request.
                if (channelless != "")
                {
                    snmpManager.Objects.Add(new SNMPObject()
                    {
                        Oid = ResourceStrings.LookupString(174047),
                        Value = channelless,
                        ObjectType = SNMPObjectTypes.otInteger
                    });
                }

                // bandNum and lowerThreshold are sent as decimal text of their already
                // range-checked values.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(174068),
                    Value = bandNum.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173975),
                    Value = lowerThreshold.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                // A fixed integer taken from the resource table is appended last, after all
                // settings.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(174003),
                    Value = ResourceStrings.LookupString(173896),
                    ObjectType = SNMPObjectTypes.otInteger

                });


                // Send the SNMP request, check for errors
                try
                {
                    // Every table and setting object above goes out in one set request.
                    snmpManager.SendSetRequest();
                    // Check the response for error/no error messages
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Send failures are reported with the target host; the cursor is reset first.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Problem with SNMP connection to meter, IP Address: " + remoteIP + "\nError Message: " +
                                     ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                Cursor.Current = Cursors.Default;
                return true;
            }

            catch (Exception ex)
            {
                // Catches exceptions from validation, the registry lookup or object building, e.g.
                // a null array or a key entry HexStringToBytes cannot convert.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("There was an error in SnmpSetPmMultiChannel: " + ex.Message + "\nError Message: " + ex.Message, "SNMP Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        //****SNMP Function: Sets the PM thresholds and keys for 8 bands plus the device settings and channel mode on a multi-channel device****
        private bool WriteExtendedDeviceConfig(string remoteIP, string[] thresholds, string[] encryptionKeys, ushort bandNum, ushort lowerThreshold, string reportingInterval, string publicKeyBytes, string channelless, ushort channelMode)
        {
            // Same flow as WriteDeviceConfig with one more setting, channelMode, queued before the
            // final fixed integer. Most message texts and the band/threshold separator are looked
            // up from the resource table.
            try
            {
                int i;
                UInt16 band;
                if (remoteIP == "")
                {
                    DialogResult result = MessageBox.Show(ResourceStrings.LookupString(173859) + remoteIP, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (bandNum > 1)
                {
                    MessageBox.Show(ResourceStrings.LookupString(173763) + bandNum.ToString(), ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (lowerThreshold > 2)
                {
                    MessageBox.Show(ResourceStrings.LookupString(173788) + lowerThreshold.ToString(), ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // channelMode accepts 0 to 3; unlike the other checks, this message box uses
                // default buttons and no caption.
                if (channelMode > 3)
                {
                    MessageBox.Show(ResourceStrings.LookupString(173696) + channelMode.ToString() + ResourceStrings.LookupString(173721));
                    return false;
                }
                int intervalValue;
                // The interval is parsed and limited to 0 to 255 as in WriteDeviceConfig, and the
                // original text is what gets sent.
                if (!int.TryParse(reportingInterval, out intervalValue))
                {
                    MessageBox.Show(ResourceStrings.LookupString(173733) + reportingInterval, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (intervalValue < 0 || intervalValue > 255)
                {
                    MessageBox.Show(ResourceStrings.LookupString(173756) + (intervalValue + 1).ToString(), ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (!CryptoHelper.IsValidKey(publicKeyBytes))
                {
                    return false;
                }
                int channellessValue;
                if (!CryptoHelper.TryParsePort(channelless, out channellessValue))
                {
                    return false;
                }
                // Check that the number of thresholds is between 4 and 32 and divisible by 4
                if (thresholds.Length < 4 || thresholds.Length > 32)
                {
                    // The array count and length checks match the other writers; only the message
                    // texts come from the resource table.
                    string message = ResourceStrings.LookupString(173670) + thresholds;
                    MessageBox.Show(message, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (thresholds.Length % 4 != 0)
                {
                    string message = ResourceStrings.LookupString(173580) + thresholds;
                    MessageBox.Show(message, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // Check that no threshold is longer than 5 characters
                for (i = 0; i < thresholds.Length; i++)
                {
                    if (thresholds[i].Length > 5)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(173631) + thresholds[i], ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    if (thresholds[i].Length < 5)
                    {
                        if (thresholds[i].Trim() != "")
                        {
                            thresholds[i] = thresholds[i].PadRight(5);
                        }

                        else
                        {
                            thresholds[i] = "";
                        }
                    }
                    if (thresholds[i].Trim() == "")
                    {
                        thresholds[i] = "";
                    }
                }
                // The key array needs 4 to 32 entries in multiples of 4; the table loop reads it
                // with the thresholds index.
                if (encryptionKeys.Length < 4 || encryptionKeys.Length > 32)
                {
                    string message = ResourceStrings.LookupString(173536) + encryptionKeys;
                    MessageBox.Show(message, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if (encryptionKeys.Length % 4 != 0)
                {
                    string message = ResourceStrings.LookupString(173445) + encryptionKeys;
                    MessageBox.Show(message, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                Cursor.Current = Cursors.WaitCursor;
                // Initialize SNMP Connection
                snmpManager.RemoteHost = remoteIP;
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Write;

                // The registry lookup and device-kind check match WriteDeviceConfig and run after
                // discovery and the list clear.
                ExtendedDevice connectingMeter;
                if (!deviceRegistry.TryGetDevice(remoteIP, out connectingMeter) || connectingMeter == null)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(ResourceStrings.LookupString(173487) + remoteIP, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (connectingMeter.Kind != DeviceType.Multichannel && connectingMeter.Kind != DeviceType.Stationary)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(ResourceStrings.LookupString(173500) + remoteIP, ResourceStrings.LookupString(173883), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                UInt16 bands = 4;
                i = 0;
                for (band = 1; band <= 8; band++)
                {
                    for (UInt16 threshold = 1; threshold <= bands; threshold++)
                    {
                        if (i >= thresholds.Length)
                        {
                            break;
                        }
                        // The separator between band and threshold in both table OIDs is a
                        // looked-up string rather than ".".
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(173397) +
                            band.ToString() + ResourceStrings.LookupString(173431) + threshold.ToString(),
                            ValueB = MultichannelDevice.HexStringToBytes(encryptionKeys[i]),
                            ObjectType = SNMPObjectTypes.otOctetString
                        });

                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(173429) +
                                          band.ToString() + ResourceStrings.LookupString(173431) + threshold.ToString(),
                            Value = thresholds[i],
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                        i++;
                    }
                }

                // The interval, public key and channelless objects follow the same rules as in
                // WriteDeviceConfig: the public key is skipped when empty and converted to bytes
                // only at 64 characters, and channelless is skipped when empty.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173335),
                    Value = reportingInterval,
                    ObjectType = SNMPObjectTypes.otInteger
                });

                //***Following Binary public key to meter***

                if (publicKeyBytes != "")
                {
                    if (publicKeyBytes.Length == 64)
                    {
                        // Convert from hex string to byte array
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(173356),
                            ValueB = CryptoHelper.HexToBytes(publicKeyBytes),
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                    }
                    else
                    {
                        snmpManager.Objects.Add(new SNMPObject()
                        {
                            Oid = ResourceStrings.LookupString(173356),
                            Value = publicKeyBytes,
                            ObjectType = SNMPObjectTypes.otOctetString
                        });
                    }
                }

                if (channelless != "")
                {
                    snmpManager.Objects.Add(new SNMPObject()
                    {
                        Oid = ResourceStrings.LookupString(173257),
                        Value = channelless,
                        ObjectType = SNMPObjectTypes.otInteger
                    });
                }

                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173286),
                    Value = bandNum.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173185),
                    Value = lowerThreshold.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                // channelMode goes out as an integer after bandNum and lowerThreshold and before
                // the closing fixed value.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173213),
                    Value = channelMode.ToString(),
                    ObjectType = SNMPObjectTypes.otInteger
                });

                // The last object is again a fixed integer whose OID and value both come from the
                // resource table.
                snmpManager.Objects.Add(new SNMPObject()
                {
                    Oid = ResourceStrings.LookupString(173241),
                    Value = ResourceStrings.LookupString(173142),
                    ObjectType = SNMPObjectTypes.otInteger
                });


                // Send the SNMP request, check for errors
                try
                {
                    // Sends the whole batch; a reported error or a thrown exception resets the
                    // cursor and returns false.
                    snmpManager.SendSetRequest();
                    // Check the response for error/no error messages
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(ResourceStrings.LookupString(173140) + remoteIP + ResourceStrings.LookupString(173168) +
                                     ex.Message, ResourceStrings.LookupString(173173), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                Cursor.Current = Cursors.Default;
                return true;
            }

            catch (Exception ex)
            {
                // The outer catch reports any exception raised before or while building the
                // request, with text built from resource strings.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(173183) + ex.Message + ResourceStrings.LookupString(173168) + ex.Message, ResourceStrings.LookupString(173173), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
