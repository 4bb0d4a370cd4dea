/*
 * Reads and writes lock and talkback settings on networked devices over SNMP, as part of the main
 * form. SNMPGetGeneralSettingsCharger fetches nine settings in one call to GetValues and
 * ReadLockState maps one read value to 0, 1 or 2. The Set methods all follow one path: check the
 * arguments, point the shared snmpManager at the device, run DiscoverDevices, rebuild
 * snmpManager.Objects, look the device up in deviceRegistry and accept only Multichannel or
 * Stationary kinds. They then queue the value objects and an apply object and send one set request
 * with the write community. Every method reports problems in a message box and returns false
 * rather than throwing.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorks;
using nsoftware.IPWorksZip;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;
using nsoftware.IPWorksSSH;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		#region SNMPGetGeneralSettingsCharger
		
		//reads the general settings of the charger along the buttons lock, power lock and channel lock
		//return true if get complete, otherwise return false.
		
		public bool SNMPGetGeneralSettingsCharger(String chargerIP, out short autoPowerOff, 
		                                          out short buttonLock, out short powerLock, out short channelLock, out short menuLock, 
		                                          out short liftOffPowerState, out short talkbackActivation,
		                                          out short talkbackButtonFunction, out short functionLock)
		{
			// Any exception raised below, from the lookups, GetValues or the conversions, ends in
			// the outer catch, which zeroes every out value and returns false.
			try
			{
				
				// The cursor is set back to Default on each failure path that shows a message.
				Cursor.Current = Cursors.WaitCursor;
				
				// All out parameters get 0 first, so the caller sees zeros whenever the read fails
				// before a value is parsed.
				autoPowerOff= 0;
				buttonLock = 0;
				powerLock = 0;
				channelLock= 0;
				menuLock = 0;
				liftOffPowerState = 0;
				talkbackActivation = 0;
				talkbackButtonFunction = 0;
				functionLock = 0;
				
				bool lSNMPSuccessful;
				
				// The order here sets the order of OidsResult, and it differs from the order of
				// the out parameters. Index 4 is auto power off, not index 0, so the parse below
				// has to keep the same positions.
				String[] OIDS = {
					ResourceStrings.LookupString(177097), //button lock
					ResourceStrings.LookupString(177124), //power lock
					ResourceStrings.LookupString(177031), //channel lock
					ResourceStrings.LookupString(177058), //menu lock
					ResourceStrings.LookupString(177085), //auto power off
					ResourceStrings.LookupString(176984), //lift off power state
					ResourceStrings.LookupString(177019), //talkback activation
					ResourceStrings.LookupString(176918), //talkback button function
					ResourceStrings.LookupString(176945)  //function lock
				};
				
				String[] OidsResult;
				
				// The nine OIDs are fetched in one call. If GetValues returns false, no message is
				// shown here and the method returns false with all outputs still 0.
				lSNMPSuccessful = GetValues(chargerIP, OIDS, out OidsResult);
				
				if (lSNMPSuccessful)
				{
					// Fewer than nine results is a failure, with the count shown in the message.
					// Results after the ninth are ignored.
					if (OidsResult.Length >= 9) 
					{
						
						try
						{
							// Convert.ToInt16 throws on text that is not a number or lies outside
							// -32768..32767, for example "40000". Values parsed before the failing
							// index stay set: if index 3 fails, buttonLock, powerLock and
							// channelLock keep their parsed values even though the method returns
							// false.
							buttonLock = Convert.ToInt16(OidsResult[0]);
							powerLock = Convert.ToInt16(OidsResult[1]);
							channelLock = Convert.ToInt16(OidsResult[2]);
							menuLock = Convert.ToInt16(OidsResult[3]);
							autoPowerOff = Convert.ToInt16(OidsResult[4]);
							liftOffPowerState = Convert.ToInt16(OidsResult[5]);
							talkbackActivation = Convert.ToInt16(OidsResult[6]);
							talkbackButtonFunction = Convert.ToInt16(OidsResult[7]);
							functionLock = Convert.ToInt16(OidsResult[8]);
						}
						catch (Exception ex)
						{
							// This inner catch handles conversion failures only. It shows the same
							// message text as the outer catch but leaves the out values as they
							// are.
							Cursor.Current = Cursors.Default;
							lSNMPSuccessful = false;
							MessageBox.Show(ResourceStrings.LookupString(176844) + chargerIP + ResourceStrings.LookupString(176889) + ex.Message, ResourceStrings.LookupString(176894), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
					{
						// A short result array does not throw, so this branch has to mark the read
						// as failed itself.
						Cursor.Current = Cursors.Default;
						lSNMPSuccessful = false;
						MessageBox.Show(ResourceStrings.LookupString(176768) + chargerIP + ResourceStrings.LookupString(176819) + OidsResult.Length, ResourceStrings.LookupString(176894), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					
				}
				
				// True only when GetValues succeeded, at least nine results came back and all nine
				// parsed.
				return lSNMPSuccessful;
				
			}
			catch (Exception ex)
			{
				// Reached for exceptions outside the parse block. The out values are zeroed again,
				// because an out parameter must be assigned on every path and earlier assignments
				// may be partial.
				Cursor.Current = Cursors.Default;
				MessageBox.Show(ResourceStrings.LookupString(176844) + chargerIP + ResourceStrings.LookupString(176889) + ex.Message, ResourceStrings.LookupString(176894), MessageBoxButtons.OK, MessageBoxIcon.Error);
				
				autoPowerOff= 0;
				buttonLock = 0;
				powerLock = 0;
				channelLock= 0;
				menuLock = 0;
				liftOffPowerState = 0;
				talkbackActivation = 0;
				talkbackButtonFunction = 0;
				functionLock = 0;
				
				return false;
			}
			
		}
		#endregion
		
		#region SetButtonLock
		//sets the devices Button lock OID to the desired state
		
		private bool SetButtonLock(string deviceIP, ushort buttonState)
		{
			// Writes the button lock on one device. It sends the new state and then an apply
			// object in one set request with the write community, and returns true only when the
			// request is sent and CheckSnmpManagerError reports nothing.
			try
			{
				
				// Only the empty string is rejected here; the IP is appended to the message even
				// though it is empty.
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(176739) + deviceIP, ResourceStrings.LookupString(176757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				//check if the button State is not 0,1,11
				switch (buttonState)
				{
					// Only 0, 1 and 11 are accepted. For example, 2 is refused with a message
					// before the cursor or snmpManager is touched.
					case 0:
					case 1:
					case 11:
						//all good
						break;
						
					default:
						MessageBox.Show(ResourceStrings.LookupString(176765) + buttonState + ResourceStrings.LookupString(176665));
						return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				// snmpManager is shared form state. RemoteHost has to be set before
				// DiscoverDevices and the send so that both work on this device.
				snmpManager.RemoteHost = deviceIP;
				
				// A false result aborts the write. No message is shown here, only the cursor is
				// reset.
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				// The object list is cleared right before it is rebuilt, so the set request
				// carries only the objects added below and nothing left over from an earlier call.
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				// A missing entry and an entry stored as null are treated the same way: a warning
				// is shown and nothing is sent.
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176677) + deviceIP, ResourceStrings.LookupString(176757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// Only Multichannel and Stationary devices get the button lock object. Any other
				// kind is refused before anything is sent.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the buttonLockOID
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(176595),
							Value = buttonState.ToString(), //writes the requested buttonState
							ObjectType = SNMPObjectTypes.otInteger 				//should be integer
						}
					);
					
				}
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176698) + deviceIP, ResourceStrings.LookupString(176757), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The apply object is queued after the value object, so it comes last in the same
				// request. Its value comes from the resource lookup, not from the caller.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(176623), //buttonLockApply
						Value = ResourceStrings.LookupString(176516),
						ObjectType = SNMPObjectTypes.otInteger //should be integer
					}
				);
				
				try
				{
					// The write community is assigned to the shared manager and stays set after
					// this method returns.
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					// A true result here means an error. The method returns false without
					// resetting the cursor in this method.
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
					
				}
				catch (Exception ex)
				{
					// This catch covers exceptions thrown by the send itself. The outer catch
					// covers everything before it, using a different message prefix.
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(176522) + deviceIP + ResourceStrings.LookupString(176550) + ex.Message, ResourceStrings.LookupString(176555), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				// The cursor is not reset here on success.
				return true;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(176557) + deviceIP + ResourceStrings.LookupString(176550) + ex.Message, ResourceStrings.LookupString(176555), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
		}
		#endregion
		
		#region SetPowerLock
		//sets the Power OFF lock to the desired state
		
		private bool SetPowerLock(string deviceIP, ushort powerOffState)
		{
			// Writes the power-off lock level with the same steps as SetButtonLock: validate,
			// discover, look up the device, queue the value and the apply object, then send with
			// the write community.
			try
			{
				
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(176469) + deviceIP, ResourceStrings.LookupString(176495), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				//check if the power off State is not 0,1,2,3
				switch (powerOffState)
				{
					// Levels 0 to 3 are accepted; for example, 4 is refused before any network
					// activity.
					case 0:
					case 1:
					case 2:
					case 3:
						//all good
						break;
						
					default:
						MessageBox.Show(ResourceStrings.LookupString(176503) + powerOffState + ResourceStrings.LookupString(176401));
						return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = deviceIP;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176413) + deviceIP, ResourceStrings.LookupString(176495), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// As with the button lock, the power lock object is added only for Multichannel or
				// Stationary devices.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the power lock OID
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(176331),
							Value = powerOffState.ToString(),//powerOFFlock_newLevel
							ObjectType = SNMPObjectTypes.otInteger 				//should be integer
						}
					);
					
				}
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176434) + deviceIP, ResourceStrings.LookupString(176495), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The apply object follows the level object in the same request.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(176359), 	//power lock apply
						Value = ResourceStrings.LookupString(176380),
						ObjectType = SNMPObjectTypes.otInteger	//should be integer
					}
				);
				
				try
				{
					// The same write community assignment as the other setters, so the manager is
					// left using it.
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(176258) + deviceIP + ResourceStrings.LookupString(176286) + ex.Message, ResourceStrings.LookupString(176291), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				return true;
				
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(176293) + deviceIP + ResourceStrings.LookupString(176286) + ex.Message, ResourceStrings.LookupString(176291), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
		}
		#endregion
		
		#region ReadLockState
		//reads the lock state of the device and maps it to 0,1 or 2
		//return true if the read succeeded and the value is known, otherwise return false.
		
		private bool ReadLockState(string deviceIP, out ushort lockState)
		{
			// Reads one lock value with SNMPGetRequest and turns the returned text into 0, 1 or 2
			// by comparing it with three resource strings.
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				
				// Set first because an out parameter needs a value, and it stays 0 on every
				// failure path.
				lockState = 0;
				
				String lockStateOID = ResourceStrings.LookupString(177921);
				
				bool lSNMPSuccessful;
				String lValue;
				
				// lValue comes back from SNMPGetRequest and is used in the failure message even
				// when the request failed.
				lSNMPSuccessful = SNMPGetRequest(deviceIP, lockStateOID, out lValue);
				
				if (lSNMPSuccessful)
				{
					// The comparisons are exact string equality. Text that differs only in case or
					// in spacing matches none of them and falls to the unknown-value branch.
					if (lValue == ResourceStrings.LookupString(177949))
					{
						lockState = 0;
					}
					else if (lValue == ResourceStrings.LookupString(177955))
					{
						lockState = 1;
					}
					else if (lValue == ResourceStrings.LookupString(177953))
					{
						lockState = 2;
					}
					else
					{
						// A successful read with a value that is not one of the three known
						// strings still counts as a failure; lockState stays 0.
						Cursor.Current = Cursors.Default;
						lSNMPSuccessful = false;
						MessageBox.Show(ResourceStrings.LookupString(177959) + deviceIP + ResourceStrings.LookupString(177868) + lValue, ResourceStrings.LookupString(177792), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					// A failed request shows the same message text as an unknown value.
					Cursor.Current = Cursors.Default;
					lSNMPSuccessful = false;
					MessageBox.Show(ResourceStrings.LookupString(177959) + deviceIP + ResourceStrings.LookupString(177868) + lValue, ResourceStrings.LookupString(177792), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				
				return lSNMPSuccessful;
			}
			catch (Exception ex)
			{
				// Covers exceptions from the lookups or the request; lockState is set to 0 again
				// before returning false.
				Cursor.Current = Cursors.Default;
				MessageBox.Show(ResourceStrings.LookupString(177802) + deviceIP + ResourceStrings.LookupString(177841) + ex.Message, ResourceStrings.LookupString(177792), MessageBoxButtons.OK, MessageBoxIcon.Error);
				
				lockState = 0;
				
				return false;
			}
		}
		#endregion
		
		#region SetChannelLock
		//sets the Channel lock and its mode to the desired state
		
		private bool SetChannelLock(string deviceIP, ushort channelbuttonState, ushort channelLockMode)
		{
			// Writes the channel lock state and its mode as two objects, followed by the apply
			// object, in one set request.
			try
			{
				
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(177586) + deviceIP, ResourceStrings.LookupString(177476), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				//check if the channel lock State is not 0,1,2
				switch (channelbuttonState)
				{
					// The lock state must be 0, 1 or 2.
					case 0:
					case 1:
					case 2:
						//all good
						break;
						
					default:
						MessageBox.Show(ResourceStrings.LookupString(177484) + channelbuttonState + ResourceStrings.LookupString(177517));
						return false;
				}
				
				//check if the channel lock mode is not above 3
				if (channelLockMode > 3)
				{
					// The mode is unsigned, so this single upper-bound check accepts 0 to 3; for
					// example, 4 is refused here.
					MessageBox.Show(ResourceStrings.LookupString(177529) + channelLockMode + ResourceStrings.LookupString(177517));
					return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = deviceIP;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(177435) + deviceIP, ResourceStrings.LookupString(177476), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// Both channel lock objects are queued only for Multichannel or Stationary
				// devices, so the state and mode are always sent together.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the channel lock OIDs
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(177345),
							Value = channelbuttonState.ToString(), //lockvalue is actually provided by the committer
							ObjectType = SNMPObjectTypes.otInteger 				//should be integer
						}
					);
					
					// The mode object follows the state object, and both come before the apply
					// object added below.
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(177373),
							Value = channelLockMode.ToString(),
							ObjectType = SNMPObjectTypes.otInteger 				//should be integer
						}
					);
					
				}
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(177448) + deviceIP, ResourceStrings.LookupString(177476), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The channel apply object is appended last, after both channel values.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(177401), //channel lock apply
						Value = ResourceStrings.LookupString(177302),
						ObjectType = SNMPObjectTypes.otInteger 				//should be integer
					}
				);
				
				try
				{
					// Sending, the error check and the two catch blocks below work the same way as
					// in SetButtonLock.
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(177300) + deviceIP + ResourceStrings.LookupString(177328) + ex.Message, ResourceStrings.LookupString(177333), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				return true;
				
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(177343) + deviceIP + ResourceStrings.LookupString(177328) + ex.Message, ResourceStrings.LookupString(177333), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
		}
		#endregion
		
		#region SetMenuLock
		//sets the Menu lock to the desired state
		
		private bool SetMenuLock(string deviceIP, ushort menubuttonState)
		{
			// Writes the menu lock state, using the same validate, discover, look up and send
			// sequence as the other setters.
			try
			{
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(177846) + deviceIP, ResourceStrings.LookupString(177736), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				//check if the menu lock State is not 0,1,2
				switch (menubuttonState)
				{
					// Accepts 0, 1 or 2; any other value shows a message and returns false before
					// any SNMP work.
					case 0:
					case 1:
					case 2:
						//all good
						break;
						
					default:
						MessageBox.Show(ResourceStrings.LookupString(177744) + menubuttonState + ResourceStrings.LookupString(177777));
						return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = deviceIP;
				
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(177789) + deviceIP, ResourceStrings.LookupString(177736), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// Other device kinds get a warning and nothing is sent.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the menu lock OID
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(177707),
							Value = menubuttonState.ToString(), //lockvalue is actually provided by the committer
							ObjectType = SNMPObjectTypes.otInteger 				//should be integer
						}
					);
					
				}
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(177682) + deviceIP, ResourceStrings.LookupString(177736), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The menu apply object goes last in the request, after the state value.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(177607), 						//menu lock apply
						Value = ResourceStrings.LookupString(177628),
						ObjectType = SNMPObjectTypes.otInteger 				//should be integer
					}
				);
				
				try
				{
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(177634) + deviceIP + ResourceStrings.LookupString(177662) + ex.Message, ResourceStrings.LookupString(177539), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				return true;
				
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(177541) + deviceIP + ResourceStrings.LookupString(177662) + ex.Message, ResourceStrings.LookupString(177539), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
		}
		#endregion
		
		#region SetTalkbackButtonFunction
		//sets the talkback button function along its target value and text
		
		private bool SetTalkbackButtonFunction(string deviceIP, ushort talkbackbuttonfunction, ushort talkbackTarget, string talkbackText)
		{
			// Writes the talkback button function, its target number and its text, followed by the
			// apply object, in one set request.
			try
			{
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(176211) + deviceIP, ResourceStrings.LookupString(176229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				//check the values are valid or catch
				switch (talkbackbuttonfunction)
				{
					// Only the function value is range-checked, to 0 or 1. The target and the text
					// are sent as given.
					case 0:
					case 1:
						//all good
						break;
						
					default:
						//if the values are not within the defined range bail
						MessageBox.Show(ResourceStrings.LookupString(176237) + talkbackbuttonfunction + ResourceStrings.LookupString(176136));
						return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = deviceIP;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176148) + deviceIP, ResourceStrings.LookupString(176229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// All three talkback objects are queued together, so a supported device receives
				// the function, target and text in the same request.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the appropriate OIDS
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(178114),
							Value = talkbackbuttonfunction.ToString(),//provided state
							ObjectType = SNMPObjectTypes.otInteger 		//should be integer
						}
					);
					
					// The target is sent as an integer using its decimal text, for example 12
					// becomes "12".
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(178141),
							Value = talkbackTarget.ToString(),
							ObjectType = SNMPObjectTypes.otInteger 		//should be integer
						}
					);
					
					// The text is sent as an octet string, unlike every other object in these
					// methods.
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(178168),
							Value = talkbackText,
							ObjectType = SNMPObjectTypes.otOctetString
						}
					);
					
				} else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(176169) + deviceIP, ResourceStrings.LookupString(176229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The talkback apply object is appended after the three value objects.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(178075), //talkback apply
						Value = ResourceStrings.LookupString(178096),
						ObjectType = SNMPObjectTypes.otInteger 		//should be integer
					}
				);
				
				try
				{
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(178102) + deviceIP + ResourceStrings.LookupString(178002) + ex.Message, ResourceStrings.LookupString(178007), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				return true;
				
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(178009) + deviceIP + ResourceStrings.LookupString(178002) + ex.Message, ResourceStrings.LookupString(178007), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
		}
		#endregion
		
		#region SetFunctionLock
		//sets the function lock to the desired state
		
		private bool SetFunctionLock(string deviceIP, ushort lockFunction)
		{
			// Writes the function lock state and its apply object with the same sequence as the
			// other setters.
			try
			{
				if (deviceIP == "")
				{
					DialogResult dlgResult = MessageBox.Show(ResourceStrings.LookupString(177264) + deviceIP, ResourceStrings.LookupString(177162), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				//check the values are valid or catch
				switch (lockFunction)
				{
					// Accepts 0, 1 or 2 only.
					case 0:
					case 1:
					case 2:
						//all good
						break;
						
					default:
						//if the values are not within the defined range bail
						MessageBox.Show(ResourceStrings.LookupString(177170) + lockFunction + ResourceStrings.LookupString(177198));
						return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = deviceIP;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				ExtendedDevice lDevice;
				
				if (!deviceRegistry.TryGetDevice(deviceIP, out lDevice) || lDevice == null)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(177210) + deviceIP, ResourceStrings.LookupString(177162), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// As in the other setters, only Multichannel or Stationary devices get the value
				// object.
				if ((lDevice.Kind == DeviceType.Multichannel) || (lDevice.Kind == DeviceType.Stationary))
				{
					//add the appropriate OIDS
					snmpManager.Objects.Add(
						new SNMPObject
						{
							Oid = ResourceStrings.LookupString(179168),
							Value = lockFunction.ToString(),//provided state
							ObjectType = SNMPObjectTypes.otInteger 		//should be integer
						}
					);
					
				} else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ResourceStrings.LookupString(179151) + deviceIP, ResourceStrings.LookupString(177162), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// The apply object comes last in the request.
				snmpManager.Objects.Add(
					new SNMPObject
					{
						Oid = ResourceStrings.LookupString(179197), //function lock apply
						Value = ResourceStrings.LookupString(179098),
						ObjectType = SNMPObjectTypes.otInteger 		//should be integer
					}
				);
				
				try
				{
					snmpManager.Community = Globals.SNMPCommunity_Write; //we use the private community to set the values on the device
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(179096) + deviceIP + ResourceStrings.LookupString(179124) + ex.Message, ResourceStrings.LookupString(179129), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				return true;
				
			}
			catch (Exception ex)
			{
				// The outer catch covers everything before the send, including validation messages
				// and registry lookups.
				Cursor.Current = Cursors.Default;
				System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(179011) + deviceIP + ResourceStrings.LookupString(179124) + ex.Message, ResourceStrings.LookupString(179129), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		#endregion

	}
}
