/*
 * Pushes a fixed set of SNMP values to a charger and dispatches write actions for other device
 * kinds from this form. SendConfiguration checks the device kind and points the shared snmpManager
 * at the address. It runs DiscoverDevices, then replaces the manager's object list with OID/value
 * pairs from ResourceStrings and sends them in one set request. RouteDeviceAction switches on the
 * record's kind and either casts it to a concrete device class for a write helper or shows a
 * message. Both methods report failures through message boxes rather than exceptions, and
 * SendConfiguration also returns false.
 */
using System;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
        /// <summary>
        /// Returns true only when no exception occurs and CheckSnmpManagerError reports no error
        /// after the set request; every other path returns false, usually after showing a message
        /// box. The method works through the form's single snmpManager instance, so it changes its
        /// RemoteHost, Community and Objects for whatever code uses that manager next.
        /// </summary>
        private bool SendConfiguration(string deviceAddress, ExtendedDevice device)
        {

            // Execute the write
            try
            {
                // Non-charger devices are rejected before the wait cursor is set, so this early
                // return has no cursor to restore.
                if (device.Kind != DeviceType.Charger)
                {
                    System.Windows.Forms.MessageBox.Show("WriteCharger: Device " + deviceAddress + " of type " + device.Id + " of type " + device.Kind, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Change the cursor
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // The target address is assigned before DiscoverDevices is called, and it stays on
                // snmpManager after this method returns.
                snmpManager.RemoteHost = deviceAddress;

                // A false result from DiscoverDevices aborts the write before any object is
                // queued; the cursor is reset here because this path skips the reset further down.
                if (!DiscoverDevices())
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return false;
                }

                // Clearing after discovery drops any objects already in the list, so only the
                // entries built below go into the set request.
                snmpManager.Objects.Clear();
                // The write community is selected only after discovery, so discovery runs with
                // whatever community was set before and only the set request uses this one.
                snmpManager.Community = Globals.SNMPCommunity_Write;

                // Reached only for chargers, because every other kind returned false above; all
                // objects below are queued into one list and sent together, not one request per
                // object.
                if (device.Kind == DeviceType.Charger)
                {
                    // The first entry is an integer; the six that follow use fixed OIDs with no
                    // suffix and share one octet-string value lookup. Each Oid and Value is the
                    // string ResourceStrings.LookupString returns for its number, so changing what
                    // is written means changing the number passed in.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137611), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137637), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137543), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137571), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137599), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137499), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137527), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });

                    // Sys is a ushort that is 1 at every use below, so each suffixed OID is the
                    // looked-up prefix with "1" appended: a prefix P becomes P + "1".
                    ushort Sys = 1;

                    // From here every Oid is a looked-up prefix plus the Sys suffix, and the value
                    // comes from the same lookup used for the integer entry above.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137427) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    // This entry uses the same value lookup as its integer neighbours but is typed
                    // otOctetString, so the agent receives that value as a string; keep the type
                    // in step if the value changes.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137454) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otOctetString });
                    // Sys is assigned 1 again here and before each later group, so every group
                    // below still gets the "1" suffix.
                    Sys = 1;
                    // The fourteen entries from here to the end of this group are all integers
                    // with the shared value lookup and differ only in their OID prefix.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137352) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137386) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137284) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137318) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137216) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137250) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(137276) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139230) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139256) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139161) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139194) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139099) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139124) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139029) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });

                    // Sys is assigned 1 again; the next group of six mixes types, with octet
                    // strings for the first entry and the fifth.
                    Sys = 1;

                    // Octet-string entries use the same value lookup as the unsuffixed entries at
                    // the top, and integer entries use the same one as the other integers.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(139062) + Sys.ToString(), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138960) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138994) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138892) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138926) + Sys.ToString(), Value = ResourceStrings.LookupString(137537), ObjectType = SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138824) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });

                    // Sys is assigned 1 again before the largest group, twenty-five integer
                    // entries that all carry the "1" suffix and the shared integer value.
                    Sys = 1;

                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138858) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138756) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138790) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138688) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138722) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138748) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138654) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138680) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138586) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138612) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138517) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138550) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138455) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138480) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138385) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138418) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138323) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138348) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138253) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(138286) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    // The prefix lookups here switch to a lower numeric range than the entries
                    // above, but each entry is still built the same way: prefix plus "1", shared
                    // integer value, integer type.
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(132047) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(132072) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131977) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(132010) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131915) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });

                    // Sys is assigned 1 again before a group of three integer entries.
                    Sys = 1;

                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131940) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131846) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131872) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });

                    // Sys is assigned 1 again before a group of four integer entries.
                    Sys = 1;

                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131778) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131804) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131838) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131736) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });

                    // Sys is assigned 1 again before the last group of four integer entries.
                    Sys = 1;

                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131770) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131668) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131702) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject() { Oid = ResourceStrings.LookupString(131600) + Sys.ToString(), Value = ResourceStrings.LookupString(137639), ObjectType = SNMPObjectTypes.otInteger });
                }

                // Every queued object goes out in a single set request to RemoteHost using the
                // write community set above.
                snmpManager.SendSetRequest();

                // A true result from CheckSnmpManagerError counts as a failed write, and the
                // method returns false at once.
                if (CheckSnmpManagerError() == true)
                    return false;

                // The cursor is reset only on this success path; the later return true depends on
                // reaching this point without an exception.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            }
            catch (Exception ex)
            {
                // Any exception raised while building or sending the request lands here, including
                // one from a ResourceStrings lookup, DiscoverDevices or the set request. The
                // cursor is reset first so the error box does not appear under a wait cursor.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The address and the exception text are shown together, so the user can tell
                // which device failed.
                System.Windows.Forms.MessageBox.Show("Unhandled exception writing " + deviceAddress + ". Exception reason: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false; // Failed
            }
            return true;
        }

        /// <summary>
        /// Chooses the write path from device.Kind and returns nothing, so callers cannot tell
        /// whether a write happened; any outcome is reported to the user through a message box.
        /// </summary>
        private void RouteDeviceAction(string deviceAddress, DeviceRecord device)
        {
            try
            {
                // Each typed case casts the DeviceRecord to the class that matches its kind. If
                // the object's runtime type does not match its Kind, the cast throws
                // InvalidCastException, which the catch below reports.
                switch (device.Kind)
                {
                    // Pocket transmitters are cast and passed to SendDeviceConfig.
                    case DeviceType.PocketTransmitter:
                        SendDeviceConfig(deviceAddress, (PocketTransmitterDevice)device);
                        break;

                    // Pocket receivers go to SaveDeviceSettings rather than SendDeviceConfig.
                    case DeviceType.PocketReceiver:
                        SaveDeviceSettings(deviceAddress, (PocketReceiverDevice)device);
                        break;

                    // Handhelds share the SendDeviceConfig name with pocket transmitters but pass
                    // a HandheldDevice, so which overload runs depends on the cast type.
                    case DeviceType.Handheld:
                        SendDeviceConfig(deviceAddress, (HandheldDevice)device);
                        break;

                    // Boundary devices get a plain informational box with no title or icon, and
                    // nothing is written.
                    case DeviceType.Boundary:
                        MessageBox.Show("Write not supported for this device type");
                        break;

                    // Microphone units get the same plain box as boundary devices.
                    case DeviceType.MicrophoneUnit:
                        MessageBox.Show("Write not supported for this device type");
                        break;

                    // Any other kind, including DeviceType.Charger, has no case in this switch and
                    // lands here. SendConfiguration is not called from this method.
                    default:
                        System.Windows.Forms.MessageBox.Show("WriteDevice: Device " + deviceAddress + " of type " + device.Id + " of type " + device.Kind, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    
                }

            }
            catch (Exception ex)
            {
                // The cursor is reset here in case the called helper changed it before throwing.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The title text comes from a ResourceStrings lookup, with the exception message
                // appended directly after it.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(131412) + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
