/*
 * Reads an SNMP subtree from a device and saves copies of the results, writes those saved objects
 * back to a device, and formats the manager's current objects as text for the output box.
 * WalkDevice fills savedObjects using the read community. WriteDevice later sends whatever
 * savedObjects holds, using the write community. All three methods share the snmpManager
 * component, and every failure is reported in a message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using nsoftware.IPWorksSNMP;
using System.Linq;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
         /// Read the MIB table for the device mentioned
         /// </summary>
         /// <param name="sRemoteHost">IP of the remote device</param>
         /// <param name="sGetOID">OID of the scalar or table</param>
        private void WalkDevice(string sRemoteHost, string sGetOID)
        {
            // The outer catch resets the cursor and reports any exception from validation,
            // discovery or the walk.
            try
            {
                // The loop body runs once, because every path through it either returns or reaches
                // the break at the end.
                while (true)
                {
                    var hostnameOrIp = NetworkHelper.GetHostName();
                    // The host checked here is the one from NetworkHelper.GetHostName, not
                    // sRemoteHost, and the inner loop returns on its first pass, so it works as an
                    // if.
                    while (!NetworkHelper.ValidateHostname(hostnameOrIp, true))
                    {
                        MessageBox.Show("Enter valid host name.\r\n" + hostnameOrIp, "Invalid host", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return;
                    }

                    Cursor cursor = Cursors.WaitCursor;
                    Cursor.Current = cursor;

                    snmpManager.RemoteHost = sRemoteHost;
                    snmpManager.Timeout = 5;

                    // When discovery fails, the cursor is restored and no walk happens, so
                    // savedObjects keeps what an earlier walk stored.
                    if (!DiscoverDevices())
                    {
                        Cursor.Current = Cursors.Default;
                        return;
                    }

                    // Clearing first means the collection holds only the results of this walk.
                    snmpManager.Objects.Clear();
                    snmpManager.Community = Globals.SNMPCommunity_Read;
                    snmpManager.Walk(sGetOID);

                    // A new list replaces the previous saved set, so a later WriteDevice sends
                    // only objects from this walk.
                    savedObjects = new List<SNMPObject>();

                    for (int idx = 0; idx < snmpManager.Objects.Count; idx++)
                    {
                        // Each object is cloned before the manager's collection is cleared at 55,
                        // and these clones are what WriteDevice later sends.
                        savedObjects.Add((SNMPObject)snmpManager.Objects[idx].Clone());
                    }

                    snmpManager.Objects.Clear();
                    break;
                }

                Cursor.Current = Cursors.Default;

                // This message is shown even when the walk returned no objects.
                MessageBox.Show("Get Completed.");
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error in reading value of OID for " + sRemoteHost + "\r\n" + ex.Message, "SNMP Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Set the MIB value for the device mentioned
        /// </summary>
        private bool WriteDevice(string sRemoteHost)
        {
            try
            {
                // As in WalkDevice, the body runs once and then either returns false or breaks.
                while (true)
                {
                    var hostnameOrIp = NetworkHelper.GetHostName();

                    while (!NetworkHelper.ValidateHostname(hostnameOrIp, true))
                    {
                        var result = MessageBox.Show("Enter valid host name.\r\n" + hostnameOrIp, "Invalid host",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    Cursor.Current = Cursors.WaitCursor;
                    snmpManager.RemoteHost = sRemoteHost;

                    if (!DiscoverDevices())
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }

                    // Emptying the collection means the set request carries only the saved objects
                    // added below.
                    snmpManager.Objects.Clear();
                    break;
                }

                try
                {
                    // The write community replaces the read community that WalkDevice set.
                    snmpManager.Community = Globals.SNMPCommunity_Write;

                    for (int idx = 0; idx < savedObjects.Count; idx++)
                    {
                        snmpManager.Objects.Add(savedObjects[idx]);
                    }

                    snmpManager.SendSetRequest();

                    // A true result means an error was found, so the method returns false without
                    // the success message.
                    if (CheckSnmpManagerError())
                    {
                        return false;
                    }

                    MessageBox.Show("Set Completed.");
                    // True is returned only after the set request was sent and no error was
                    // flagged.
                    return true;
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error in setting value of OID for " + sRemoteHost + "\r\n" + ex.Message, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error in setting value of OID for " + sRemoteHost + "\r\n" + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private void ShowObjects()
        {
            try
            {
                // sMsg builds one numbered line per object, counted from 1; for example, the first
                // object gives "1) oid : description: value of type T".
                string sMsg = "";
                for (int idx = 0; idx < snmpManager.Objects.Count; idx++)
                {
                    string oid = snmpManager.Objects[idx].Oid;
                    string val = snmpManager.Objects[idx].Value;

                    string type = snmpManager.Objects[idx].TypeString;

                    // Values containing this text are shown blank.
                    if (val.Contains("javax.management.ObjectName"))
                    {
                        val = "";
                    }

                    // For the two OIDs looked up from resource strings, embedded NUL characters
                    // are removed.
                    if (oid == ResourceStrings.LookupString(180902) || oid == ResourceStrings.LookupString(180924))
                    {
                        val = val.Replace("\0", "");
                    }

                    // Values under the MIB-2 system group prefix are trimmed.
                    if (oid.StartsWith("1.3.6.1.2.1.1"))
                    {
                        val = val.Trim();
                    }

                    var deviceDesc = OidNames.Getp_DevDescription(oid);

                    // When the description contains "byte" in any case, a hex dump of the raw
                    // ValueB bytes is added after a separator taken from the resource strings.
                    if (deviceDesc.ToLower().Contains("byte"))
                    {
                        string hexConvertedValue = InputValidator.ReturnHexDump(snmpManager.Objects[idx].ValueB);
                        sMsg += (idx + 1).ToString() + ") " + oid + " : " + deviceDesc + ": " + val +
                                ResourceStrings.LookupString(180757) + hexConvertedValue + " of " + "type " + type + "\r\n";
                    }
                    else
                    {
                        sMsg += (idx + 1).ToString() + ") " + oid + " : " + deviceDesc + ": " + val + " of " +
                                "type " + type + "\r\n";
                    }
                }
                // With suppressOutput set, the text is built but never appended.
                if (suppressOutput)
                {
                    return;
                }
                outputBox.AppendText(sMsg);
            }
            catch (Exception ex)
            {
                // Any exception while formatting shows a dialog, and nothing is appended.
                MessageBox.Show("Error in setting value of OID \r\n" + ex.Message, "SNMP Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
