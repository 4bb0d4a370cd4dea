/*
 * Pushes IP and master-list settings to a networked unit over SNMP and reads them back, as part of
 * the form class. The three write methods share one sequence. They validate the inputs with
 * message boxes for the user, point snmpManager.RemoteHost at the unit and run DiscoverDevices.
 * They then look the unit up in deviceRegistry and require a Multichannel or Stationary kind.
 * Finally they fill snmpManager.Objects with an 8-by-4 grid of master entries plus scalar settings
 * and send everything in one SET with the write community. They differ only in the extra object
 * placed before the closing .4.0 entry: none, a config mode of 1, or a server port. The two read
 * methods request the same grid, plus five scalars in the full read, through GetValues and split
 * the answers by position into newline-joined strings. snmpManager is shared form state, so each
 * call overwrites its RemoteHost, Community and object list.
 */
namespace BoltConfig
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using BoltConfig.Devices;
    using nsoftware.IPWorksSNMP;
    using ConfiguredDevice = ExtendedDevice;

    public partial class BoltConfigForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Writes the master grid, the station number, the SubnetMask and DestAddress values when
        /// non-empty, and a closing .4.0 entry to the unit at IPAddress in a single SNMP SET.
        /// Returns true only when the send completes and CheckSnmpManagerError reports nothing.
        /// Every validation, lookup or send failure returns false, in most cases after a message
        /// box.
        /// </summary>
        private bool WriteDeviceConfig(string IPAddress, string MasterAddress, string StationNo, string IPAddresses, string SubnetMask, string DestAddress)
        {
            try
            {
                // Checked before anything touches snmpManager; an empty address means no unit is
                // selected, so the method stops without changing the cursor.
                if (IPAddress == "")
                {
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("No units selected." + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                int stationnoinv;
                // StationNo must parse as an int. The parsed value is used only for the range
                // check; the original string is what gets sent later as the .2.2.9.0 integer.
                if (!int.TryParse(StationNo, out stationnoinv))
                {
                    System.Windows.Forms.MessageBox.Show("Station No. provided is invalid: " + StationNo, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Accepts 0 through 255 inclusive; for example "256" and "-1" are rejected here,
                // while "0" passes.
                if (stationnoinv < 0 || stationnoinv > 255)
                {
                    System.Windows.Forms.MessageBox.Show("Selected Station No. must 1-256. You selected: " + (stationnoinv + 1).ToString(), "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Both helpers gate the optional values before any network work; on failure this
                // method returns false without showing a message box of its own.
                if (!CryptoHelper.IsValidKey(SubnetMask)) return false;
                if (!CryptoHelper.TryParsePort(DestAddress, out int destaddressbyte)) return false;
                // The wait cursor is set only after the cheap checks pass, which is why every
                // later exit path resets Cursor.Current to Default.
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // RemoteHost stays set to this unit for the SET sent at the end; if discovery
                // fails, the call ends with the cursor restored.
                this.snmpManager.RemoteHost = IPAddress;
                if (!this.DiscoverDevices())
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return false;
                }
                // The object list is cleared after discovery and before filling, so the SET
                // carries only the objects added below in this call.
                this.snmpManager.Objects.Clear();
                // The unit must be present in deviceRegistry under the same address string, and
                // the entry must be non-null. ExtendedDevice is referenced here through the
                // ConfiguredDevice alias.
                if (!this.deviceRegistry.TryGetDevice(IPAddress, out ConfiguredDevice recorder) || recorder == null)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("There was an issue retrieving the IP address of the Bolt device at IP address " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Only the Multichannel and Stationary kinds pass; any other kind is rejected
                // before any objects are built.
                if ((recorder.Kind != DeviceType.Multichannel) && (recorder.Kind != DeviceType.Stationary))
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("Device is of incorrect device type at " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Four master lines per unit, matching the four columns j of the grid written
                // below.
                ushort MaxMasters = 4;
                string IPAddressesOID;
                string IPAddressLine;
                // Carriage returns are stripped, so "\r\n" and "\n" line endings split the same
                // way, and the text must yield exactly four lines. A trailing newline yields a
                // fifth, empty entry and fails the count: "a\nb\nc\nd\n" splits into 5.
                string[] IPAddressesArray = IPAddresses.Replace("\r", "").Split('\n');
                if (IPAddressesArray.Length != MaxMasters)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("You need to enter all 4 IP masters" + IPAddresses, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Each line is capped at five characters, and shorter ones, including empty lines,
                // are right-padded with spaces. Every line sent is therefore exactly five
                // characters; for example "12" becomes "12" followed by three spaces.
                for (int x = 0; x < IPAddressesArray.Length; x++)
                {
                    if (IPAddressesArray[x].Length > 5)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        MessageBox.Show("One or more master IP addresses were too long, 5 characters max: " + IPAddressesArray[x], "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        return false;
                    }
                    if (IPAddressesArray[x].Length < 5)
                    {
                        IPAddressesArray[x] = IPAddressesArray[x].PadRight(5);
                    }
                }
                // Builds an 8-by-4 grid, rows i=1..8 by columns j=1..4, with two objects per cell:
                // a .2.1.i.j entry from the address text and a .2.2.i.j text line, 64 objects in
                // all. Only row 1 carries user input. All four of its .2.1 cells get the same
                // MasterAddress, and each .2.2 cell gets padded line j-1.
                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        if (i == 1)
                        {
                            IPAddressesOID = MasterAddress;
                            IPAddressLine = IPAddressesArray[j - 1];
                        }
                        else
                        {
                            // Rows 2 to 8 get five "255" groups joined by dots
                            // ("255.255.255.255.255") for the .2.1 entry and an empty string for
                            // the .2.2 entry. Those cells are written on every call, not left as
                            // they were.
                            IPAddressesOID = (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3");
                            IPAddressLine = "";
                        }
                        // The .2.1 value goes through MultichannelDevice.HexStringToBytes and is
                        // sent as raw bytes (ValueB), while the .2.2 value is sent as text
                        // (Value). Both are typed as octet strings.
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.1." + i.ToString() + "." + j.ToString(), ValueB = MultichannelDevice.HexStringToBytes(IPAddressesOID), ObjectType = SNMPObjectTypes.otOctetString });
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2." + i.ToString() + "." + j.ToString(), Value = IPAddressLine, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                // StationNo is sent as the user's original string, typed as an SNMP integer, once
                // the range check above has passed.
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.9.0", Value = StationNo, ObjectType = SNMPObjectTypes.otInteger });
                // An empty SubnetMask adds no object, so the unit receives no value for .2.2.11.0.
                // A 64-character value is converted with CryptoHelper.HexToBytes and sent as
                // bytes; any other non-empty value is sent as its text.
                if (SubnetMask != "")
                {
                    if (SubnetMask.Length == 64)
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", ValueB = CryptoHelper.HexToBytes(SubnetMask), ObjectType = SNMPObjectTypes.otOctetString });
                    }
                    else
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", Value = SubnetMask, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                // DestAddress is likewise left out when empty, and otherwise sent from its text as
                // an integer.
                if (DestAddress != "")
                {
                    this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.14.0", Value = DestAddress, ObjectType = SNMPObjectTypes.otInteger });
                }
                // The .4.0 object with value 0 is always added last, so it comes after every
                // setting in the object list of the single SET.
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.4.0", Value = "0", ObjectType = SNMPObjectTypes.otInteger });
                // The inner try reports send failures with the unit's address. The outer catch
                // below takes exceptions thrown earlier, for example from splitting or converting
                // the inputs.
                try
                {
                    // The write community is set on the shared manager right before sending and
                    // stays set after the call returns.
                    this.snmpManager.Community = Globals.SNMPCommunity_Write;
                    this.snmpManager.SendSetRequest();
                    // CheckSnmpManagerError returning true means the SET did not succeed; the
                    // method then returns false with the cursor restored.
                    if (this.CheckSnmpManagerError())
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        return false;
                    }
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return true;
                }
                catch (System.Exception ex)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("Set Configuration " + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Reached for exceptions outside the send, such as a null IPAddresses reaching
                // Replace; the cursor is restored and the message is shown.
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show("Set Configuration" + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }
        }
        /// <summary>
        /// Same steps and checks as WriteDeviceConfig with one addition: a configuration-mode
        /// integer of 1 written to .1.1.0 just before the closing .4.0 entry, in the same SET.
        /// </summary>
        private bool WriteStationConfig(string IPAddress, string MasterAddress, string StationNo, string IPAddresses, string SubnetMask, string DestAddress)
        {
            // Fixed mode value, sent as its decimal text "1"; it is not taken from any parameter.
            ushort ConfigMode = 1;
            try
            {
                if (IPAddress == "")
                {
                    System.Windows.Forms.MessageBox.Show("No units selected." + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                int stationnoinv;
                if (!int.TryParse(StationNo, out stationnoinv))
                {
                    System.Windows.Forms.MessageBox.Show("Station No. provided is invalid: " + StationNo, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                if (stationnoinv < 0 || stationnoinv > 255)
                {
                    System.Windows.Forms.MessageBox.Show("Selected Station No. must 1-256. You selected: " + (stationnoinv + 1).ToString(), "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Same gate on the optional values as in WriteDeviceConfig; failure returns false
                // before the cursor changes.
                if (!CryptoHelper.IsValidKey(SubnetMask)) return false;
                if (!CryptoHelper.TryParsePort(DestAddress, out int destaddressbyte)) return false;
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                this.snmpManager.RemoteHost = IPAddress;
                if (!this.DiscoverDevices())
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return false;
                }
                // Cleared after discovery, so only this call's objects go out with the SET.
                this.snmpManager.Objects.Clear();
                if (!this.deviceRegistry.TryGetDevice(IPAddress, out ConfiguredDevice recorder) || recorder == null)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("There was an issue retrieving the IP address of the Bolt device at IP address " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                if ((recorder.Kind != DeviceType.Multichannel) && (recorder.Kind != DeviceType.Stationary))
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("Device is of incorrect device type at " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }

                ushort MaxMasters = 4;
                // IPAddressesOID starts as "", but every grid cell assigns it before it is used,
                // so that starting value is never sent.
                string IPAddressesOID = "", IPAddressLine;
                // The input must split into exactly four lines after removing carriage returns, as
                // in WriteDeviceConfig.
                string[] IPAddressesArray = IPAddresses.Replace("\r", "").Split('\n');
                if (IPAddressesArray.Length != MaxMasters)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("You need to enter all 4 IP masters" + IPAddresses, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
                // Lines longer than five characters are rejected; shorter ones are padded with
                // spaces to exactly five.
                for (int x = 0; x < IPAddressesArray.Length; x++)
                {
                    if (IPAddressesArray[x].Length > 5)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        MessageBox.Show("One or more master IP addresses were too long, 5 characters max: " + IPAddressesArray[x], "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        return false;
                    }
                    if (IPAddressesArray[x].Length < 5)
                    {
                        IPAddressesArray[x] = IPAddressesArray[x].PadRight(5);
                    }
                }
                // Same 8-by-4 grid as in WriteDeviceConfig: row 1 carries MasterAddress and the
                // four padded lines, while rows 2 to 8 get the "255" pattern and empty lines.
                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        if (i == 1)
                        {
                            IPAddressesOID = MasterAddress;
                            IPAddressLine = IPAddressesArray[j - 1];
                        }
                        else
                        {
                            IPAddressesOID = (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3");
                            IPAddressLine = "";
                        }
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.1." + i.ToString() + "." + j.ToString(), ValueB = MultichannelDevice.HexStringToBytes(IPAddressesOID), ObjectType = SNMPObjectTypes.otOctetString });
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2." + i.ToString() + "." + j.ToString(), Value = IPAddressLine, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.9.0", Value = StationNo, ObjectType = SNMPObjectTypes.otInteger });
                // Empty means omit; a 64-character value goes out as converted bytes, and anything
                // else as text.
                if (SubnetMask != "")
                {
                    if (SubnetMask.Length == 64)
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", ValueB = CryptoHelper.HexToBytes(SubnetMask), ObjectType = SNMPObjectTypes.otOctetString });
                    }
                    else
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", Value = SubnetMask, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                if (DestAddress != "")
                {
                    this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.14.0", Value = DestAddress, ObjectType = SNMPObjectTypes.otInteger });
                }
                // Placed after the optional settings and before .4.0, giving the order: grid,
                // station, optional values, mode, then .4.0.
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.1.1.0", Value = ConfigMode.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.4.0", Value = "0", ObjectType = SNMPObjectTypes.otInteger });
                try
                {
                    this.snmpManager.Community = Globals.SNMPCommunity_Write;
                    this.snmpManager.SendSetRequest();

                    // True from the check means failure; the cursor is reset before returning
                    // false.
                    if (this.CheckSnmpManagerError())
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;

                        return false;
                    }
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return true;
                }
                catch (System.Exception ex)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show("Set Configuration " + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.MessageBox.Show("Set Configuration" + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                return false;
            }
        }
        /// <summary>
        /// Same steps as WriteDeviceConfig, plus a ServerPort integer written to a separate subtree
        /// (.2.2.422.1.10.0) just before the closing .4.0 entry.
        /// </summary>
        private bool WriteIndexedConfig(string IPAddress, string MasterAddress, string StationNo, string IPAddresses, string SubnetMask, string DestAddress, ushort ServerPort)
        {
            try
            {
                if (IPAddress == "")
                {
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("No units selected." + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                // Only 0 and 1 are accepted. ServerPort is a ushort and cannot be negative; for
                // example 2 is rejected with a message before the station check runs.
                if (ServerPort > 1)
                {
                    System.Windows.Forms.MessageBox.Show("The provided server port is invalid: " + ServerPort.ToString(), "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                int stationnoinv;
                if (!int.TryParse(StationNo, out stationnoinv))
                {
                    System.Windows.Forms.MessageBox.Show("Station No. provided is invalid: " + StationNo, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                if (stationnoinv < 0 || stationnoinv > 255)
                {
                    System.Windows.Forms.MessageBox.Show("Selected Station No. must 1-256. You selected: " + (stationnoinv + 1).ToString(), "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                // Optional-value gate as in the other write methods; it runs after the port and
                // station checks.
                if (!CryptoHelper.IsValidKey(SubnetMask)) return false;
                if (!CryptoHelper.TryParsePort(DestAddress, out int destaddressbyte)) return false;

                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                this.snmpManager.RemoteHost = IPAddress;
                if (!this.DiscoverDevices())
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;

                    return false;
                }
                // Clearing here keeps objects from any earlier request out of this SET.
                this.snmpManager.Objects.Clear();

                if (!this.deviceRegistry.TryGetDevice(IPAddress, out ConfiguredDevice recorder) || recorder == null)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;

                    MessageBox.Show("There was an issue retrieving the IP address of the Bolt device at IP address " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }

                if ((recorder.Kind != DeviceType.Multichannel) && (recorder.Kind != DeviceType.Stationary))
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;

                    MessageBox.Show("Device is of incorrect device type at " + IPAddress, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                ushort MaxMasters = 4;
                string IPAddressesOID;
                string IPAddressLine;
                // Exactly four lines are required once carriage returns are removed; a trailing
                // newline makes five and fails.
                string[] IPAddressesArray = IPAddresses.Replace("\r", "").Split('\n');
                if (IPAddressesArray.Length != MaxMasters)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;


                    MessageBox.Show("You need to enter all 4 IP masters" + IPAddresses, "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return false;
                }
                // Each line is limited to five characters and padded to exactly five.
                for (int x = 0; x < IPAddressesArray.Length; x++)
                {
                    if (IPAddressesArray[x].Length > 5)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;

                        MessageBox.Show("One or more master IP addresses were too long, 5 characters max: " + IPAddressesArray[x], "Bolt Config - Set Unit IP Configuration Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);

                        return false;
                    }
                    if (IPAddressesArray[x].Length < 5)
                    {
                        IPAddressesArray[x] = IPAddressesArray[x].PadRight(5);
                    }
                }

                // Grid of 8 rows by 4 columns with two objects per cell; only row 1 takes
                // MasterAddress and the user's lines.
                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        if (i == 1)
                        {
                            IPAddressesOID = MasterAddress;
                            IPAddressLine = IPAddressesArray[j - 1];
                        }
                        else
                        {
                            IPAddressesOID = (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3") + "." + (byte.MaxValue).ToString("D3");
                            IPAddressLine = "";
                        }
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.1." + i.ToString() + "." + j.ToString(), ValueB = MultichannelDevice.HexStringToBytes(IPAddressesOID), ObjectType = SNMPObjectTypes.otOctetString });
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2." + i.ToString() + "." + j.ToString(), Value = IPAddressLine, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.9.0", Value = StationNo, ObjectType = SNMPObjectTypes.otInteger });
                if (SubnetMask != "")
                {
                    if (SubnetMask.Length == 64)
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", ValueB = CryptoHelper.HexToBytes(SubnetMask), ObjectType = SNMPObjectTypes.otOctetString });
                    }
                    else
                    {
                        this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.11.0", Value = SubnetMask, ObjectType = SNMPObjectTypes.otOctetString });
                    }
                }
                if (DestAddress != "")
                {
                    this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.2.2.14.0", Value = DestAddress, ObjectType = SNMPObjectTypes.otInteger });
                }

                // ServerPort is sent as decimal text typed as an integer; having passed the check
                // above, it is "0" or "1".
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.2.422.1.10.0", Value = ServerPort.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                this.snmpManager.Objects.Add(new SNMPObject { Oid = "1.3.6.1.4.1.44061.2.1.0.4.0", Value = "0", ObjectType = SNMPObjectTypes.otInteger });
                try
                {
                    // The write community is applied just before the single SET that carries every
                    // object added above.
                    this.snmpManager.Community = Globals.SNMPCommunity_Write;
                    this.snmpManager.SendSetRequest();
                    if (this.CheckSnmpManagerError())
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;

                        return false;
                    }
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return true;
                }
                catch (System.Exception ex)
                {

                    Cursor.Current = System.Windows.Forms.Cursors.Default;

                    MessageBox.Show("Set Configuration " + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Catches exceptions from validation or object building, restores the cursor and
                // returns false.
                Cursor.Current = System.Windows.Forms.Cursors.Default;


                System.Windows.Forms.MessageBox.Show("Set Configuration" + IPAddress + "\r\n\r\n" + ex.Message, "Bolt Assign Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                return false;
            }
        }

        /// <summary>
        /// Reads the scalar settings and the full 8-by-4 grid from the unit in one GetValues call
        /// and returns them as strings. All out parameters are set to "" first, so they are
        /// assigned on every exit. The return value is GetValues' result, changed to false when
        /// fewer than five values come back or an outer exception occurs.
        /// </summary>
        private bool ReadFullConfig(string IPAddress, out string IPMasters, out string DestinationAddress, out string IPAddresses, out string StationNumber, out string SubnetMask, out string ServerPorts, out string GatewayIP)
        {
            bool result;
            List<string> OIDsToGet = new List<string>();
            string[] OidNames;
            string[] ValueStrings;
            // Four columns per row, matching the grid the write methods send.
            ushort MaxMasters = 4;
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                IPMasters = "";
                DestinationAddress = "";
                IPAddresses = "";
                SubnetMask = "";
                GatewayIP = "";
                StationNumber = "";
                ServerPorts = "";

                // Order matters here. The five scalars are requested first and read back by
                // position 0 to 4 as destination, station, subnet, server port and gateway. Adding
                // or moving an OID here means shifting those indexes and the starting value of
                // rez.
                OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2.14.0");
                OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2.9.0");
                OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2.11.0");
                OIDsToGet.Add("1.3.6.1.4.1.44061.2.2.422.1.10.0");
                OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2.12.0");

                // Then 32 .2.1.i.j OIDs followed by 32 .2.2.i.j OIDs, row by row (1.1, 1.2, 1.3,
                // 1.4, 2.1, and so on), for 69 OIDs in total.
                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.1." + i.ToString() + "." + j.ToString());
                    }
                }

                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2." + i.ToString() + "." + j.ToString());
                    }
                }
                OidNames = OIDsToGet.ToArray();
                // The parsing below assumes ValueStrings holds one string per requested OID, in
                // request order.
                result = this.GetValues(IPAddress, OidNames, out ValueStrings);

                if (result == true)
                {
                    // Guards the five scalar reads at positions 0 to 4.
                    if (ValueStrings.Length >= 5)
                    {
                        try
                        {
                            DestinationAddress = ValueStrings[0];
                            StationNumber = ValueStrings[1];
                            SubnetMask = ValueStrings[2];
                            ServerPorts = ValueStrings[3];
                            GatewayIP = ValueStrings[4];
                            // rez walks the grid values after the five scalars: positions 5 to 36
                            // go to IPMasters and 37 to 68 to IPAddresses.
                            int rez = 5;
                            IPAddresses = "";
                            // firstuse1 keeps a separator off the first value, so each result is
                            // 32 values joined by "\r\n"; for example, values "A" then "B" give
                            // "A\r\nB".
                            int firstuse1 = 0;
                            for (ushort i = 1; i <= 8; i++)
                            {
                                for (ushort j = 1; j <= MaxMasters; j++)
                                {
                                    if (firstuse1 == 0)
                                    {
                                        firstuse1 = 1;
                                        IPMasters = ValueStrings[rez++];
                                    }
                                    else
                                    {
                                        IPMasters = IPMasters + "\r\n" + ValueStrings[rez++];
                                    }
                                }
                            }
                            // Reset so the second join also starts without a leading separator.
                            firstuse1 = 0;
                            for (ushort i = 1; i <= 8; i++)
                            {
                                for (ushort j = 1; j <= MaxMasters; j++)
                                {
                                    if (firstuse1 == 0)
                                    {
                                        firstuse1 = 1;
                                        IPAddresses = ValueStrings[rez++];
                                    }
                                    else
                                    {
                                        IPAddresses = IPAddresses + "\r\n" + ValueStrings[rez++];
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // The out strings keep whatever was assigned before the exception
                            // occurred.
                            Cursor.Current = System.Windows.Forms.Cursors.Default;
                            MessageBox.Show("Get Master IP Addresses Failed on " + IPAddress + "\r\n" + ex.Message, "Bolt Config - Get Master IP Addresses Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        // A response with fewer than five values sets the result to false and
                        // reports how many values came back.
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        result = false;
                        MessageBox.Show("Get IP Configuration Failed on " + IPAddress + "\r\nValueString.Length too short: " + ValueStrings.Length.ToString(), "Bolt Config - Get Master IP Addresses Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
                return result;
            }
            catch (System.Exception ex)
            {
                // On this path every out parameter is reset to "" and false is returned.
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                MessageBox.Show("Get Master IP Addresses Failed on " + IPAddress + "\r\n" + ex.Message, "Bolt Config - Get Master IP Addresses Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                IPMasters = "";
                DestinationAddress = "";
                IPAddresses = "";
                SubnetMask = "";
                GatewayIP = "";
                StationNumber = "";
                ServerPorts = "";
                return false;
            }
        }
        /// <summary>
        /// Reads just the 8-by-4 grid: 32 .2.1.i.j values, then 32 .2.2.i.j values. They are
        /// returned as two "\r\n"-joined strings of 32 lines each, in row-by-row order.
        /// </summary>
        private bool ReadSummaryConfig(string IPAddress, out string IPMasters, out string IPAddresses)
        {
            bool result;
            List<string> OIDsToGet = new List<string>();
            string[] OidNames;
            string[] ValueStrings;
            ushort MaxMasters = 4;
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                IPMasters = "";
                IPAddresses = "";
                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.1." + i.ToString() + "." + j.ToString());
                    }
                }

                for (ushort i = 1; i <= 8; i++)
                {
                    for (ushort j = 1; j <= MaxMasters; j++)
                    {
                        OIDsToGet.Add("1.3.6.1.4.1.44061.2.1.0.2.2." + i.ToString() + "." + j.ToString());
                    }
                }
                OidNames = OIDsToGet.ToArray();
                // Values are read back by position, in the same order as requested above.
                result = this.GetValues(IPAddress, OidNames, out ValueStrings);
                if (result)
                {
                    if (ValueStrings.Length >= 4)
                    {
                        try
                        {
                            // No scalars are requested here, so reading starts at position 0:
                            // positions 0 to 31 go to IPMasters and 32 to 63 to IPAddresses.
                            int rez = 0;
                            IPAddresses = "";
                            int firstuse1 = 0;
                            for (ushort i = 1; i <= 8; i++)
                            {
                                for (ushort j = 1; j <= MaxMasters; j++)
                                {
                                    if (firstuse1 == 0)
                                    {
                                        firstuse1 = 1;
                                        IPMasters = ValueStrings[rez++];
                                    }
                                    else
                                    {
                                        IPMasters = IPMasters + "\r\n" + ValueStrings[rez++];
                                    }
                                }
                            }
                            // Reset so IPAddresses starts without a leading "\r\n".
                            firstuse1 = 0;
                            for (ushort i = 1; i <= 8; i++)
                            {
                                for (ushort j = 1; j <= MaxMasters; j++)
                                {
                                    if (firstuse1 == 0)
                                    {
                                        firstuse1 = 1;
                                        IPAddresses = ValueStrings[rez++];
                                    }
                                    else
                                    {
                                        IPAddresses = IPAddresses + "\r\n" + ValueStrings[rez++];
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Cursor.Current = System.Windows.Forms.Cursors.Default;
                            MessageBox.Show("Get IP Configuration Failed on " + IPAddress + "\r\n" + ex.Message, "Bolt Config - Get IP Configuration Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        // A response below the minimum count sets the result to false and reports
                        // the count.
                        result = false;
                        MessageBox.Show("Get IP Configuration Failed on " + IPAddress + "\r\nValueString.Length too short: " + ValueStrings.Length.ToString(), "Bolt Config - Get IP Configuration Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
                return result;
            }

            catch (System.Exception ex)
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                MessageBox.Show("Get IP Configuration Failed on " + IPAddress + "\r\n" + ex.Message, "Bolt Config - Get IP Configuration Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                // Both out strings are cleared on this path, so the caller gets "" alongside
                // false.
                IPMasters = "";
                IPAddresses = "";

                return false;
            }
        }
    }
}
