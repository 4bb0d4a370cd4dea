/*
 * Pushes one handheld device's settings to a remote unit over SNMP, reads and writes charger and
 * antenna names, and maps a few form controls to and from ushort values. Each network write
 * follows the same sequence on the form-wide snmpManager: set RemoteHost, run DiscoverDevices,
 * clear Objects, queue SNMPObject entries whose OIDs come from ResourceStrings lookups, switch to
 * the write community, send one set request and check CheckSnmpManagerError. Because RemoteHost,
 * Community and Objects live on that one shared field and are overwritten by every call, these
 * methods must not run at the same time. Failures are reported through MessageBox and a false
 * return rather than thrown to callers.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Builds and sends a single SNMP set request carrying a handheld device's configuration
        /// and returns true only when the request was sent and CheckSnmpManagerError reported no
        /// error. The set of objects sent depends on two inputs: the form's isBasicDevice field,
        /// which drops the extended fields, and a profile number parsed from Description, which
        /// adds fields at thresholds 76 and 79.
        /// </summary>
        bool SendDeviceConfig(string remoteIP, HandheldDevice boltDevice)
        {
            try
            {
                // Only Handheld devices are handled; any other kind shows the target, Id and kind
                // and returns false before snmpManager is touched.
                DeviceType type = boltDevice.Kind;
                if (type != DeviceType.Handheld)
                {
                    DialogResult result = MessageBox.Show("ERROR: Unhandled DeviceType: " + remoteIP + ": " + boltDevice.Id + ": " + boltDevice.Kind.ToString(), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // The wait cursor covers discovery and the send; the discovery-failure, success
                // and exception paths set it back to Default.
                Cursor.Current = Cursors.WaitCursor;
                // RemoteHost is assigned before DiscoverDevices runs; if discovery returns false
                // the method stops here and nothing is queued or sent.
                snmpManager.RemoteHost = remoteIP;
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                int i;
                ushort DeviceProfile;
                // Clearing drops objects left over from any earlier request on the shared manager,
                // so only what this method queues goes out; the write community is needed because
                // this is a set request.
                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Write;
                if (boltDevice.Kind == DeviceType.Handheld)
                {
                    // Level is appended to every OID as its instance suffix, so each value is
                    // written for the instance Level names. Example: Level 3 turns a looked-up
                    // base OID into that base followed by "3".
                    ushort IPPropertyValue = boltDevice.Level;
                    DeviceProfile = 0;
                    // TryParse leaves DeviceProfile at 0 when Description is null, empty,
                    // non-numeric, negative or above 65535, which keeps every profile-gated block
                    // below switched off.
                    ushort.TryParse(boltDevice.Description, out DeviceProfile);
                    // Rank and Name are queued for every handheld regardless of isBasicDevice or
                    // profile. All values are passed as strings, and ObjectType tells the library
                    // whether to encode each as an SNMP integer or an octet string.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145305) + IPPropertyValue.ToString(), Value = boltDevice.Rank.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145332) + IPPropertyValue.ToString(), Value = boltDevice.Name, ObjectType = SNMPObjectTypes.otOctetString });
                    // When isBasicDevice is true this group of eight objects is left out of the
                    // request entirely.
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145238) + IPPropertyValue.ToString(), Value = boltDevice.Phase.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145264) + IPPropertyValue.ToString(), Value = boltDevice.Index.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145170) + IPPropertyValue.ToString(), Value = boltDevice.Shift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145196) + IPPropertyValue.ToString(), Value = boltDevice.Gain.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145102) + IPPropertyValue.ToString(), Value = boltDevice.Tag, ObjectType = SNMPObjectTypes.otOctetString });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145128) + IPPropertyValue.ToString(), Value = boltDevice.Version.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145034) + IPPropertyValue.ToString(), Value = boltDevice.Bias.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145067) + IPPropertyValue.ToString(), Value = boltDevice.Ratio.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Profile gating uses two thresholds: this block needs 79 or more, the one
                    // further down needs more than 75. Example: Description "77" enables only the
                    // later block, "79" or "80" enables both, "75" enables neither.
                    if (DeviceProfile >= 79)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145264) + IPPropertyValue.ToString(), Value = boltDevice.Index.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144964) + IPPropertyValue.ToString(), Value = boltDevice.Delay.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // These four values are sent for every handheld, basic or not, whatever the
                    // profile.
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144998) + IPPropertyValue.ToString(), Value = boltDevice.Factor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144903) + IPPropertyValue.ToString(), Value = boltDevice.Sample.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144928) + IPPropertyValue.ToString(), Value = boltDevice.Stride.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144833) + IPPropertyValue.ToString(), Value = boltDevice.Extent.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Profiles 76 and up get these ten extra integer objects; the same thresholds
                    // are tested again further down for Turn, Shear and Stress.
                    if (DeviceProfile > 75)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145034) + IPPropertyValue.ToString(), Value = boltDevice.Bias.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145067) + IPPropertyValue.ToString(), Value = boltDevice.Ratio.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144866) + IPPropertyValue.ToString(), Value = boltDevice.Bound.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144771) + IPPropertyValue.ToString(), Value = boltDevice.Margin.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144796) + IPPropertyValue.ToString(), Value = boltDevice.Tolerance.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144829) + IPPropertyValue.ToString(), Value = boltDevice.Window.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144734) + IPPropertyValue.ToString(), Value = boltDevice.Floor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144767) + IPPropertyValue.ToString(), Value = boltDevice.Anchor.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144664) + IPPropertyValue.ToString(), Value = boltDevice.Pivot.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144697) + IPPropertyValue.ToString(), Value = boltDevice.Ceiling.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Only the first element of each per-entry array is sent; j stays 0 and the
                    // OID ends in Level, a separator from ResourceStrings, and j + 1. Example:
                    // Level 3 gives base + "3" + separator + "1".
                    int j;
                    j = 0;
                    // The label is skipped when it equals the empty string; the other indexed
                    // values that follow are queued whether or not they hold anything.
                    if (boltDevice.Labels[j] != "")
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144602) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Labels[j], ObjectType = SNMPObjectTypes.otOctetString });
                    }
                    // Slots are written only for non-basic devices, while Ordinals just below go
                    // to every handheld.
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144634) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Slots[j].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144532) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Ordinals[j].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        // Captions is sent as an octet string through ToString, unlike the
                        // neighbouring integer entries.
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144566) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Buckets[j].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144464) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Captions[j].ToString(), ObjectType = SNMPObjectTypes.otOctetString });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144498) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (j + 1).ToString(), Value = boltDevice.Quotas[j].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        // From here on the fields alternate between always-sent values and ones
                        // gated on isBasicDevice; each gate decides only the single object inside
                        // it.
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144396) + IPPropertyValue.ToString(), Value = boltDevice.Total.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(144430) + IPPropertyValue.ToString(), Value = boltDevice.Used.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146376) + IPPropertyValue.ToString(), Value = boltDevice.Spare.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146410) + IPPropertyValue.ToString(), Value = boltDevice.Reach.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146308) + IPPropertyValue.ToString(), Value = boltDevice.Skew.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146342) + IPPropertyValue.ToString(), Value = boltDevice.Depth.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146240) + IPPropertyValue.ToString(), Value = boltDevice.Height.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146274) + IPPropertyValue.ToString(), Value = boltDevice.Lead.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146300) + IPPropertyValue.ToString(), Value = boltDevice.Trail.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146206) + IPPropertyValue.ToString(), Value = boltDevice.Gap.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146239) + IPPropertyValue.ToString(), Value = boltDevice.Run.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146136) + IPPropertyValue.ToString(), Value = boltDevice.Pace.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146169) + IPPropertyValue.ToString(), Value = boltDevice.Hold.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146074) + IPPropertyValue.ToString(), Value = boltDevice.Rest.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146107) + IPPropertyValue.ToString(), Value = boltDevice.Lift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146004) + IPPropertyValue.ToString(), Value = boltDevice.Drop.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // Turn is the one profile-gated value in this run of fields and needs a
                    // profile of 79 or more.
                    if (DeviceProfile >= 79)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(146037) + IPPropertyValue.ToString(), Value = boltDevice.Turn.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145942) + IPPropertyValue.ToString(), Value = boltDevice.Pitch.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145975) + IPPropertyValue.ToString(), Value = boltDevice.Yaw.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145872) + IPPropertyValue.ToString(), Value = boltDevice.Roll.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145905) + IPPropertyValue.ToString(), Value = boltDevice.Kick.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145810) + IPPropertyValue.ToString(), Value = boltDevice.Surge.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145843) + IPPropertyValue.ToString(), Value = boltDevice.Sway.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    if (!isBasicDevice)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145740) + IPPropertyValue.ToString(), Value = boltDevice.Heave.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145773) + IPPropertyValue.ToString(), Value = boltDevice.Drift.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    // The Banks, Vaults and Cells entries take element 0 and the instance suffix
                    // "1", the same first-entry pattern used for Labels above.
                    if (!isBasicDevice)
                    {
                        i = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145678) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Banks[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145704) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Vaults[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145610) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Cells[0].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Pins, Rows, Columns and Lanes use i, reset to 0, so they also write only the
                    // first entry with suffix "1".
                    if (!isBasicDevice)
                    {
                        i = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145636) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Pins[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145542) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Rows[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145568) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Columns[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145474) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Lanes[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Tiers, Ledgers, Tables and Stacks follow the same first-entry pattern and
                    // are sent only for non-basic devices.
                    if (!isBasicDevice)
                    {
                        i = 0;
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145500) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Tiers[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145534) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Ledgers[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145432) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Tables[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(145466) + IPPropertyValue.ToString() + ResourceStrings.LookupString(144628) + (i + 1).ToString(), Value = boltDevice.Stacks[i].ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                    // Shear and Stress depend only on the profile, not on isBasicDevice, so a
                    // basic device with profile 79 or more still sends them.
                    if (DeviceProfile >= 79)
                    {
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(147412) + IPPropertyValue.ToString(), Value = boltDevice.Shear.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                        snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(147445) + IPPropertyValue.ToString(), Value = boltDevice.Stress.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                    }
                }
                // Every queued object goes out in this one set request; CheckSnmpManagerError is
                // what decides success, and when it reports an error the method returns false
                // without the confirmation message.
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError())
                {
                    return false;
                }
                else
                {
                    // The confirmation dialog is shown only after an error-free send, before the
                    // cursor is restored.
                    MessageBox.Show("Bolt Configuration Updated", "Bolt GUI", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from discovery, from indexing an array with no first element, or
                // from the send lands here; it is shown with the target address and the method
                // returns false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("SNMP Set Bolt data failed: target device " + remoteIP + ".\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Writes a charger's name as a single octet-string object to one fixed OID and returns
        /// true when CheckSnmpManagerError reports no error. Before contacting the charger it
        /// checks the local host address from NetworkHelper and gives up with a message if that
        /// address is not valid. It shows no success message, so telling the user is left to the
        /// caller.
        /// </summary>
        public bool SetChargerDeviceName(string chargerIP, string chargerName)
        {
            try
            {
                string hostAddress = NetworkHelper.GetLocalAddress();
                if (!NetworkHelper.IsValidAddress(hostAddress, true))
                {
                    DialogResult resultIP = MessageBox.Show("Enter the Charger IP Address to Set the Name for" + hostAddress, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = chargerIP;
                // As in SendDeviceConfig, RemoteHost is set before discovery and a failed
                // discovery ends the call with false and nothing sent.
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                snmpManager.Objects.Clear();
                // The object is created from its OID and then filled through index 0, which is
                // safe because Clear has just emptied the list, so the new object is the only
                // entry.
                snmpManager.Objects.Add(new SNMPObject(ResourceStrings.LookupString(147241)));
                snmpManager.Objects[0].Value = chargerName;
                snmpManager.Objects[0].ObjectType = SNMPObjectTypes.otOctetString;
                // The inner try covers the send and reports its failures as a set failure; the
                // outer catch reports failures from the address check and discovery under a
                // different message, so the wording shows which stage failed.
                try
                {
                    // The write community is set just before sending because a set request needs
                    // write access; it stays on the shared manager after the call returns.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("SNMP Set Device Name failed: " + chargerIP + "\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("SNMP Set Device Name SNMPCheckPing failed: " + chargerIP + "\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Reads a charger's name through SNMPGetRequest at one fixed OID. On a false result or an
        /// exception deviceName is forced to the empty string, so the out value is always assigned
        /// and callers can rely on the return value to tell a read from a failure.
        /// </summary>
        public bool GetChargerDeviceName(string chargerIP, out string deviceName)
        {
            try
            {
                if (!SNMPGetRequest(chargerIP, ResourceStrings.LookupString(147080), out deviceName))
                {
                    deviceName = "";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                // The error text and caption come from ResourceStrings lookups, with the charger
                // address and exception message placed between them.
                MessageBox.Show(ResourceStrings.LookupString(147110) + chargerIP + ResourceStrings.LookupString(147012) + ex.Message, ResourceStrings.LookupString(147017), MessageBoxButtons.OK, MessageBoxIcon.Error);
                deviceName = "";
                return false;
            }
        }
        /// <summary>
        /// Writes an antenna's name the same way SetChargerDeviceName writes a charger's, using a
        /// different OID lookup, the same local address check and the same two-level error
        /// reporting.
        /// </summary>
        public bool SetAntennaDeviceName(string antennaIP, string antennaName)
        {
            try
            {
                string hostAddress = NetworkHelper.GetLocalAddress();
                if (!NetworkHelper.IsValidAddress(hostAddress, true))
                {
                    DialogResult resultIP = MessageBox.Show("Enter the Antenna IP Address to Set the Name for" + hostAddress, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = antennaIP;
                if (!DiscoverDevices())
                {
                    return false;
                }
                snmpManager.Objects.Clear();
                // As in the charger version, the single object is placed at index 0 of the
                // just-cleared list and sent as an octet string.
                snmpManager.Objects.Add(new SNMPObject(ResourceStrings.LookupString(146962)));
                snmpManager.Objects[0].Value = antennaName;
                snmpManager.Objects[0].ObjectType = SNMPObjectTypes.otOctetString;
                try
                {
                    // The write community is set right before the send, inside the inner try, so a
                    // failure there is reported as a set failure with the antenna address.
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    if (CheckSnmpManagerError())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("SNMP Set Device Name failed: " + antennaIP + "\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("SNMP Set Device Name SNMPCheckPing failed: " + antennaIP + "\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Reads an antenna's name through SNMPGetRequest at a fixed OID and, like the charger
        /// version, sets deviceName to the empty string whenever the read fails or throws.
        /// </summary>
        public bool GetAntennaDeviceName(string antennaIP, out string deviceName)
        {
            try
            {
                if (!SNMPGetRequest(antennaIP, ResourceStrings.LookupString(146929), out deviceName))
                {
                    deviceName = "";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(146831) + antennaIP + ResourceStrings.LookupString(146861) + ex.Message, ResourceStrings.LookupString(146866), MessageBoxButtons.OK, MessageBoxIcon.Error);
                deviceName = "";
                return false;
            }
        }
        /// <summary>
        /// Writes the same channel name into two controls through PocketGUIData, so both boxes
        /// always show the same value after a set.
        /// </summary>
        private void SetChannelName2(string value)
        {
            PocketGUIData.SetGUI_ChannelName(channelNameBox, value);
            PocketGUIData.SetGUI_ChannelName(HandheldAddressBox, value);
        }
        /// <summary>
        /// Copies one group id into both id controls through the same helper, keeping them in step.
        /// </summary>
        private void SetGroupId2(ushort value)
        {
            PocketGUIData.SetGUI_GroupID(groupIdBox, value);
            PocketGUIData.SetGUI_GroupID(HandheldIdBox, value);
        }
        /// <summary>
        /// Turns the primary check box into 1 when checked and 0 when not, the numeric form the
        /// other set methods use.
        /// </summary>
        private ushort GetPrimaryFlag()
        {
            ushort j;
            if (primaryFlagBox.Checked)
            {
                j = 1;
            }
            else
            {
                j = 0;
            }
            return j;
        }
        /// <summary>
        /// Only exactly 1 checks the box; 0 and any other value, for example 2, clear it. A set
        /// followed by a get therefore returns 2 as 0.
        /// </summary>
        private void SetPrimaryFlag(ushort value)
        {
            if (value == 1)
            {
                primaryFlagBox.Checked = true;
            }
            else
            {
                primaryFlagBox.Checked = false;
            }
        }
        /// <summary>
        /// Same 1/0 mapping as GetPrimaryFlag, applied to the secondary check box.
        /// </summary>
        private ushort GetSecondaryFlag()
        {
            ushort j;
            if (secondaryFlagBox.Checked)
            {
                j = 1;
            }
            else
            {
                j = 0;
            }
            return j;
        }
        /// <summary>
        /// As with the primary flag, only 1 checks the box and every other value clears it.
        /// </summary>
        private void SetSecondaryFlag(ushort value)
        {
            if (value == 1)
            {
                secondaryFlagBox.Checked = true;
            }
            else
            {
                secondaryFlagBox.Checked = false;
            }
        }
        /// <summary>
        /// Returns the combo box's selected index as the channel. With nothing selected,
        /// SelectedIndex is -1, so the user is prompted and 0 comes back, the same value as
        /// choosing the first item; callers can't tell the two apart from the result.
        /// </summary>
        private ushort GetSelectedChannel()
        {
            ushort result = 0;
            try
            {
                if (channelComboBox.SelectedIndex != -1)
                {
                    result = (ushort)channelComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show("Select A Radio Profile");
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in a dialog and the method still returns its default of
                // 0.
                MessageBox.Show("SetGUI_RadioProfile: error 1 - " + ex.Message, "Bolt GUI", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result;
        }
        /// <summary>
        /// Selects the channel whose index equals value, and shows a message instead when value is
        /// out of range.
        /// </summary>
        private void SetSelectedChannel(ushort value)
        {
            try
            {
                ushort RadioProfile = value;
                int minRadioProfile = 0;
                // Because value is a ushort the lower-bound test always passes, so the item count
                // is the only real limit. Example: with five items, 4 selects the last entry and 5
                // shows the unrecognized message.
                if (RadioProfile >= minRadioProfile && value < channelComboBox.Items.Count)
                {
                    // Assigning SelectedIndex raises the combo box's SelectedIndexChanged event,
                    // so any handler attached to it runs here, and an exception it throws is
                    // caught by the catch below.
                    channelComboBox.SelectedIndex = (int)value;
                }
                else
                {
                    MessageBox.Show("Unrecognized Radio Profile: " + value.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetGUI_RadioProfile: error 2 - " + ex.Message, "Bolt GUI", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
