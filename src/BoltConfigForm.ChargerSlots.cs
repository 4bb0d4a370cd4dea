/*
 * Pushes configuration and commands to networked devices by SNMP set requests, each wrapped as a
 * form method that returns true only when the send succeeded. Every method reuses the shared
 * snmpManager in the same order: point RemoteHost at the device, run DiscoverDevices, clear
 * Objects, check the target, queue one or more SNMPObject entries, switch Community to the write
 * value and call SendSetRequest. Most methods look the device up in deviceRegistry and pick or
 * restrict OIDs by its Kind; two instead only check that the IP is in channelNames. Failures are
 * reported through MessageBox with texts from StringTable, and CheckSnmpManagerError decides
 * whether a completed send counts as failed.
 */
using nsoftware.IPWorksSNMP;
using System;
using System.Windows.Forms;
using BoltConfig.Devices;
using Channel = DeviceRecord;
using ConfiguredDevice = ExtendedDevice;
using StringTable = ResourceStrings;

namespace BoltConfig
{
	public partial class BoltConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sends trap receiver address, trap community, newServer and trap interval to a charger,
		/// multichannel or stationary device in one set request. Returns false after showing a
		/// message on any empty input, unknown device, other kind or send error; newServer is sent
		/// even when empty, and a null argument is not caught by the empty-string checks.
		/// </summary>
		private bool ConfigureDeviceNetwork(string deviceIP, string trapinterval, string trapreceiverip, string trapcommunity, string newServer)
		{
			try
			{
				// Checks run in the order interval, IP, receiver, community, so only the first
				// empty value is reported, and each returns before the cursor or snmpManager is
				// touched.
				if (trapinterval == "")
				{
					MessageBox.Show(StringTable.LookupString(185301) + trapinterval, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (deviceIP == "")
				{
					MessageBox.Show(StringTable.LookupString(185326) + deviceIP, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (trapreceiverip == "")
				{
					MessageBox.Show(StringTable.LookupString(185225) + trapreceiverip, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (trapcommunity == "")
				{
					MessageBox.Show(StringTable.LookupString(185244) + trapcommunity, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// From here on snmpManager is changed, so the remote host stays set to deviceIP
				// after the method returns whatever the outcome; a false result from
				// DiscoverDevices ends the call with no message of its own here.
				Cursor.Current = Cursors.WaitCursor;
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				// Clearing after discovery leaves only the objects added below in the request,
				// dropping anything DiscoverDevices or an earlier call put in the collection.
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				// A registry entry that exists but is null is treated the same as a missing one.
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(185270) + deviceIP, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Any kind other than these three is rejected before anything is queued.
				if (device.Kind != DeviceType.Charger && device.Kind != DeviceType.Multichannel && device.Kind != DeviceType.Stationary)
				{
					MessageBox.Show(StringTable.LookupString(185163) + deviceIP, StringTable.LookupString(185318), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Chargers and the other two kinds take the same four values under different OID
				// sets; the first three go as octet strings and the interval, though passed as a
				// string, is typed as an integer.
				if (device.Kind == DeviceType.Charger)
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185214),
						Value = trapreceiverip,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185114),
						Value = trapcommunity,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185142),
						Value = newServer,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185042),
						Value = trapinterval,
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				else
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185070),
						Value = trapreceiverip,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184970),
						Value = trapcommunity,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184998),
						Value = newServer,
						ObjectType = SNMPObjectTypes.otOctetString
					});
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184898),
						Value = trapinterval,
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				try
				{
					// Community is set on the shared manager just before sending and is not put
					// back afterwards.
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					// A true result means the manager reported an error, so the method fails even
					// though no exception was thrown.
					if (this.CheckSnmpManagerError())
					{
						Cursor.Current = Cursors.Default;
						return false;
					}
					return true;
				}
				catch (System.Exception ex)
				{
					// Send-time exceptions get their own message text, distinct from the outer
					// handler that covers validation, discovery and object setup.
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(184926) + deviceIP + StringTable.LookupString(184954) + ex.Message, StringTable.LookupString(184959), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
			catch (System.Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(StringTable.LookupString(184833) + deviceIP + StringTable.LookupString(184954) + ex.Message, StringTable.LookupString(184959), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Sends a single integer set to a charger, multichannel or stationary device, with the
		/// same checks on IP, registry entry and kind as ConfigureDeviceNetwork.
		/// </summary>
		private bool SendDeviceReset(string deviceIP)
		{
			try
			{
				if (deviceIP == "")
				{
					MessageBox.Show(StringTable.LookupString(184869) + deviceIP, StringTable.LookupString(184768), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				Cursor.Current = Cursors.WaitCursor;
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(184776) + deviceIP, StringTable.LookupString(184768), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger && device.Kind != DeviceType.Multichannel && device.Kind != DeviceType.Stationary)
				{
					MessageBox.Show(StringTable.LookupString(184797) + deviceIP, StringTable.LookupString(184768), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Both branches send the same value string; only the OID chosen depends on whether
				// the device is a charger.
				if (device.Kind == DeviceType.Charger)
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184720),
						Value = StringTable.LookupString(184748),
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				else
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184754),
						Value = StringTable.LookupString(184748),
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						return false;
					}
					return true;
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(184654) + deviceIP + StringTable.LookupString(184682) + ex.Message, StringTable.LookupString(184687), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
			catch (System.Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(StringTable.LookupString(184689) + deviceIP + StringTable.LookupString(184682) + ex.Message, StringTable.LookupString(184687), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Sends one fixed integer set to deviceIP, accepting any address present in channelNames
		/// without a registry lookup, kind check or empty-string check, and without setting the
		/// wait cursor.
		/// </summary>
		private bool RestartKnownDevice(string deviceIP)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				this.snmpManager.Objects.Clear();
				// IndexOf returns -1 when the address is not in the list, which is the only
				// rejection before sending.
				if (this.channelNames.IndexOf(deviceIP) == -1)
				{
					MessageBox.Show(StringTable.LookupString(184601) + deviceIP, StringTable.LookupString(184621), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				this.snmpManager.Objects.Add(new SNMPObject
				{
					Oid = StringTable.LookupString(184629),
					Value = StringTable.LookupString(184530),
					ObjectType = SNMPObjectTypes.otInteger
				});
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						Cursor.Current = Cursors.Default;
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(184528) + deviceIP + StringTable.LookupString(184556) + ex.Message, StringTable.LookupString(184561), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				// Reached only when the send neither threw nor was flagged by
				// CheckSnmpManagerError.
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(184571) + deviceIP + StringTable.LookupString(184556) + ex.Message, StringTable.LookupString(184561), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Same flow as SendDeviceReset, with its own OID and value keys and messages, but with no
		/// empty-IP check and no wait cursor.
		/// </summary>
		private bool ResetDeviceState(string deviceIP)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(184498) + deviceIP, StringTable.LookupString(184391), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger && device.Kind != DeviceType.Multichannel && device.Kind != DeviceType.Stationary)
				{
					MessageBox.Show(StringTable.LookupString(184399) + deviceIP, StringTable.LookupString(184391), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// As in the other kind-based methods, the value is shared and the OID depends on
				// whether the device is a charger.
				if (device.Kind == DeviceType.Charger)
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184322),
						Value = StringTable.LookupString(184351),
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				else
				{
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(184349),
						Value = StringTable.LookupString(184351),
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						Cursor.Current = Cursors.Default;
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(184378) + deviceIP + StringTable.LookupString(186326) + ex.Message, StringTable.LookupString(186331), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(186333) + deviceIP + StringTable.LookupString(186326) + ex.Message, StringTable.LookupString(186331), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Sends one integer set whose OID ends in maxSlots, after checking that deviceIP is in
		/// channelNames and that maxSlots lies in range; no registry lookup or kind check is made.
		/// </summary>
		private bool SetSlotCount(string deviceIP, ushort maxSlots)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				this.snmpManager.Objects.Clear();
				if (this.channelNames.IndexOf(deviceIP) == -1)
				{
					MessageBox.Show(StringTable.LookupString(186243) + deviceIP, StringTable.LookupString(186263), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Since maxSlots is a ushort the first test only catches zero, so the accepted
				// range is 1 to Globals.maxSlots_Charger inclusive.
				if (maxSlots <= 0 || maxSlots > Globals.maxSlots_Charger)
				{
					MessageBox.Show(StringTable.LookupString(186271) + maxSlots.ToString(), StringTable.LookupString(186263), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// The count is appended as text to the base OID, so maxSlots 4 gives the base
				// string followed by "4"; the value sent is a fixed table string.
				this.snmpManager.Objects.Add(new SNMPObject
				{
					Oid = StringTable.LookupString(186289) + maxSlots.ToString(),
					Value = StringTable.LookupString(186195),
					ObjectType = SNMPObjectTypes.otInteger
				});
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						Cursor.Current = Cursors.Default;
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(186193) + deviceIP + StringTable.LookupString(186221) + ex.Message, StringTable.LookupString(186226), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(186228) + deviceIP + StringTable.LookupString(186221) + ex.Message, StringTable.LookupString(186226), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Sends one integer set for a single channel of a charger, appending the channel number to
		/// the base OID; only registry devices of kind Charger are accepted.
		/// </summary>
		private bool SetChargerChannel(string deviceIP, ushort channel)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(186160) + deviceIP, StringTable.LookupString(186053), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger)
				{
					MessageBox.Show(StringTable.LookupString(186061) + deviceIP, StringTable.LookupString(186053), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Traced case by case: with MappedCode 8, channel 3 or 8 passes and 0 or 9 is
				// rejected; when MappedCode is 0, channel 0 passes because it equals MappedCode.
				if ((channel <= 0 || channel > ((Device)device).MappedCode) && channel != ((Device)device).MappedCode)
				{
					MessageBox.Show(StringTable.LookupString(186091) + channel.ToString(), StringTable.LookupString(186053), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				this.snmpManager.Objects.Add(new SNMPObject
				{
					Oid = StringTable.LookupString(186109) + channel.ToString(),
					Value = StringTable.LookupString(186015),
					ObjectType = SNMPObjectTypes.otInteger
				});
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						Cursor.Current = Cursors.Default;
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(186013) + deviceIP + StringTable.LookupString(186041) + ex.Message, StringTable.LookupString(186046), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(185920) + deviceIP + StringTable.LookupString(186041) + ex.Message, StringTable.LookupString(186046), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Same checks and flow as SetChargerChannel, using the slot number as the OID suffix with
		/// its own base OID, value and messages.
		/// </summary>
		private bool SetChargerSlotLevel(string deviceIP, ushort slot)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(185956) + deviceIP, StringTable.LookupString(185976), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger)
				{
					MessageBox.Show(StringTable.LookupString(185856) + deviceIP, StringTable.LookupString(185976), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Accepts slots by the same rule as the channel check above, against the device's
				// MappedCode.
				if ((slot <= 0 || slot > ((Device)device).MappedCode) && slot != ((Device)device).MappedCode)
				{
					MessageBox.Show(StringTable.LookupString(185886) + slot.ToString(), StringTable.LookupString(185976), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				this.snmpManager.Objects.Add(new SNMPObject
				{
					Oid = StringTable.LookupString(185904) + slot.ToString(),
					Value = StringTable.LookupString(185810),
					ObjectType = SNMPObjectTypes.otInteger
				});
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(185808) + deviceIP + StringTable.LookupString(185836) + ex.Message, StringTable.LookupString(185841), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(185851) + deviceIP + StringTable.LookupString(185836) + ex.Message, StringTable.LookupString(185841), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Sends one set request holding an integer object for every entry of a charger's Entries,
		/// each OID ending in that entry's Level, with a temporarily changed manager timeout.
		/// </summary>
		private bool SendSlotTable(string deviceIP)
		{
			ConfiguredDevice device;
			// The current timeout is saved before the try so every exit after it is changed can
			// put it back.
			int timeout = this.snmpManager.Timeout;
			try
			{
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(185754) + deviceIP, StringTable.LookupString(185775), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger)
				{
					MessageBox.Show(StringTable.LookupString(185783) + deviceIP, StringTable.LookupString(185775), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// A charger with no entries is rejected, so the request is never sent with an
				// empty object list.
				if (((Device)device).Entries.Count == 0)
				{
					MessageBox.Show(StringTable.LookupString(185677) + deviceIP, StringTable.LookupString(185775), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				Cursor.Current = Cursors.WaitCursor;
				this.snmpManager.RemoteHost = deviceIP;
				// The timeout is changed only after all checks pass, so the earlier returns need
				// no restore; each later exit path restores it.
				this.snmpManager.Timeout = 10;
				if (!this.DiscoverDevices())
				{
					this.snmpManager.Timeout = timeout;
					return false;
				}
				this.snmpManager.Objects.Clear();
				// Each entry adds one object with the same fixed value; three entries with Levels
				// 1, 2 and 5 give OIDs ending in 1, 2 and 5 in one request.
				foreach (Channel current in ((Device)device).Entries.Values)
				{
					int level = current.Level;
					this.snmpManager.Objects.Add(new SNMPObject
					{
						Oid = StringTable.LookupString(185715) + level.ToString(),
						Value = StringTable.LookupString(185613),
						ObjectType = SNMPObjectTypes.otInteger
					});
				}
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					// Restored straight after the send and before the error check, so both the
					// error and success returns leave the original timeout.
					this.snmpManager.Timeout = timeout;
					if (this.CheckSnmpManagerError())
					{
						return false;
					}
					return true;
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					this.snmpManager.Timeout = timeout;
					MessageBox.Show(StringTable.LookupString(185619) + deviceIP + StringTable.LookupString(185647) + ex.Message, StringTable.LookupString(185644), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
			catch (System.Exception ex)
			{
				Cursor.Current = Cursors.Default;
				// Exceptions raised before the timeout change also land here, where restoring the
				// saved value leaves it unchanged.
				this.snmpManager.Timeout = timeout;
				MessageBox.Show(StringTable.LookupString(185654) + deviceIP + StringTable.LookupString(185647) + ex.Message, StringTable.LookupString(185644), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
		/// <summary>
		/// Same checks and flow as SetChargerSlotLevel, sending its own fixed value under its own
		/// base OID with the slot number appended.
		/// </summary>
		private bool SetChargerSlotMode(string deviceIP, ushort slot)
		{
			try
			{
				this.snmpManager.RemoteHost = deviceIP;
				if (!this.DiscoverDevices())
				{
					return false;
				}
				this.snmpManager.Objects.Clear();
				ConfiguredDevice device;
				if (!this.deviceRegistry.TryGetDevice(deviceIP, out device) || device == null)
				{
					MessageBox.Show(StringTable.LookupString(185556) + deviceIP, StringTable.LookupString(185576), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				if (device.Kind != DeviceType.Charger)
				{
					MessageBox.Show(StringTable.LookupString(185584) + deviceIP, StringTable.LookupString(185576), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				// Slot acceptance follows the same MappedCode rule as the channel and level
				// methods.
				if ((slot <= 0 || slot > ((Device)device).MappedCode) && slot != ((Device)device).MappedCode)
				{
					MessageBox.Show(StringTable.LookupString(185486) + slot.ToString(), StringTable.LookupString(185576), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				this.snmpManager.Objects.Add(new SNMPObject
				{
					Oid = StringTable.LookupString(185504) + slot.ToString(),
					Value = StringTable.LookupString(185409),
					ObjectType = SNMPObjectTypes.otInteger
				});
				try
				{
					this.snmpManager.Community = Globals.SNMPCommunity_Write;
					this.snmpManager.SendSetRequest();
					if (this.CheckSnmpManagerError())
					{
						return false;
					}
				}
				catch (System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(StringTable.LookupString(185415) + deviceIP + StringTable.LookupString(185443) + ex.Message, StringTable.LookupString(185440), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(StringTable.LookupString(185450) + deviceIP + StringTable.LookupString(185443) + ex.Message, StringTable.LookupString(185440), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}
	}
}
