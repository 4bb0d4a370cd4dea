/*
 * Sends configuration over SNMP to charger devices and to the transmitters listed under them, and
 * reads a charger's settings back. Each write method runs the same sequence. It checks its inputs,
 * points the shared snmpManager at the address and runs DiscoverDevices. It then clears the
 * manager's object list, confirms through deviceRegistry that the address is a known Charger,
 * queues SNMPObjects whose OIDs come from ResourceStrings, and sends one set request with the
 * write community, checked by CheckSnmpManagerError. The read methods use GetValues and
 * SNMPGetRequest instead, and every method reports problems in message boxes and returns false
 * rather than throwing.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;
using System.Net.NetworkInformation;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Pushes the same key, encryption, security, SSID and ID settings to every pocket or
        /// handheld transmitter listed under the charger at ip, all in one batched set request.
        /// Returns true only when the send completes and CheckSnmpManagerError flags nothing; any
        /// rejected input or failure ends in a false result.
        /// </summary>
        bool ApplyTransmitterSettings(string ip, string eid, string ssid, string key, string encryption, ushort security)
        {
            // The outer catch covers anything thrown before the send, such as the registry lookup,
            // the cast to Device or a key conversion, and reports it with the same message as a
            // send failure.
            try
            {
                // Input Checks
                if (ip == "") { DialogResult userResponse = MessageBox.Show("Verify IP Address " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // eid must parse as an int, but the parsed Bolt_ID only feeds the range check
                // below; the eid string itself is what gets sent. For example "12a" fails here and
                // "300" fails the next check.
                if (!Int32.TryParse(eid, out int Bolt_ID)) { MessageBox.Show("Bolt ID was not an integer " + eid, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // Accepts 0 through 255 inclusive.
                if (Bolt_ID < 0 || Bolt_ID > 255) { MessageBox.Show("Bolt ID must be between 0 and 255, " + (Bolt_ID + 1), "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // This method shows no message of its own when IsValidKey or TryParsePort returns
                // false.
                if (!CryptoHelper.IsValidKey(key)) { return false; }
                // The encryption string must pass TryParsePort, yet the original string, not the
                // parsed number, is what goes into the request.
                if (!CryptoHelper.TryParsePort(encryption, out int valKeyResults)) { return false; }
                // Only 0 or 1 pass; the value is later sent as its decimal string.
                if (security < 0 || security > 1) { MessageBox.Show("Security must be 0 or 1, " + security, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }

                // Prep SNMP call
                Cursor.Current = Cursors.WaitCursor;
                // The shared manager keeps this host for the set request below.
                snmpManager.RemoteHost = ip;
                // A false result from DiscoverDevices ends the call with no message from this
                // method.
                if (!DiscoverDevices()) { return false; }
                // Clearing the shared object list before adding means nothing queued earlier on
                // snmpManager goes out with this set request.
                snmpManager.Objects.Clear();

                // Validate Model
                ExtendedDevice boltModel; //Determine Model
                // The address must have a non-null entry in deviceRegistry and be of kind Charger;
                // transmitter settings are only sent through their charger's address.
                if (!deviceRegistry.TryGetDevice(ip, out boltModel) || boltModel == null)
                {
                    // Each rejection returns before anything is queued or sent.
                    MessageBox.Show("Invalid Bolt Location, must be part of the Poacher system " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }
                else if (boltModel.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("Invalid Bolt Location, must be a Transmitter with an Active Connection " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }

                // Add settings for each connected Transmitter
                int deviceId = 1;
                // The charger entry is cast to Device to reach its Entries. Each matching entry's
                // Level becomes the OID index, so transmitters at Levels 2 and 5 get objects
                // ending in 2 and in 5 within the same request. The starting value of deviceId is
                // replaced before it is used.
                foreach (DeviceRecord bolt in ((Device)boltModel).Entries.Values)
                {
                    // Only pocket transmitter and handheld entries get objects; other kinds are
                    // skipped.
                    if (bolt.Kind == DeviceType.PocketTransmitter || bolt.Kind == DeviceType.Handheld)
                    {
                        deviceId = bolt.Level;
                        // An empty key adds no key object for this transmitter.
                        if (key != "")
                        {
                            // A key of exactly 64 characters is converted with HexToBytes and sent
                            // as bytes through ValueB; any other length is sent as the text
                            // itself.
                            if (key.Length == 64) // posible an Octet Hex Value, Devices do NOT store as Hex 'strings'
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170646) + deviceId, ValueB = CryptoHelper.HexToBytes(key), ObjectType = SNMPObjectTypes.otOctetString });
                            else // User string Type
                                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170646) + deviceId, Value = key, ObjectType = SNMPObjectTypes.otOctetString });
                        }
                        // An empty encryption string adds no object; otherwise the string is sent
                        // as an SNMP integer value.
                        if (encryption != "") { snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170672) + deviceId, Value = encryption, ObjectType = SNMPObjectTypes.otInteger }); }
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170578) + deviceId, Value = security.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        // The SSID and ID OIDs carry a second looked-up segment after the index
                        // and then a trailing "1", since 0 + 1 evaluates to 1. With deviceId 3 the
                        // OID is the prefix, "3", that segment, then "1".
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170611) + deviceId + ResourceStrings.LookupString(170509) + (0 + 1).ToString(), Value = ssid, ObjectType = SNMPObjectTypes.otOctetString });
                        // The same eid string is written as an integer to every matching
                        // transmitter.
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170515) + deviceId + ResourceStrings.LookupString(170509) + (0 + 1).ToString(), Value = eid, ObjectType = SNMPObjectTypes.otInteger });
                        // Each transmitter's objects end with a fixed value read from
                        // ResourceStrings, written as an integer.
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170541) + deviceId, Value = ResourceStrings.LookupString(170446), ObjectType = SNMPObjectTypes.otInteger });
                    }
                }


                try
                {
                    // Set requests use the write community from Globals.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // Every object queued in the loop goes out in this single request.
                    snmpManager.SendSetRequest(); // Send SNMP Data
                    // Determine Acknowledge Response
                    if (CheckSnmpManagerError())
                    {
                        // A true result from CheckSnmpManagerError makes the whole call fail.
                        return false;
                    }
                }
                catch (System.Exception excep)
                {
                    // A send exception restores the normal cursor and shows the address with the
                    // exception message.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Unable to Communicate with Device " + ip + " " + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Reaching here means the request was sent and no error was flagged.
                return true;
            }
            catch (System.Exception excep)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Unable to Communicate with Device " + ip + " " + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes SSID, device ID, key, encryption type and security to the charger itself at
        /// Cradle_Address, using OIDs with no index suffix. Same validation and send sequence as
        /// ApplyTransmitterSettings, but the SSID is length-checked and padded first.
        /// </summary>
        bool ApplyChargerSettings(string Cradle_Address, string Device_ID, string SSID, string Encryption_Key, string Encryption_Type, ushort security)
        {
            try
            {
                // Validity Checks
                if (Cradle_Address == "") { DialogResult userResponse = MessageBox.Show("Verify IP Address " + Cradle_Address, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // The parsed DeviceNumber is only range-checked; the Device_ID string is what gets
                // sent.
                if (!Int32.TryParse(Device_ID, out int DeviceNumber)) { MessageBox.Show("Device ID must be a Integer Type, " + Device_ID, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // Accepts 0 through 255 inclusive.
                if (DeviceNumber < 0 || DeviceNumber > 255) { MessageBox.Show("Device ID must be between 0 and 255, " + (DeviceNumber + 1), "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // An SSID longer than five characters is rejected.
                if (SSID.Length > 5) { MessageBox.Show("SSID is Greater than 5 " + SSID, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // Shorter SSIDs are right-padded with spaces to exactly five, so "AB" is sent as
                // "AB" followed by three spaces.
                if (SSID.Length < 5) SSID = SSID.PadRight(5); // SSID Length Validate
                if (security < 0 || security > 1) { MessageBox.Show("Security must be 0 or 1, " + security, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // Key and encryption type failures show no message from this method.
                if (!CryptoHelper.IsValidKey(Encryption_Key)) { return false; }
                if (!CryptoHelper.TryParsePort(Encryption_Type, out int Encrypt)) { return false; }

                // Prep Snmp call
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = Cradle_Address;
                // A failed discovery resets the cursor and returns false.
                if (!DiscoverDevices()) { Cursor.Current = Cursors.Default; return false; }
                snmpManager.Objects.Clear();

                // Validate Model
                ExtendedDevice boltData;
                // Only a known, non-null registry entry of kind Charger is accepted.
                if (!deviceRegistry.TryGetDevice(Cradle_Address, out boltData) || boltData == null)
                {
                    MessageBox.Show("Device not part of the Poacher System " + Cradle_Address, "SNMP Handler", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }
                else
                {
                    if (boltData.Kind != DeviceType.Charger)
                    {
                        MessageBox.Show("Must be a Poacher Transmitter Charger " + Cradle_Address, "SNMP Handler", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                    }
                }

                // Configure Cradle SSID Keys / SNMP Packet
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170127), Value = SSID, ObjectType = SNMPObjectTypes.otOctetString });
                // Device_ID goes out as an integer object, after the five-character SSID as an
                // octet string.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170154), Value = Device_ID, ObjectType = SNMPObjectTypes.otInteger });
                if (Encryption_Key != "")
                {
                    // A 64-character key is sent as the bytes from HexToBytes; any other non-empty
                    // key is sent as text.
                    if (Encryption_Key.Length == 64) // possible an Octet Hex Value, Devices do NOT store as Hex 'strings'
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170053), ValueB = CryptoHelper.HexToBytes(Encryption_Key), ObjectType = SNMPObjectTypes.otOctetString });
                    else // User string Type
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170053), Value = Encryption_Key, ObjectType = SNMPObjectTypes.otOctetString });
                }
                // An empty encryption type adds no object.
                if (Encryption_Type != "") { snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170080), Value = Encryption_Type, ObjectType = SNMPObjectTypes.otInteger }); }
                // Security is always included, as "0" or "1".
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(169987), Value = security.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                // The batch ends with a fixed value read from ResourceStrings, written as an
                // integer.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(170014), Value = ResourceStrings.LookupString(170041), ObjectType = SNMPObjectTypes.otInteger });

                //Send SNMP Data
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // All queued charger objects go out in one set request with the write
                    // community.
                    snmpManager.SendSetRequest(); // Send SNMP Data
                    // Determine Failure Response for IP change on Bolt not in Radio Range
                    if (CheckSnmpManagerError())
                    {
                        // A flagged error resets the cursor and fails the call.
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (System.Exception excep)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Unable to Communicate with Device " + Cradle_Address + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // True means the request was sent and no error was flagged.
                return true;
            }
            catch (System.Exception excep)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Unable to Communicate with Device " + Cradle_Address + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes only the SSID to the charger at ip, followed by a fixed value from
        /// ResourceStrings, in one set request.
        /// </summary>
        bool SetChargerName(string ip, string ssid)
        {
            try
            {
                if (ip == "") { DialogResult userResponse = MessageBox.Show("Verify IP Address " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // The SSID must pass InputValidator.ValidateSSID and then be at most five
                // characters; shorter values are right-padded with spaces to five, so "NET" is
                // sent as "NET" plus two spaces.
                if (!InputValidator.ValidateSSID(ssid)) { MessageBox.Show("SSID is not valid " + ssid, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; } else { if (ssid.Length > 5) { MessageBox.Show("Invalid SSID " + ssid, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; } else { if (ssid.Length < 5) { ssid = ssid.PadRight(5); } } }
                Cursor.Current = Cursors.WaitCursor; // Indicate Processing
                snmpManager.RemoteHost = ip;// Prep SNMP Call
                // A false result from DiscoverDevices ends the call with no message from this
                // method.
                if (!DiscoverDevices()) { return false; }// Determine if Cradle is Online
                snmpManager.Objects.Clear();// Clear structure
                ExtendedDevice boltData;
                // The address must be a known, non-null Charger in deviceRegistry.
                if (!deviceRegistry.TryGetDevice(ip, out boltData) || boltData == null)
                {//Determine if this is a device that's part of the system
                    MessageBox.Show("Device not part of the Poacher System " + ip, "Send SSID to Base", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }
                else
                {
                    if (boltData.Kind != DeviceType.Charger)
                    {//Determines if this is a Poacher Transmitter Charger.
                        MessageBox.Show("Must be a Poacher Transmitter Charger " + ip, "Send SSID to Base", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                    }
                }
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(171496), Value = ssid, ObjectType = SNMPObjectTypes.otOctetString });// Configure SSID Key / SNMP Packet
                // The fixed value from ResourceStrings is queued after the SSID, as an integer.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(171403), Value = ResourceStrings.LookupString(171430), ObjectType = SNMPObjectTypes.otInteger });
                //Send SNMP Data
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // Both objects go out together in one set request.
                    snmpManager.SendSetRequest(); // Send SNMP Data
                    // Determine failure response for IP change on Bolt not in Radio Range
                    if (CheckSnmpManagerError())
                    {
                        // A flagged error resets the cursor and fails the call.
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (System.Exception excep)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Unable to Communicate with Device " + ip + " " + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // True means the request was sent and no error was flagged.
                return true;
            }
            catch (System.Exception excep)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Unable to Communicate with Device " + ip + " " + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Reads a charger's SSID, device ID, key, encryption type and security in one GetValues
        /// call and returns them through the out parameters.
        /// </summary>
        bool ReadChargerSettings(string Cradle_Address, out string Device_ID, out string SSID, out string Encryption_Key, out string Encryption_Type, out ushort security)
        {
            try
            {
                // The wait cursor is shown while the device is queried.
                Cursor cursor = Cursors.WaitCursor; // Indicate Processing
                Cursor.Current = cursor;

                //Prep / Clear Variables
                string strSSID = "";
                string strID = "";
                // Every out parameter gets an empty or zero value first, so callers see defined
                // values on every return, including a failed read.
                Device_ID = strID;
                SSID = strSSID;
                Encryption_Key = "";
                Encryption_Type = "";
                security = 0;

                //Query Cradle for Values
                string[] Objects = new string[] { ResourceStrings.LookupString(171913), ResourceStrings.LookupString(171940), ResourceStrings.LookupString(171847), ResourceStrings.LookupString(171874), ResourceStrings.LookupString(171901) };
                // Five OIDs are requested in a fixed order and mapped back by position: 0 SSID, 1
                // device ID, 2 key, 3 encryption type, 4 security.
                bool results = GetValues(Cradle_Address, Objects, out string[] values);
                // When GetValues returns false, the defaults set above are returned with false and
                // this method shows nothing of its own.
                if (results)
                {
                    // Attempt to set result values
                    if (values.Length >= 5)
                    {
                        // Any values beyond the fifth are ignored.
                        try
                        {
                            SSID = values[0];
                            Device_ID = values[1];
                            Encryption_Key = values[2];
                            Encryption_Type = values[3];
                            // security must convert to a ushort: "1" gives 1, while text such as
                            // "on" throws after the four string fields have already been assigned.
                            security = Convert.ToUInt16(values[4]);
                        }
                        catch (System.Exception excep)
                        {
                            // A conversion failure shows a message but leaves results as GetValues
                            // returned it.
                            Cursor.Current = Cursors.Default;
                            MessageBox.Show("Error Reading from Device " + Cradle_Address + "\r\n" + excep.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else // Too few values returned
                    {
                        // Fewer than five values counts as a failed read.
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show("Data Read Error From [ " + Cradle_Address + " ] Values Returned[ " + values.Length + " ]", "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        results = false;
                    }
                }

                // Returns the GetValues result unless too few values came back.
                return results;
            }
            catch (System.Exception excep)
            {
                // An unexpected exception resets every out parameter and returns false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error Reading from Device " + Cradle_Address + "\r\n" + excep.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Device_ID = "";
                SSID = "";
                Encryption_Key = "";
                Encryption_Type = "";
                security = 0;
                return false;
            }
        }

        /// <summary>
        /// Reads a single OID from the device with SNMPGetRequest and passes its result and value
        /// straight through.
        /// </summary>
        bool ReadDeviceValue(string Cradle_Address, out string SValue)
        {
            try
            {
                Cursor cursor = Cursors.WaitCursor; // Indicate Processing
                Cursor.Current = cursor;
                // SValue is given a value before the call, as an out parameter must be assigned on
                // every path.
                SValue = "";
                return SNMPGetRequest(Cradle_Address, ResourceStrings.LookupString(171391), out SValue);
            }
            catch (System.Exception excep)
            {
                // An exception restores the cursor, empties SValue and returns false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error Reading from Device " + Cradle_Address + "\r\n" + excep.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SValue = "";
                return false;
            }
        }

        /// <summary>
        /// Writes name, position, password, interval and security for one entry, chosen by eid, on
        /// the charger at ip.
        /// </summary>
        bool ApplyChannelSettings(string ip, ushort eid, string deviceRole, string deviceName, string Password, string scanInt, ushort security)
        {
            try
            {
                // Input Checks
                if (ip == "") { DialogResult userResponse = MessageBox.Show("Verify IP Address " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // deviceRole must parse as an int; the original string is what gets sent as the
                // position value.
                if (!Int32.TryParse(deviceRole, out int Position)) { MessageBox.Show("Position was not an integer " + deviceRole, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // Accepts 0 through 255 inclusive.
                if (Position < 0 || Position > 255) { MessageBox.Show("Position must be between 1 and 256, " + (Position + 1), "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                if (security < 0 || security > 1) { MessageBox.Show("Security must be 0 or 1, " + security, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                if (!CryptoHelper.IsValidKey(Password)) { return false; }
                // The scanInt string must pass TryParsePort; the string itself is sent, not the
                // parsed Timer.
                if (!CryptoHelper.TryParsePort(scanInt, out int Timer)) { return false; }

                // Prep SNMP Call
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = ip;
                // A failed discovery resets the cursor and returns false.
                if (!DiscoverDevices()) { Cursor.Current = Cursors.Default; return false; }
                snmpManager.Objects.Clear();

                // Validate device model
                ExtendedDevice boltModel; //Determine Model
                // Only a known, non-null registry entry of kind Charger is accepted.
                if (!deviceRegistry.TryGetDevice(ip, out boltModel) || boltModel == null)
                {
                    MessageBox.Show("Invalid Bolt Location, must be part of the Poacher system " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }
                else if (boltModel.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("Invalid Bolt Location, must be a Poacher Transmitter Charger " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }

                // Validate EID
                if (eid <= 0 || eid > ((Device)boltModel).MappedCode)
                {
                    // Together with the outer condition, an eid is rejected only when it lies
                    // outside 1 to MappedCode and also differs from MappedCode. With MappedCode 4,
                    // eid 3 or 4 passes and 0 or 5 is rejected; with MappedCode 0, eid 0 passes.
                    if (eid != ((Device)boltModel).MappedCode)
                    {
                        MessageBox.Show("Invalid Bolt ID " + eid, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                    }
                }

                // Configure SNMP Packet
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(171039) + eid + ResourceStrings.LookupString(171065), Value = deviceName, ObjectType = SNMPObjectTypes.otOctetString });
                // The name and position OIDs place eid between a prefix and a second looked-up
                // segment; the remaining OIDs simply end with eid.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(171070) + eid + ResourceStrings.LookupString(171065), Value = deviceRole, ObjectType = SNMPObjectTypes.otInteger });
                if (Password != "")
                {
                    // A 64-character password is sent as the bytes from HexToBytes; any other
                    // non-empty password is sent as text.
                    if (Password.Length == 64) // possible an Octet Hex Value, Devices do NOT store as Hex 'strings'
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164824) + eid, ValueB = CryptoHelper.HexToBytes(Password), ObjectType = SNMPObjectTypes.otOctetString });
                    else // User string Type
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164824) + eid, Value = Password, ObjectType = SNMPObjectTypes.otOctetString });
                }
                // An empty scanInt adds no object.
                if (scanInt != "") { snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164858) + eid, Value = scanInt, ObjectType = SNMPObjectTypes.otInteger }); }
                // Security is always included, as "0" or "1".
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164756) + eid, Value = security.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                // The batch ends with a fixed value read from ResourceStrings, written as an
                // integer.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164789) + eid, Value = ResourceStrings.LookupString(164694), ObjectType = SNMPObjectTypes.otInteger });

                //Send SNMP Data
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // All queued objects go out in one set request with the write community.
                    snmpManager.SendSetRequest(); // Send SNMP Data
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (System.Exception excep)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Unable to Communicate with Device " + ip + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // True means the request was sent and no error was flagged.
                return true;
            }
            catch (System.Exception excep)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Unable to Communicate with Device " + ip + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Same flow as ApplyChannelSettings for the entry chosen by eid, but takes no security
        /// value, sends no security object, and uses a different set of OIDs from ResourceStrings.
        /// </summary>
        bool SetChannelParameters(string ip, ushort eid, string deviceRole, string deviceName, string Password, string scanInt)
        {
            try
            {
                // Input Checks
                if (ip == "") { DialogResult userResponse = MessageBox.Show("Verify IP Address " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                // deviceRole must parse as an int in 0 to 255; the original string is sent.
                if (!Int32.TryParse(deviceRole, out int Position)) { MessageBox.Show("Position was not an integer " + deviceRole, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                if (Position < 0 || Position > 255) { MessageBox.Show("Position must be between 1 and 256, " + (Position + 1), "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                if (!CryptoHelper.IsValidKey(Password)) { return false; }
                // The scanInt string must pass TryParsePort; the string itself is sent.
                if (!CryptoHelper.TryParsePort(scanInt, out int Timer)) { return false; }

                // Prep SNMP Call
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = ip;
                // A failed discovery resets the cursor and returns false.
                if (!DiscoverDevices()) { Cursor.Current = Cursors.Default; return false; }
                snmpManager.Objects.Clear();

                // Validate device model
                ExtendedDevice boltModel; //Determine Model
                // Only a known, non-null registry entry of kind Charger is accepted.
                if (!deviceRegistry.TryGetDevice(ip, out boltModel) || boltModel == null)
                {
                    MessageBox.Show("Invalid Bolt Location, must be part of the Poacher system " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }
                else if (boltModel.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("Invalid Bolt Location, must be a Poacher Transmitter Charger " + ip, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                }

                // Validate EID
                if (eid <= 0 || eid > ((Device)boltModel).MappedCode)
                {
                    // Same eid rule as in ApplyChannelSettings: rejected only when outside 1 to
                    // MappedCode and not equal to MappedCode.
                    if (eid != ((Device)boltModel).MappedCode)
                    {
                        MessageBox.Show("Invalid Bolt ID " + eid, "Unable to send SNMP Data", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
                    }
                }

                // Set new Name
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164425) + eid + ResourceStrings.LookupString(164459), Value = deviceName, ObjectType = SNMPObjectTypes.otOctetString });
                // Position is sent as an integer, using the same trailing segment as the name OID.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164456) + eid + ResourceStrings.LookupString(164459), Value = deviceRole, ObjectType = SNMPObjectTypes.otInteger });
                if (Password != "")
                {
                    // A 64-character password is sent as the bytes from HexToBytes; any other
                    // non-empty password is sent as text.
                    if (Password.Length == 64) // possible an Octet Hex Value, Devices do NOT store as Hex 'strings'
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164362) + eid, ValueB = CryptoHelper.HexToBytes(Password), ObjectType = SNMPObjectTypes.otOctetString });
                    else // User string Type
                        snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164362) + eid, Value = Password, ObjectType = SNMPObjectTypes.otOctetString });
                }
                // An empty scanInt adds no object.
                if (scanInt != "") { snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164388) + eid, Value = scanInt, ObjectType = SNMPObjectTypes.otInteger }); }
                // The batch ends with a fixed value read from ResourceStrings, written as an
                // integer.
                snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(164294) + eid, Value = ResourceStrings.LookupString(164327), ObjectType = SNMPObjectTypes.otInteger });

                //Send SNMP Data
                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    // All queued objects go out in one set request with the write community.
                    snmpManager.SendSetRequest(); // Send SNMP Data
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                catch (System.Exception excep)
                { //error
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Unable to Communicate with Device " + ip + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // True means the request was sent and no error was flagged.
                return true;
            }
            catch (System.Exception excep)
            {
                // Errors before the send restore the cursor and report the address with the
                // exception message.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Unable to Communicate with Device " + ip + "\r\n" + excep.Message, "SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

    }
}
