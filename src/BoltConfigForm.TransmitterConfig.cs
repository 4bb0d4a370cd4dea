/*
 * Writes one pocket transmitter's settings to a networked device through SNMP, using the form's
 * shared snmpManager. SendDeviceConfig rejects any device kind other than PocketTransmitter. It
 * then points snmpManager at the host, runs DiscoverDevices, switches to the write community and
 * rebuilds the manager's object list with one typed SNMP object per setting. Each OID is a
 * resource-string prefix followed by the device's Level, plus a slot suffix for table entries. The
 * form field isBasicDevice and a firmware number parsed from device.Description decide which
 * settings are included. A single set request is sent, and each outcome is reported in a message
 * box and returned as a bool.
 */
namespace BoltConfig {
    using Devices;
    using System;
    using System.Windows.Forms;

    public partial class BoltConfigForm : Form {

        /// <summary>
        /// Returns true only when the set request completes and CheckSnmpManagerError reports no
        /// error. Every other path returns false after showing a message box or after
        /// DiscoverDevices fails. The method overwrites snmpManager's RemoteHost, Community and
        /// Objects, so any caller that uses the manager afterwards sees this request's state.
        /// </summary>
        private bool SendDeviceConfig(string host, PocketTransmitterDevice device) {
            try {
                // Only PocketTransmitter passes this gate. Any other kind is refused here, before
                // the cursor changes or any network call is made.
                switch (device.Kind) {
                    case DeviceType.PocketTransmitter:
                        break;
                    default:
                        // The warning text joins the host, the device Id and the kind name with
                        // resource strings, so the user can see which entry was refused. The
                        // method then returns false without touching snmpManager.
                        DialogResult result = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(131454) + host + ResourceStrings.LookupString(131284) + device.Id + ResourceStrings.LookupString(131284) + device.Kind.ToString(), ResourceStrings.LookupString(131289), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                }
                // The wait cursor is shown before discovery and the set request, which can block
                // the UI thread. Every path that returns true, or that fails through
                // DiscoverDevices or the catch block, puts back Cursors.Default.
                Cursor waitCursor = Cursors.WaitCursor;
                Cursor.Current = waitCursor;
                // RemoteHost is assigned before DiscoverDevices runs, so anything that call does
                // through snmpManager targets the same host as the set request below.
                snmpManager.RemoteHost = host;
                // If discovery fails, the method stops here with the default cursor restored and
                // nothing sent.
                if ((this.DiscoverDevices() == false)) {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                // Clearing comes after discovery, so objects left from discovery or from an
                // earlier request never go out with this set request.
                this.snmpManager.Objects.Clear();
                // The write community replaces whatever community was in use before. The set
                // request below is sent under it.
                this.snmpManager.Community = Globals.SNMPCommunity_Write;
                if ((device.Kind == DeviceType.PocketTransmitter)) {
                    // Level becomes the instance number appended to every OID prefix. For example,
                    // a Level of 5 turns a prefix P into P followed by "5". Table entries then add
                    // a separator and a slot number after that.
                    ushort oidIndex = device.Level;
                    ushort firmware = 0;
                    // TryParse leaves firmware at 0 when Description is not a number that fits in
                    // a ushort. In that case neither of the firmware-gated groups further down is
                    // added.
                    ushort.TryParse(device.Description, out firmware);
                    // Each SNMPObject carries its value as text. ObjectType tells the library
                    // whether to encode it as an integer or as an octet string. Numeric fields go
                    // through ToString, and string fields such as Name and Tag are passed as they
                    // are.
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131297) + oidIndex.ToString(), Value = device.Rank.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131324) + oidIndex.ToString(), Value = device.Name, ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    // A non-basic device gets this extra block of integer and string settings. A
                    // basic device skips it and gets only the objects added outside the
                    // isBasicDevice checks.
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131230) + oidIndex.ToString(), Value = device.Phase.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131256) + oidIndex.ToString(), Value = device.Index.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131162) + oidIndex.ToString(), Value = device.Shift.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131188) + oidIndex.ToString(), Value = device.Gain.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131094) + oidIndex.ToString(), Value = device.Tag, ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131120) + oidIndex.ToString(), Value = device.Version.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133074) + oidIndex.ToString(), Value = device.Bias.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133107) + oidIndex.ToString(), Value = device.Ratio.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // This group needs firmware of at least 79. For example, a Description of "79"
                    // includes Index and Delay, while "78" leaves them out.
                    if ((firmware >= 79)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(131256) + oidIndex.ToString(), Value = device.Index.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133004) + oidIndex.ToString(), Value = device.Delay.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Factor, Sample, Stride and Extent have no condition, so they are sent for
                    // basic and non-basic devices at any firmware level.
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133038) + oidIndex.ToString(), Value = device.Factor.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132943) + oidIndex.ToString(), Value = device.Sample.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132968) + oidIndex.ToString(), Value = device.Stride.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132873) + oidIndex.ToString(), Value = device.Extent.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    // This check is strictly greater than 75, unlike the ">= 79" checks. Firmware
                    // 76 through 78 therefore gets this group but not the ">= 79" groups, and "75"
                    // gets neither.
                    if ((firmware > 75)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133074) + oidIndex.ToString(), Value = device.Bias.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133107) + oidIndex.ToString(), Value = device.Ratio.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132906) + oidIndex.ToString(), Value = device.Bound.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132811) + oidIndex.ToString(), Value = device.Margin.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132836) + oidIndex.ToString(), Value = device.Tolerance.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132741) + oidIndex.ToString(), Value = device.Window.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132774) + oidIndex.ToString(), Value = device.Floor.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132679) + oidIndex.ToString(), Value = device.Anchor.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132704) + oidIndex.ToString(), Value = device.Pivot.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132609) + oidIndex.ToString(), Value = device.Ceiling.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // slot stays 0, so only the first element of each per-slot array is written.
                    // The OID suffix is slot + 1, which makes the device table position 1 while
                    // the array index is 0.
                    int slot = 0;
                    // An empty first label adds no object, so the request carries no value for
                    // that label.
                    if ((device.Labels[slot] != "")) {
                        // Table OIDs are built as prefix, Level, the separator string and then the
                        // 1-based slot number. For example, Level 5 gives prefix, "5", separator,
                        // "1".
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132642) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Labels[slot], ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    }
                    // Slots, Buckets, Captions and Quotas are non-basic only. Ordinals, in between
                    // them, is sent for every device kind that reaches this point.
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132546) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Slots[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Ordinals[0] is always read here, so the array must hold at least one
                    // element. An empty array throws, and the catch below turns that into an error
                    // box and false.
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132572) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Ordinals[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132606) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Buckets[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132504) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Captions[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132538) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Quotas[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // From here on, the unconditional settings alternate with single non-basic
                    // ones such as Total, Height, Lead and Gap. Each isBasicDevice check guards
                    // only the object directly inside it.
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132436) + oidIndex.ToString(), Value = device.Total.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Used through Depth, and later Trail, Run through Drop, Yaw, Roll, Kick and
                    // Drift, are added for every pocket transmitter regardless of isBasicDevice or
                    // firmware.
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132470) + oidIndex.ToString(), Value = device.Used.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132368) + oidIndex.ToString(), Value = device.Spare.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132402) + oidIndex.ToString(), Value = device.Reach.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132300) + oidIndex.ToString(), Value = device.Skew.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132334) + oidIndex.ToString(), Value = device.Depth.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132232) + oidIndex.ToString(), Value = device.Height.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132266) + oidIndex.ToString(), Value = device.Lead.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132164) + oidIndex.ToString(), Value = device.Trail.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132198) + oidIndex.ToString(), Value = device.Gap.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132103) + oidIndex.ToString(), Value = device.Run.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(132128) + oidIndex.ToString(), Value = device.Pace.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134081) + oidIndex.ToString(), Value = device.Hold.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134114) + oidIndex.ToString(), Value = device.Rest.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134019) + oidIndex.ToString(), Value = device.Lift.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134044) + oidIndex.ToString(), Value = device.Drop.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    // Turn is the only setting in this stretch that depends on firmware, with the
                    // same ">= 79" rule as Index and Delay.
                    if ((firmware >= 79)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134077) + oidIndex.ToString(), Value = device.Turn.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133982) + oidIndex.ToString(), Value = device.Pitch.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(134015) + oidIndex.ToString(), Value = device.Yaw.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133912) + oidIndex.ToString(), Value = device.Roll.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133945) + oidIndex.ToString(), Value = device.Kick.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133850) + oidIndex.ToString(), Value = device.Surge.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133883) + oidIndex.ToString(), Value = device.Sway.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    if ((this.isBasicDevice == false)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133780) + oidIndex.ToString(), Value = device.Heave.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133813) + oidIndex.ToString(), Value = device.Drift.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    // These three table groups apply to non-basic devices only. Each group resets
                    // slot to 0 and writes the first element of several arrays under OIDs ending
                    // in the 1-based slot 1.
                    if ((this.isBasicDevice == false)) {
                        slot = 0;
                        // The arrays are indexed with a literal 0 while the OID uses slot + 1.
                        // Since slot was just set to 0, this matches the other groups: array
                        // element 0 goes to table position 1.
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133718) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Banks[0].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133744) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Vaults[0].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133650) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Cells[0].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Pins, Rows, Columns and Lanes must each hold at least one element. An empty
                    // one throws inside the try and ends in the error box.
                    if ((this.isBasicDevice == false)) {
                        slot = 0;
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133676) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Pins[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133582) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Rows[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133608) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Columns[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133514) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Lanes[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Tiers, Ledgers, Tables and Stacks follow the same first-element, position-1
                    // pattern as the two groups above.
                    if ((this.isBasicDevice == false)) {
                        slot = 0;
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133540) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Tiers[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133446) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Ledgers[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133472) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Tables[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133378) + oidIndex.ToString() + ResourceStrings.LookupString(132668) + (slot + 1).ToString(), Value = device.Stacks[slot].ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                    // Shear and Stress are the last settings added and require firmware of at
                    // least 79. With Description "80" they are sent, and with "76" they are not.
                    if ((firmware >= 79)) {
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133404) + oidIndex.ToString(), Value = device.Shear.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                        this.snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(133437) + oidIndex.ToString(), Value = device.Stress.ToString(), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    }
                }
                // Every object collected above goes out in one set request to RemoteHost under the
                // write community.
                snmpManager.SendSetRequest();
                // A true result means the manager reported an error. The method then returns false
                // without the success message.
                if ((this.CheckSnmpManagerError() == true)) {
                    return false;
                }
                // The information box is shown before the cursor is reset, and true is returned
                // only after both.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(133342), ResourceStrings.LookupString(133254), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (Exception ex) {
                // Any exception in the try block lands here, including out-of-range array access
                // and failures thrown by the SNMP calls. The cursor is restored first so the error
                // box does not appear under a wait cursor.
                Cursor.Current = Cursors.Default;
                // The error text combines the host with the exception message, so the user sees
                // which device the failure belongs to. The method then returns false.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(133257) + host + ResourceStrings.LookupString(133304) + ex.Message, ResourceStrings.LookupString(133309), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
