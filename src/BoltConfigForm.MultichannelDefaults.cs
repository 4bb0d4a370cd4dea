/*
 * Builds one SNMP set request that writes a fixed list of values to the device at a given IP
 * address, with the list chosen by the device's kind, and provides a timed wait that keeps the
 * window responsive. SendDeviceConfig points the form's shared snmpManager at the host and runs
 * DiscoverDevices. It then clears and refills the manager's Objects collection before sending, so
 * the order of those steps decides what goes into the request. Every OID and value comes from a
 * numbered ResourceStrings lookup, and some OIDs get an index suffix appended. Failure is reported
 * as a false return, either from CheckSnmpManagerError or from an exception that also shows an
 * error dialog. WaitWithMessagePump sleeps in 50 ms slices on the calling thread and pumps window
 * messages between slices.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using BoltConfig.Devices;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
        /// <summary>
        /// Returns true only when the set request was sent and CheckSnmpManagerError reported no
        /// error. It returns false on a reported error or on any exception. It runs on the calling
        /// thread, so when called from the UI thread the window is busy for the whole exchange. The
        /// device argument is used only for its Kind. The ip argument becomes the target host of
        /// the shared snmpManager and stays set there afterwards.
        /// </summary>
        private bool SendDeviceConfig(string ip, ExtendedDevice device)
        {
            // Everything from the cursor change through the send sits inside this one try. An
            // exception at any step, including a lookup, DiscoverDevices or the send itself, skips
            // the remaining steps and goes to the single catch below.
            try
            {
                // The wait cursor shows the user that the window is busy while discovery and the
                // set request run on this thread.
                System.Windows.Forms.Cursor currentCursor = System.Windows.Forms.Cursors.WaitCursor;

                // Assigning Cursor.Current changes the shown cursor directly; the catch below puts
                // Default back before it shows its dialog.
                System.Windows.Forms.Cursor.Current = currentCursor;

                // RemoteHost is assigned before DiscoverDevices runs, so that call already sees ip
                // as the manager's target. The value remains on snmpManager after this method
                // returns.
                snmpManager.RemoteHost = ip;
                // DiscoverDevices runs while the manager still holds its previous Community,
                // because the write community is assigned further down. Objects is cleared after
                // this call returns, so anything it leaves in that collection is not part of the
                // set request.
                DiscoverDevices();
                // Clearing here means the request carries only the objects added below for this
                // device's Kind, and nothing left over from discovery or an earlier call. If Kind
                // matches neither branch, the collection stays empty when SendSetRequest runs.
                snmpManager.Objects.Clear();
                // The write community is assigned after discovery and before the send, so it
                // applies to the set request. It also stays on snmpManager after this method
                // returns.
                snmpManager.Community = Globals.SNMPCommunity_Write;

                // The Multichannel branch queues 51 objects and the Charger branch queues 65. Each
                // OID and each Value is read from ResourceStrings by number. To change what is
                // written, change those resource entries or the numbers passed here.
                if (device.Kind == DeviceType.Multichannel)
                {
                    // Each SNMPObject pairs an OID with a Value string and an ObjectType, which
                    // tells the library how to encode that value in the request. Every otInteger
                    // entry in this method takes its Value from lookup 82199.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82299), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // The octet-string entries in this branch all take their Value from lookup
                    // 82225, so each pair writes the same text to both of its OIDs.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82197), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82231), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82131), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82159), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82059), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82087), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });

                    // These integer groups use the looked-up OID as it stands, with nothing
                    // appended, unlike the indexed groups further down.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(81987), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82009), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82039), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(81933), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(81960), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83915), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83942), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83841), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83868), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83903), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83802), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // i is a UInt16 holding 1. i.ToString() yields "1", which is appended directly
                    // to the looked-up OID prefix, with no separator added in this code. If the
                    // OID needs a dot before the index, that dot has to come from the resource
                    // string.
                    UInt16 i = 1;
                    // Worked example: if lookup 83829 returned a prefix P, the OID sent would be P
                    // followed by the character 1. Only index 1 is written by this method.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83829) + i.ToString(), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83735) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83761) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83667) + i.ToString(), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83693) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // Like the earlier unindexed runs, this run of integer entries uses the
                    // looked-up OID with no suffix, even though i is in scope.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83599), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83626), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83525), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83552), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83459), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83486), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83513), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83412), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83447), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83346), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83372), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // Each indexed group starts by assigning 1 to i, so every suffixed OID in this
                    // branch ends in "1".
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83278) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83309) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83212) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    // This group mixes suffixed and plain OIDs: its last two entries use the
                    // looked-up OID unchanged.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83251), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83149), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // Same pattern: four suffixed integer OIDs followed by one plain OID, all set
                    // from lookup 82199.
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83183) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83086) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83117) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83020) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83059), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // The last Multichannel group suffixes its first four OIDs with "1" and leaves
                    // its last three exactly as looked up.
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82957) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(82988) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84947) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84978) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84881), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84915), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84813), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                }
                else if (device.Kind == DeviceType.Charger)
                {
                    // For chargers the request starts with one plain integer entry and six plain
                    // octet-string entries. After those, every OID in this branch carries the "1"
                    // suffix.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84847), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // These six octet-string entries take their Value from lookup 82225 and use
                    // their OIDs unchanged.
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84747), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84775), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84675), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84703), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84731), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84631), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });

                    // A separate i is declared here because the Multichannel i exists only inside
                    // that branch's block; both start at 1.
                    UInt16 i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84659) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84558) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });

                    // All fourteen integer entries in this group target index 1 and take their
                    // Value from lookup 82199.
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84584) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84490) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84516) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84422) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84448) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84354) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84380) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84414) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84312) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84345) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84250) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84283) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84180) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84213) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // In this group, two octet-string entries take their Value from lookup 82225
                    // and the other four are integers set from 82199. All six are suffixed with
                    // "1".
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84118) + i.ToString(), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84144) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84050) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84076) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(83982) + i.ToString(), Value = ResourceStrings.LookupString(82225), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(84008) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // From here to the end of the branch, every entry is an integer with Value
                    // from lookup 82199 and OID suffix "1". Where a blank-line break has no
                    // assignment to i, the suffix is still "1", because nothing in this method
                    // changes i between assignments.
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85962) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85988) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85894) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85920) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85826) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85852) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85886) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85784) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85818) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85716) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85749) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85654) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85687) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85584) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85617) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85522) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85555) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85452) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85485) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85390) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85423) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85320) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85353) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85258) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85291) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    // Reassigning 1 here and in the two groups below keeps the suffix at "1".
                    // Incrementing i or looping over it would change which indexed OIDs receive
                    // these values.
                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85188) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85222) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85120) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85154) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85180) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85086) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85112) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });

                    i = 1;
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85018) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(85044) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(95190) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                    snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(95216) + i.ToString(), Value = ResourceStrings.LookupString(82199), ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger });
                }

                // Sends all objects now queued in snmpManager.Objects to RemoteHost, using the
                // Community set above. Any exception thrown by the send goes to the catch.
                snmpManager.SendSetRequest();

                // A true result from CheckSnmpManagerError means an error was detected, so the
                // result is inverted into this method's success flag.
                if (CheckSnmpManagerError())
                {
                    // A reported error yields false. The dialog in the catch below is shown only
                    // for exceptions.
                    return false;
                }
                else
                {
                    // True here means the send completed without an exception and
                    // CheckSnmpManagerError found nothing to report.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The cursor goes back to Default before the modal message box, so the user does
                // not see a busy cursor while the dialog waits for input.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The message text is lookup 95122 followed directly by the exception's Message,
                // and the caption is lookup 95150. MessageBox.Show is modal, so the method does
                // not return until the user clicks OK.
                System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(95122) + ex.Message, ResourceStrings.LookupString(95150), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                // Callers get the same false for an exception as for an error reported by
                // CheckSnmpManagerError, so the return value alone does not tell the two cases
                // apart.
                return false;
            }
        }

        /// <summary>
        /// Waits roughly duration seconds on the calling thread while still processing window
        /// messages. Because messages are pumped, other event handlers of this form can run during
        /// the wait, and code after a call may see state those handlers changed.
        /// </summary>
        private void WaitWithMessagePump(byte duration)
        {
            // The bound is inclusive, giving 20 * duration + 1 slices of 50 ms. For example,
            // duration 3 runs 61 slices, about 3.05 s; duration 0 still runs one slice of 50 ms;
            // and the byte maximum 255 gives 5101 slices, about 255 s. 20 * duration is computed
            // as int, so it cannot overflow for any byte value.
            for (uint i = 0; i <= 20 * duration; i++)
            {
                // Each slice is 50 ms, so 20 slices make one second. Changing this value without
                // changing the factor 20 in the loop bound changes the total wait.
                int delay = 50;
                // Thread.Sleep blocks the calling thread for at least the slice, and can take
                // longer depending on the system timer. Time spent in DoEvents adds to every
                // slice, so the computed total is a lower bound, not an exact time.
                Thread.Sleep(delay);
                // Application.DoEvents processes the window messages queued during the sleep,
                // which keeps painting and input alive. User actions such as clicks are handled
                // here, inside the wait.
                Application.DoEvents();
            }
        }
    }
}
