using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;


namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
        /*
         This method writes one SNMP object for every device listed under the charger at the given host. The host must be
         found in the device registry, must be a charger and must have at least one device. Otherwise the user is warned and
         the method is exited before making any SNMP writes. The SNMP timeout is raised to 10 seconds while the request runs
         and is reset to its previous value afterwards.
         */
        private bool WriteChargerChannels(string xhost)
        {
            ExtendedDevice zcharger;
            int zinst = snmpManager.Timeout;

            try
            {
                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to set Timed Request only works for chargers. At house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (((Device)zcharger).Entries.Count == 0)
                {
                    MessageBox.Show("There are no devices at this station. Will not set Timed Request. House number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                    
                }

                Cursor.Current = Cursors.WaitCursor;

                snmpManager.RemoteHost = xhost;
                snmpManager.Timeout = 10; // seconds - safety switch for this method only.

                if (!DiscoverDevices())
                {
                    snmpManager.Timeout = zinst; // seconds - reset to what it was
                    return false;
                }

                snmpManager.Objects.Clear();

                int xvar;

                foreach(DeviceRecord zdevice in ((Device)zcharger).Entries.Values)
                {
                    xvar = zdevice.Level;


                    snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.2.1.13." + xvar.ToString() , Value = "60", ObjectType = SNMPObjectTypes.otInteger });
                }

                try
                {
                    snmpManager.Community = Globals.SNMPCommunity_Write;
                    snmpManager.SendSetRequest();
                    snmpManager.Timeout = zinst; // seconds - reset to what it was
                    if (CheckSnmpManagerError() == true) // after the request, check for an error.
                    {
                        return false;
                    }
                    else return true;
                }
                catch (System.Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    snmpManager.Timeout = zinst; // seconds - reset to what it was
                    MessageBox.Show("Error configuring Timed Request on devices at house number: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                snmpManager.Timeout = zinst;             // seconds - reset to what it was
                MessageBox.Show("Error connecting to host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /*
        This method writes a single setting to the charger at the given host. The host must be reachable, must be found in
        the device registry and must be a charger. Otherwise the user is warned and the method is exited before making any
        SNMP writes.
        */
        private bool SetChargerFlag(string xhost)
        {
            try
            {
                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }

                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to unset Timed Request will not work for " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind == DeviceType.Charger)
                {
                    snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.13.11.48", Value = "1", ObjectType = SNMPObjectTypes.otInteger });
                }
                
                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to create timed request SNMP object in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error unsetting Timed Request in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            return true;
        }

        /*
        This method writes the mode setting to the charger at the given host. The host must be reachable, must be found in
        the device registry and must be a charger. Otherwise the user is warned and the method is exited before making any
        SNMP writes.
        */
        private bool SetChargerMode(string xhost)
        {
            try
            {
                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }


                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to check spam interval will not work for " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind == DeviceType.Charger)
                {
                    snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.13.11.162", Value = "-999", ObjectType = SNMPObjectTypes.otInteger });

                }
                
                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to create timed request SNMP object in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error checking spam interval on host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /*
        This method writes a single setting to a multichannel or stationary device at the given host. The host must be
        reachable and must be found in the device registry. If the device is of any other type, the user is warned and the
        method is exited before making any SNMP writes.
        */
        private bool ApplyDockMode(string xhost)
        {
            try
            {
                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }

                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Multichannel && zcharger.Kind != DeviceType.Stationary)
                {
                    MessageBox.Show("The method to disable spam interval will not work for " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind == DeviceType.Multichannel || zcharger.Kind == DeviceType.Stationary)
                {
                    snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.13.11.162", Value = "0", ObjectType = SNMPObjectTypes.otInteger });

                }
                
                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to create timed request SNMP object in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error disabling spam interval in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            

            return true;
        }

        /*
        This method writes a single setting to a multichannel or stationary device at the given host. The host must be
        reachable and must be found in the device registry. If the device is of any other type, the user is warned and the
        method is exited before making any SNMP writes.
        */
        private bool ApplyStationaryMode(string xhost)
        {
            try
            {
                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }

                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Multichannel && zcharger.Kind != DeviceType.Stationary)
                {
                    MessageBox.Show("The method to disable spam interval will not work for " + xhost, "No Station Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind == DeviceType.Multichannel || zcharger.Kind == DeviceType.Stationary)
                {
                    snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.13.11.162", Value = "1", ObjectType = SNMPObjectTypes.otInteger });

                }
                
                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to create timed request SNMP object in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error configuring spam interval in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
            return true;
        }

        /*
         This method writes a value to one device index at a charger. Only the values 0, 1 and 11 are accepted. The host must
         be reachable and must be a charger, and the index must be within the range mapped for the charger. A confirmation is
         shown afterwards unless the call is quiet.
         */
        private bool ApplyChargerValue(string xhost, ushort nindex, ushort nvalue, bool nquiet = true)
        {
            try
            {
                if (nvalue > 1 && nvalue != 11)
                {
                    MessageBox.Show(ResourceStrings.LookupString(186644) + nvalue.ToString() + ResourceStrings.LookupString(186671));
                    return false;
                }

                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }

                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show(ResourceStrings.LookupString(186593) + xhost, ResourceStrings.LookupString(186614), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show(ResourceStrings.LookupString(186622) + xhost, ResourceStrings.LookupString(186614), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if ((nindex <= 0 || nindex > ((Device)zcharger).MappedCode) && nindex != ((Device)zcharger).MappedCode)
                {
                    MessageBox.Show(ResourceStrings.LookupString(186516) + nindex.ToString(), ResourceStrings.LookupString(186614), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(186542) + nindex.ToString(), Value = nvalue.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new SNMPObject { Oid = ResourceStrings.LookupString(186440) + nindex.ToString(), Value = ResourceStrings.LookupString(186473), ObjectType = SNMPObjectTypes.otInteger });
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(188364) + xhost + ResourceStrings.LookupString(188357) + ex.Message, ResourceStrings.LookupString(188362), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                if (nquiet == true)
                {
                    MessageBox.Show(ResourceStrings.LookupString(186479), ResourceStrings.LookupString(186384), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(186409) + xhost + ResourceStrings.LookupString(188357) + ex.Message, ResourceStrings.LookupString(188362), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /*
         This method writes a value to one transmitter device at a charger. Only the values 0, 1 and 255 are accepted. The host
         must be reachable and must be a charger, the index must be within the range mapped for the charger, and the device
         must be a pocket transmitter or a handheld. A confirmation is shown afterwards unless the call is quiet.
         */
        private bool ApplyTransmitterValue(string xhost, ushort xadmode, ushort nchannel, bool nquiet = true)
        {
            try
            {
                if (nchannel > 1 && nchannel != 255)
                {
                    MessageBox.Show("Adaptive Mode Entered = " + nchannel.ToString() + "\n" + "Device and Logical Channel are Ok?" + "\n" + "Continue with Software Setting Updates?");
                    return false;
                }

                snmpManager.RemoteHost = xhost;

                if (!DiscoverDevices())
                {
                    return false;
                }

                snmpManager.Objects.Clear();

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to set the Adaptive Mode will not work for " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if ((xadmode <= 0 || xadmode > ((Device)zcharger).MappedCode) && xadmode != ((Device)zcharger).MappedCode)
                {
                    MessageBox.Show("Selected device out of range: " + xadmode.ToString(), "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;

                }

                DeviceRecord zdevice;
                if (!deviceRegistry.TryGetChannel(xhost, xadmode, out zdevice))
                {
                    MessageBox.Show("Device does not exist in the software database: " + xadmode.ToString(), "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zdevice.Kind != DeviceType.PocketTransmitter && zdevice.Kind != DeviceType.Handheld)
                {
                    MessageBox.Show("Device not an allowed type for the currently selected Adaptive Mode: " + xadmode.ToString(), "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.6." + xadmode.ToString(), Value = nchannel.ToString(), ObjectType = SNMPObjectTypes.otInteger });
                snmpManager.Objects.Add(new SNMPObject { Oid = "SNMPv2-SMI::enterprises.24964.2.5.1.1.1.11." + xadmode.ToString(), Value = "13", ObjectType = SNMPObjectTypes.otInteger });
                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to create adapt mode SNMP object in host: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                snmpManager.Community = Globals.SNMPCommunity_Write;
                snmpManager.SendSetRequest();
                if (CheckSnmpManagerError() == true)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                if (nquiet == true)
                {
                    MessageBox.Show("Adaptive mode has been set for the station and its devices. You may now query the device for new settings and continue changing parameters if needed. When complete you must RESET the station to save new settings.", "Configring Devices", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error configuring adaptive mode on device: " + xhost + " - " + ex.Message, "SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /*
         This method writes a value to all pocket transmitter and handheld devices at a charger. Only the values 0, 1 and 255
         are accepted. It walks the devices of the charger and launches the transmitter method for each of them, quietly.
         */

        private bool ApplyValueToTransmitters(string xhost, ushort nmode)
        {
            try
            {
                if (nmode != 0 && nmode != 1 && nmode != 255)
                {
                    MessageBox.Show("Device Mode Entered = " + nmode.ToString() + "\n" + "Correct Mode Selection?" + "\n" + "Continue with Software Setting Updates?", "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to set the mode will not work for " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (((Device)zcharger).Entries.Count == 0)
                {
                    MessageBox.Show("There are no configured devices at this station: " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                foreach(DeviceRecord zdevice in ((Device)zcharger).Entries.Values)
                {
                    if (zdevice.Kind == DeviceType.PocketTransmitter || zdevice.Kind == DeviceType.Handheld)
                    {
                        ushort zindex = zdevice.Level;

                        ApplyTransmitterValue(xhost, zindex, nmode, false);              
                    } // End if checking device type.

                } // End for each through dictionary. 
  
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to change the mode: " + ex.Message, "Code Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /*
         This method writes a value to all devices at a charger. Only the values 0, 1 and 11 are accepted. It walks the
         devices of the charger and launches the charger value method for each of them, quietly.
         */
        private bool ApplyValueToChannels(string xhost, ushort nchannel)
        {
            try
            {
                if (nchannel != 0 && nchannel != 1 && nchannel != 11)
                {
                    MessageBox.Show("Logical Channel Entered = " + nchannel.ToString() + "\n" + "Correct Channel Selection?" + "\n" + "Continue with Software Setting Updates?", "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                ExtendedDevice zcharger;

                if (!deviceRegistry.TryGetDevice(xhost, out zcharger) || zcharger == null)
                {
                    MessageBox.Show("Could not find a station at house number = " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (zcharger.Kind != DeviceType.Charger)
                {
                    MessageBox.Show("The method to set the logical channel will not work for " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                if (((Device)zcharger).Entries.Count == 0)
                {
                    MessageBox.Show("There are no configured devices at this station: " + xhost, "Incorrect Base Station Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                foreach (DeviceRecord zdevice in ((Device)zcharger).Entries.Values)
                {
                    ushort zindex = zdevice.Level;

                    ApplyChargerValue(xhost, zindex, nchannel, false);

                } // End for each through dictionary. 

            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to change the logical channel: " + ex.Message, "Code Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }


        private void RemoveHost(string xhost)
        {
            try
            {
                int zindex = knownHosts.IndexOf(xhost);
                int inotfound = -1;

                if (zindex != inotfound)
                {
                    knownHosts.Remove(xhost);
                    channelListView.Items.RemoveByKey(xhost);
                }

                channelNames.Remove(xhost);
                deviceListView.Items.RemoveByKey(xhost);

                ShowListTooltip();

                deviceRegistry.Remove(xhost);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error deleting token file for host: " + xhost + " - " + ex.Message, "File System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /*
        This procedure walks the requested OID on a host and hands the results to the poll routine, in every mode.
        A host that cannot be reached or whose walk fails is removed from the lists.
        */
        private void ReadDeviceOids(string xhost, string requestoid)
        {
            try
            {
                string zadapter = NetworkHelper.GetSelectedAdapter();

                if (!NetworkHelper.LoadAdapter(zadapter, true))
                {
                    MessageBox.Show("System can't load selected adapter: " + zadapter, "Adapter Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                  
                // local variable Cursor wait_cursor will set the mouse to a pending state to show the software 
                // is "thinking" as we update the screen

                Cursor wait_cursor = Cursors.WaitCursor;
                Cursor.Current = wait_cursor;

                Application.UseWaitCursor = true;  // causes the mouse to become an hourglass during the walk and back to an arrow when returning.


                snmpManager.RemoteHost = xhost;
                snmpManager.Timeout = 5;
                if (!DiscoverDevices())
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    RemoveHost(xhost);
                    return;
                }

                snmpManager.Objects.Clear();

                snmpManager.Community = Globals.SNMPCommunity_Read;
                try
                {
                    snmpManager.Walk(requestoid);
                }
                catch (System.Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show("Error parsing SNMP response from host: " + xhost + " - " + ex.Message, "Parsing Data Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    RemoveHost(xhost);      // the host is removed so the next refresh does not read it.
                    return;
                }

                if (currentMode == "Energy")
                {
                    PollDevice(xhost, snmpManager.Objects);
                }
                else PollDevice(xhost, snmpManager.Objects);

                Cursor.Current = Cursors.Default;

                Application.UseWaitCursor = false;

            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show("Error parsing SNMP response from host: " + xhost + " - " + ex.Message, "Parsing Data Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
