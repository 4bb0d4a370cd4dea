/*
 * Writes a pocket receiver's settings to a network device over SNMP from the configuration form.
 * SaveDeviceSettings accepts only pocket receivers and points the shared snmpManager at the host.
 * It checks that discovery succeeds, then switches to the write community and queues one SNMP
 * object per setting before sending them all in a single set request. Which objects are queued
 * depends on the form's isBasicDevice flag and on a firmware number parsed from the device
 * description. Failures show a message box and return false; success returns true after a
 * confirmation dialog.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        #region "snmp"

        #region " Private"

        /// <summary>
        /// Returns true only when the device kind is accepted, discovery succeeds and
        /// CheckSnmpManagerError reports no error after the set request; anything else, including a
        /// thrown exception, gives false. It changes snmpManager's RemoteHost, Community and
        /// Objects and leaves them as set.
        /// </summary>
        private bool SaveDeviceSettings(string host, PocketReceiverDevice device)
        {
            // The try covers the whole body, so an exception from discovery, a null device or
            // array, or the SNMP send lands in the catch below.
            try
            {
                // The kind check runs before the cursor or any SNMP state is touched, so a
                // rejected device leaves snmpManager unchanged.
                switch (device.Kind)
                {
                    case DeviceType.PocketReceiver:
                        break;
                    default:
                        // The warning text is built from resource strings joined with the host,
                        // device Id and device Kind, and the method returns false once the dialog
                        // closes.
                        System.Windows.Forms.DialogResult end_result = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(133191) + host + ResourceStrings.LookupString(133147) + device.Id + ResourceStrings.LookupString(133147) + device.Kind, ResourceStrings.LookupString(133144), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                }

                // The variable holds the wait cursor itself, shown during discovery and the set
                // request; the discovery-failure, success and exception paths put the Default
                // cursor back.
                Cursor previous_cursor = Cursors.WaitCursor;
                Cursor.Current = previous_cursor;
                // RemoteHost is set on the shared snmpManager field before discovery and stays in
                // place for the set request sent further down.
                snmpManager.RemoteHost = host;

                // Test if Configurator can see the device
                if (DiscoverDevices() == false)
                {
                    // Restores the normal cursor here because this early return skips the reset at
                    // the end of the try block.
                    Cursor.Current = Cursors.Default;
                    // Returning here skips both the object queue and the send, so a device that
                    // discovery cannot see is never written to.
                    return false;
                }

                // Else setup for SNMP Write
                snmpManager.Objects.Clear();
                // Together with the Objects.Clear above, this readies the manager for writing: the
                // request carries only the objects queued below, under
                // Globals.SNMPCommunity_Write.
                snmpManager.Community = Globals.SNMPCommunity_Write;

                // deviceIndex becomes the numeric suffix on every OID in the request.
                ushort deviceIndex;
                // slot is a zero-based array position, sent in the OID as slot + 1.
                int slot;
                ushort firmwareVersion = 0;

                // Always true after the switch above, since any other kind has already returned;
                // all objects are queued and sent inside this block.
                if (device.Kind == DeviceType.PocketReceiver)
                {
                    // device.Level supplies the index appended to each OID prefix; for example a
                    // Level of 3 turns prefix P into P3.
                    deviceIndex = device.Level;
                    firmwareVersion = 0;
                    // TryParse sets firmwareVersion to 0 when the description is not a whole
                    // number in the ushort range. Text such as "abc", "-1" or "70000" therefore
                    // turns off both firmware-gated groups below. "78" turns on only the group
                    // gated on greater than 75, and "79" or more turns on both.
                    ushort.TryParse(device.Description, out firmwareVersion);

                    // Each setting becomes one SNMPObject whose OID is a resource prefix plus
                    // deviceIndex and whose Value is the property's ToString text. ObjectType
                    // tells the library to encode the value as an SNMP INTEGER or OCTET STRING.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(133152) + deviceIndex.ToString(), Value = device.Rank.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Name is sent as an octet string, so its text goes unchanged instead of as a
                    // number.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135107) + deviceIndex.ToString(), Value = device.Name, ObjectType = SNMPObjectTypes.otOctetString });
                    // isBasicDevice is a form-level field; when it is true, every object inside
                    // these !isBasicDevice blocks is left out, so a basic device receives a
                    // smaller set.
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135133) + deviceIndex.ToString(), Value = device.Phase.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135167) + deviceIndex.ToString(), Value = device.Index.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135065) + deviceIndex.ToString(), Value = device.Shift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135099) + deviceIndex.ToString(), Value = device.Delay.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134997) + deviceIndex.ToString(), Value = device.Gain.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        // Tag is the only octet string in this block; the others are integers
                        // taken from the property's ToString text.
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135031) + deviceIndex.ToString(), Value = device.Tag, ObjectType = SNMPObjectTypes.otOctetString });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134929) + deviceIndex.ToString(), Value = device.Version.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134963) + deviceIndex.ToString(), Value = device.Bias.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134860) + deviceIndex.ToString(), Value = device.Ratio.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // This gate does not look at isBasicDevice, so a basic device on firmware 79
                    // or later still receives the Index value.
                    if (firmwareVersion >= 79)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(135167) + deviceIndex.ToString(), Value = device.Index.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Factor, Sample, Stride and Extent are sent for every pocket receiver
                    // regardless of basic mode or firmware.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134893) + deviceIndex.ToString(), Value = device.Factor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134798) + deviceIndex.ToString(), Value = device.Sample.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134831) + deviceIndex.ToString(), Value = device.Stride.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134728) + deviceIndex.ToString(), Value = device.Extent.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Strictly greater than 75, so firmware 76 qualifies while 75 does not;
                    // because this gate also ignores isBasicDevice, Bias and Ratio reach basic
                    // devices only through this block.
                    if (firmwareVersion > 75)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134963) + deviceIndex.ToString(), Value = device.Bias.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134860) + deviceIndex.ToString(), Value = device.Ratio.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134761) + deviceIndex.ToString(), Value = device.Bound.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134666) + deviceIndex.ToString(), Value = device.Margin.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134699) + deviceIndex.ToString(), Value = device.Tolerance.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134596) + deviceIndex.ToString(), Value = device.Window.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134629) + deviceIndex.ToString(), Value = device.Floor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134534) + deviceIndex.ToString(), Value = device.Anchor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134567) + deviceIndex.ToString(), Value = device.Pivot.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134464) + deviceIndex.ToString(), Value = device.Ceiling.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }

                    // Only the first entry (slot 0) of each per-slot array is written; its OID is
                    // prefix, deviceIndex, a separator resource string, then slot + 1, which is 1
                    // here.
                    slot = 0;
                    // An empty first label is not sent, so leaving the label blank does not
                    // overwrite the label already on the device.
                    if (device.Labels[slot] != "")
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134497) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Labels[slot], ObjectType = SNMPObjectTypes.otOctetString });
                    }
                    if (!isBasicDevice)
                    {
                        // Slots, Buckets and Quotas go as integers while Captions goes as an octet
                        // string, all addressed by the same index and slot suffix.
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134401) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Slots[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Ordinals is the only per-slot value sent to basic devices apart from a
                    // non-empty label.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134435) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Ordinals[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134461) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Buckets[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134367) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Captions[slot].ToString(), ObjectType = SNMPObjectTypes.otOctetString });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134393) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Quotas[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134299) + deviceIndex.ToString(), Value = device.Total.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Used, Spare, Reach, Skew and Depth are queued for basic and non-basic
                    // devices alike.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134325) + deviceIndex.ToString(), Value = device.Used.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134231) + deviceIndex.ToString(), Value = device.Spare.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134257) + deviceIndex.ToString(), Value = device.Reach.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134163) + deviceIndex.ToString(), Value = device.Skew.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(134189) + deviceIndex.ToString(), Value = device.Depth.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Height, Lead and Gap each sit in their own non-basic block between
                    // unconditional objects.
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144335) + deviceIndex.ToString(), Value = device.Height.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144361) + deviceIndex.ToString(), Value = device.Lead.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144267) + deviceIndex.ToString(), Value = device.Trail.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144293) + deviceIndex.ToString(), Value = device.Gap.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Run, Pace, Hold, Rest, Lift, Drop, Yaw, Roll, Kick and Drift go to every
                    // device; Pitch, Surge, Sway and Heave are held back for non-basic devices.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144198) + deviceIndex.ToString(), Value = device.Run.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144231) + deviceIndex.ToString(), Value = device.Pace.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144128) + deviceIndex.ToString(), Value = device.Hold.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144161) + deviceIndex.ToString(), Value = device.Rest.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144066) + deviceIndex.ToString(), Value = device.Lift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144099) + deviceIndex.ToString(), Value = device.Drop.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Turn depends only on the firmware number, using the same threshold of 79 as
                    // the Index object earlier.
                    if (firmwareVersion >= 79)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144124) + deviceIndex.ToString(), Value = device.Turn.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144029) + deviceIndex.ToString(), Value = device.Pitch.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144062) + deviceIndex.ToString(), Value = device.Yaw.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143967) + deviceIndex.ToString(), Value = device.Roll.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143992) + deviceIndex.ToString(), Value = device.Kick.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143897) + deviceIndex.ToString(), Value = device.Surge.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143930) + deviceIndex.ToString(), Value = device.Sway.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143835) + deviceIndex.ToString(), Value = device.Heave.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143860) + deviceIndex.ToString(), Value = device.Drift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Banks, Vaults and Cells are read at literal index 0 while the OID uses slot
                    // + 1; slot is reset to 0 here so both refer to the first entry, and changing
                    // slot alone would split them apart.
                    if (!isBasicDevice)
                    {
                        slot = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143765) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Banks[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143799) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Vaults[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143697) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Cells[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // slot is reset to 0 before each non-basic group, so these per-slot OIDs all
                    // end in the separator followed by 1.
                    if (!isBasicDevice)
                    {
                        slot = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143731) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Pins[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143629) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Rows[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143663) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Columns[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143561) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Lanes[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        slot = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143595) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Tiers[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143493) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Ledgers[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143527) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Tables[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(143425) + deviceIndex.ToString() + ResourceStrings.LookupString(134403) + (slot + 1).ToString(), Value = device.Stacks[slot].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }

                    // All queued objects go out in one set request to RemoteHost under the write
                    // community.
                    snmpManager.SendSetRequest();

                    // A true result from CheckSnmpManagerError means the request failed; the
                    // method then returns false without showing the success dialog.
                    if (CheckSnmpManagerError() == true)
                    {
                        return false;
                    }

                    // The success dialog is modal, so the method returns only after the user
                    // closes it.
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(143459), ResourceStrings.LookupString(143366), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Reached on the success path; the wait cursor set at the start is replaced before
                // returning true.
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (System.Exception ex)
            {
                // The cursor is restored before the modal error dialog so the wait cursor is not
                // shown while the user reads it.
                Cursor.Current = Cursors.Default;
                // The error text combines resource strings with the host and the exception
                // message, so it covers failures from discovery, the property values and the SNMP
                // send alike.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(143369) + host + ResourceStrings.LookupString(143419) + ex.Message, ResourceStrings.LookupString(143416), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Any exception yields false, the same result as a rejected kind or failed
                // discovery, so callers cannot tell these cases apart from the return value.
                return false;
            }
        }
        #endregion
        #endregion
    }
}
