/*
 * Three form helpers push configuration to a multichannel device over SNMP and report problems to
 * the user with message boxes. Each one checks its arguments, requires the IP to be known to
 * deviceRegistry, points the shared snmpManager at that host, and runs DiscoverDevices. It then
 * clears the manager's object list, switches to the write community, queues the values and sends
 * them in a single set request. Because snmpManager's host, community and object list are shared
 * form state, each call overwrites what the previous call left there. Each helper returns true
 * only when the whole sequence finishes without an error being detected or an exception being
 * thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BoltConfig;
using System.Net.Sockets;
using IPWorksSNMP = nsoftware.IPWorksSNMP;

namespace BoltConfig
{
    public partial class BoltConfigForm : System.Windows.Forms.Form
    {

        #region Utilities

        /// <summary>
        /// Writes the MAC data string, three VLAN values, the log-server and port pairs, and the
        /// signal VLAN and threshold pairs, then queues the OID_gCmSetReboot object with value 1,
        /// all in one set request. iServer, iPort and a_gVlanSignal must each hold exactly 4
        /// entries. a_iSignalThreshold is indexed the same way as a_gVlanSignal.
        /// </summary>
        bool SendFullConfig(string sCardIP, string sCmData, ushort gVlan0, ushort gVlan1, ushort gVlan2, ushort[] iServer, short[] iPort, ushort[] a_gVlanSignal, short[] a_iSignalThreshold)
        {
            try
            {
                // An empty IP string stops the call before any SNMP traffic is sent.
                if (sCardIP == "")
                {
                    DialogResult dr = MessageBox.Show("Invalid Mac Address " + sCardIP, "Set Node Config", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // The pair loop below indexes these arrays from 0 to 3, so any other length is
                // rejected here rather than risking an out-of-range index.
                if (iServer.Length != 4 || a_gVlanSignal.Length != 4 || iPort.Length != 4)
                {
                    MessageBox.Show("Invalid Size of Parameter iServer or iPort.");
                    return false;
                }

                MultichannelDevice device;

                // The device record is looked up only to confirm the IP is registered; an unknown
                // IP returns false before the SNMP host is changed.
                if (deviceRegistry.TryGetMultichannel(sCardIP, out device) == false)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Can't get mac address of " + sCardIP, "Set Node Config", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = sCardIP;
                // Discovery runs against the new RemoteHost before the object list is cleared. A
                // false result ends the call with the cursor restored.
                if (DiscoverDevices() == false)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                // Clearing after discovery means the set request carries only the objects queued
                // below.
                snmpManager.Objects.Clear();

                snmpManager.Community = Globals.SNMPCommunity_Write;


                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmMacAdd, Value = sCmData, ObjectType = IPWorksSNMP.SNMPObjectTypes.otOctetString });

                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmData0, Value = gVlan0.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmData1, Value = gVlan1.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmData2, Value = gVlan2.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                

                // index counts positions in InputChannelIds, and the OID suffix is the channel id
                // at that position, not the index. Positions 0 to 3 send nothing. Positions 4 to 7
                // send iServer and iPort entries 0 to 3, and positions 8 to 11 send a_gVlanSignal
                // and a_iSignalThreshold entries 0 to 3. For example, position 9 sends
                // a_gVlanSignal[1] and a_iSignalThreshold[1]. Positions past 11 are ignored.
                int index = 0;
                foreach (ushort item in MultichannelDevice.InputChannelIds)
                {
                    if (index >= 4)
                    {
                        if (index >= 4 && index <= 7)
                        {
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gLogMsgServer + item.ToString(), Value = iServer[index - 4].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gLogMsgPort + item.ToString(), Value = iPort[index - 4].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                        }
                        else if (index >= 8 && index <= 11)
                        {
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gLogMsgServer + item.ToString(), Value = a_gVlanSignal[index - 8].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gLogMsgPort + item.ToString(), Value = a_iSignalThreshold[index - 8].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                        }

                    }
                    index++;
                }

                // This object is queued after all the configuration values, so it is the last
                // object in the request.
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmSetReboot, Value = "1", ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                // Every queued object goes out in this one request.
                snmpManager.SendSetRequest();

                // A true result from CheckSnmpManagerError makes the call return false.
                if (CheckSnmpManagerError())
                {
                    return false;
                }

                Cursor.Current = Cursors.Default;

            }
            catch (Exception ex)
            {
                // Any exception, including one from a short a_iSignalThreshold array or a failed
                // send, restores the cursor and is shown with its message, and the call returns
                // false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error Message: " + ex.Message, "Set Config Fail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Writes a MAC string, the RF-out and channel-out values and two PLL channel values, then
        /// the OID_gCmSetReboot object with value 1, in one set request to sDtvIP. None of the
        /// numeric arguments are range-checked here. Each ushort is sent as its decimal text with
        /// the integer type.
        /// </summary>
        bool SendBasicConfig(string sDtvIP, string sDtvMac, ushort dtvRfOut, ushort dtvChOut, ushort dtvFdCh1, ushort dtvFdCh2)
        {
            try
            {
                if (sDtvIP == "")
                {
                    DialogResult dr = MessageBox.Show("Invalid Mac Address " + sDtvIP, "Set Vho DTV Config", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                MultichannelDevice device;
                // The IP must be registered in deviceRegistry before the host is switched.
                if (deviceRegistry.TryGetMultichannel(sDtvIP, out device) == false)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Can't get mac address of " + sDtvIP, "Set Vho DTV Config", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = sDtvIP;
                if (DiscoverDevices() == false)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                // Cleared only after DiscoverDevices has run, so this request holds just the six
                // objects queued below.
                snmpManager.Objects.Clear();

                snmpManager.Community = Globals.SNMPCommunity_Write;

                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gVhoDtvMacAdd, Value = sDtvMac, ObjectType = IPWorksSNMP.SNMPObjectTypes.otOctetString });

                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gVhoDtvRfOut, Value = dtvRfOut.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gVhoDtvChOut, Value = dtvChOut.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gVhoDtvFdPLLCh1, Value = dtvFdCh1.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gVhoDtvFdPLLCh2, Value = dtvFdCh2.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = Globals.OID_gCmSetReboot, Value = "1", ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.SendSetRequest();

                if (CheckSnmpManagerError())
                {
                    return false;
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception e)
            {
                // Exceptions are shown under this method's own caption, and the call returns
                // false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error Message: " + e.Message, "Set Vho DTV Config Fail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does the same work as SendFullConfig with OIDs taken from ResourceStrings. It also
        /// writes up to four channel names into the device's channel matrix. a_sChName must hold
        /// exactly four names, and the array is changed in place, so the caller sees the padded or
        /// blanked names afterwards.
        /// </summary>
        bool SendNamedConfig(string sCardIP, string sCmData, ushort gVlan0, ushort gVlan1, ushort gVlan2, string[] a_sChName, ushort[] iServer, short[] iPort, ushort[] a_gVlanSignal, short[] a_iSignalThreshold)
        {
            try
            {
                if (sCardIP == "")
                {
                    DialogResult dr = MessageBox.Show("Invalid Mac Address " + sCardIP, "Set Channel Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (iServer.Length != 4 || a_gVlanSignal.Length != 4 || iPort.Length != 4)
                {
                    // Length check on the pair arrays, which the pair loop below indexes with 0 to
                    // 3.
                    MessageBox.Show(ResourceStrings.LookupString(138158));
                    return false;
                }

                if (a_sChName.Length != 4)
                {
                    MessageBox.Show(ResourceStrings.LookupString(138074));
                    return false;
                }

                // Names longer than 5 characters are rejected. A shorter non-blank name is padded
                // with spaces to 5, so "ABC" becomes "ABC  ", while a blank name such as "   "
                // becomes "". A null entry throws here and is reported by the catch block.
                for (int iName = 0; iName < a_sChName.Length; iName++)
                {
                    if (a_sChName[iName].Length > 5)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(137988) + a_sChName[iName], "Set Channel Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    if (a_sChName[iName].Length < 5)
                    {
                        if (a_sChName[iName].Trim() != "")
                        {
                            a_sChName[iName] = a_sChName[iName].PadRight(5);
                        }
                        else
                        {
                            a_sChName[iName] = "";
                        }
                    }

                    // A 5-character name made only of spaces skips the branch above, so this check
                    // also turns it into "".
                    if (a_sChName[iName].Trim() == "")
                    {
                        a_sChName[iName] = "";
                    }
                }

                MultichannelDevice device;
                // Unlike the other helpers, this one reads the device record later, using its
                // Matrix and ownerName for the name writes.
                if (deviceRegistry.TryGetMultichannel(sCardIP, out device) == false)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Can't get mac address of " + sCardIP, "Set Channel Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                Cursor.Current = Cursors.WaitCursor;
                snmpManager.RemoteHost = sCardIP;
                if (DiscoverDevices() == false)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                snmpManager.Objects.Clear();

                snmpManager.Community = Globals.SNMPCommunity_Write;

                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(138045), Value = sCmData, ObjectType = IPWorksSNMP.SNMPObjectTypes.otOctetString });

                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137947), Value = gVlan0.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137975), Value = gVlan1.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137868), Value = gVlan2.ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });

                // Uses the same position mapping as in SendFullConfig: positions 4 to 7 take
                // iServer and iPort, positions 8 to 11 take a_gVlanSignal and a_iSignalThreshold,
                // and the channel id is appended to the OID.
                int index = 0;
                foreach (ushort item in MultichannelDevice.InputChannelIds)
                {
                    if (index >= 4)
                    {
                        if (index >= 4 && index <= 7)
                        {
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137903) + item.ToString(), Value = iServer[index - 4].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137801) + item.ToString(), Value = iPort[index - 4].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                        }
                        else if (index >= 8 && index <= 11)
                        {
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137903) + item.ToString(), Value = a_gVlanSignal[index - 8].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137801) + item.ToString(), Value = a_iSignalThreshold[index - 8].ToString(), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });
                        }

                    }
                    index++;
                }

                // The matrix is scanned page by page from 1 to 8, and within each page by
                // sub-channel from 1 to 4, using zero-based Matrix indexes.
                ushort iPortCount = 4;
                int iNameIndex = 0;

                for (ushort iFreqPage = 1; iFreqPage <= 8; iFreqPage++)
                {
                    for (ushort iSubCh = 1; iSubCh <= iPortCount; iSubCh++)
                    {
                        // Each cell whose Group equals the device's ownerName receives the next
                        // name, in scan order, until four names are used. If fewer than four cells
                        // match, the remaining names are not sent. The OID joins a resource
                        // string, the page number, another resource string and the sub-channel
                        // number.
                        if (device.Matrix[iFreqPage - 1, iSubCh - 1].Group == device.ownerName && iNameIndex < 4)
                        {
                            // PadRight(5) turns a blanked name "" into five spaces, so a blank
                            // name is written as spaces rather than as an empty string.
                            snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject
                            {
                                Oid = ResourceStrings.LookupString(137835) + iFreqPage.ToString() + ResourceStrings.LookupString(137733) + iSubCh.ToString(),
                                Value = a_sChName[iNameIndex].PadRight(5),
                                ObjectType = IPWorksSNMP.SNMPObjectTypes.otOctetString
                            });
                            iNameIndex++;
                        }
                    }
                }

                // Both the OID and the value of this final object come from ResourceStrings, and
                // it is queued after the names.
                snmpManager.Objects.Add(new IPWorksSNMP.SNMPObject { Oid = ResourceStrings.LookupString(137739), Value = ResourceStrings.LookupString(137760), ObjectType = IPWorksSNMP.SNMPObjectTypes.otInteger });

                snmpManager.SendSetRequest();

                // A detected SNMP error makes the call return false.
                if (CheckSnmpManagerError())
                {
                    return false;
                }

                Cursor.Current = Cursors.Default;

            }
            catch (Exception ex)
            {
                // Exceptions restore the cursor and are shown under the channel-mapping caption,
                // and the call returns false.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error Message: " + ex.Message, "Set Channel Mapping Fail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;

            }

            return true;
        }
        #endregion Utilities
    }

}
