/*
 * Wraps the form's shared SNMP manager component. ReadAndShowObjects and GetValues send Get
 * requests for a list of OIDs. SetObjectValue, SetOctetStringValue, SetBytesValue and
 * SetObjectValues send Set requests, and the two WriteChargerSettings methods build a multi-object
 * Set from a charger's entries. Each call follows one order: validate input or the SNMP version
 * setting, show the wait cursor, point snmpManager.RemoteHost at the target, require
 * DiscoverDevices to succeed, rebuild snmpManager.Objects, pick the read or write community, then
 * send. Because Objects, RemoteHost, Timeout and Community live on the one manager, each call
 * overwrites what the previous call left. Readable records are appended to outputBox unless
 * suppressOutput is set.
 */
using System;
namespace BoltConfig
{
	using System.Windows.Forms;
	
	
	/// <summary>
	/// This class contains methods for Sending SNMP Messages.
	/// </summary>
	public partial class BoltConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sends an SNMP Get Request.
		/// </summary>
		private bool ReadAndShowObjects(string ipAddress, string[] oidValues)
		{
			string oid;
			string itemType;
			string ack;
			string errMsg;
			string Result;
			int i;
			bool success;
			
			try
			{
				// A non-empty message from CheckSNMPVersion means the current version setting
				// cannot be used, so it is shown and the method returns false before the manager
				// is touched.
				errMsg = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(errMsg, true))
				{
					MessageBox.Show("SNMP Message not sent.\r\n" + errMsg, "Send SNMP",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = ipAddress;
				// The Set methods in this file never assign Timeout, so they run with whatever
				// value was last set on the shared manager, such as this one.
				snmpManager.Timeout = 5;
					
				// DiscoverDevices runs after RemoteHost is set. If it returns false, the cursor is
				// restored and nothing is sent.
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				// Clearing removes bindings left by an earlier request on the shared manager. One
				// object is then added per OID, in the order given.
				snmpManager.Objects.Clear();
				
				//Add the relevant objects that we need to get
				foreach (string s in oidValues)
				{
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(s));
				}

				try
				{
					// use the read community string for the get request
					snmpManager.Community = Globals.SNMPCommunity_Read;

					// Exceptions from the send itself are caught here so the message names the
					// target. Protocol-level errors come back through ErrorStatus instead.
					snmpManager.SendGetRequest();
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);
					
					return false;
				}

				Result = "";
				ack = "";
				// Walks the objects held by the manager after the request rather than oidValues,
				// building one record per object.
				for (i = 0; i < snmpManager.Objects.Count; i++)
				{
					oid = snmpManager.Objects[i].Oid;
					itemType = "";
					ack = "";
					// Only these two OIDs get a units label. Any other OID leaves units empty.
					if (oid == "1.3.6.1.4.1.4991.1.4.2.1")
					{
						itemType = "Active Channel";
					}
					if (oid == "1.3.6.1.4.1.4991.2.1.1.2")
					{
						itemType = "Device ID";
					}
	
					// ErrorStatus applies to the whole response. When it is non-zero, no record is
					// built and a separate error box appears for every object, yet the method
					// still goes on to return true.
					if (snmpManager.ErrorStatus == 0)
					{
						ack = snmpManager.Objects[i].Value;
						string TypeText = snmpManager.Objects[i].TypeString;
						// The raw bytes are kept as Base64 in the bits attribute, next to the text
						// form in data.
						string resultBits = InputValidator.ConvertBytesToBase64String(snmpManager.Objects[i].ValueB);
						// NUL characters in the text value become spaces, so the appended record
						// holds no NULs.
						ack = ack.Replace('\x00', ' ');
						if ((oid == "1.3.6.1.4.1.4991.2.1.2.1") || (oid == "1.3.6.1.4.1.4991.2.1.1.1"))
						{
							// For these two OIDs, a fixed prefix is removed from the text value.
							ack = ack.Replace("AladdinBase.", "");
						}
						// Each record starts with the 1-based position and ends with a closing
						// ACTION tag and a blank line. For example, the second object gives text
						// beginning 2" value="Get".
						Result = Result + (i + 1) + "\" value=\"Get\" units=\"" + itemType + "\" command=\"" +
							oid + "\" commandvalue=\"" + OidNames.GetOIDName(oid) + 
							"\" data=\"" + ack + "\" bits=\"" + resultBits + 
							"\" type=\"" + TypeText + "\"></ACTION>\r\n\r\n";
					}
					else
					{
						int errVal = snmpManager.ErrorStatus;
						string errMsg2 = errVal.ToString() + " - " + snmpManager.ErrorDescription;
						errMsg2 = oid + " (" + itemType + ") failed.\r\n" + errMsg2;
						
						MessageBox.Show("SNMP Get failed to " + ipAddress + ".\r\n" + errMsg2, "Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				//output the data to our textbox.
				if (!suppressOutput)
				{
					// When every object failed, Result is still empty, so nothing visible is
					// appended.
					outputBox.AppendText(Result);
				}
				
				Cursor.Current = Cursors.Default;
				
				success = true;
			}
			catch (Exception err)
			{
				// Catches failures outside the send, such as building objects or formatting
				// records. The method then reports false.
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				success = false;
			}
			
			return success;
		}

		
		/// <summary>
		/// Sends an SNMP Get Request, but does not show substitute answers.
		/// </summary>
		private bool GetValues(string ipAddress, string[] oidValues, out string[] resultValues)
		{
			string oid;
			string itemType;
			int i;
			bool success;
			
			try
			{
				// resultValues is filled with empty strings before any check. Every early return,
				// including the version and discovery failures, still gives the caller an array as
				// long as oidValues.
				resultValues = new string[oidValues.Length];
				
				for (i = 0; i < oidValues.Length; i++)
				{
					resultValues[i] = "";
				}
				
				string errMsg = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(errMsg, true))
				{
					MessageBox.Show("SNMP Message not sent.\r\n" + errMsg, "Send SNMP",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = ipAddress;
				// Same five-unit timeout as ReadAndShowObjects. It stays on the shared manager for
				// later calls.
				snmpManager.Timeout = 5;
					
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				
				//Add the relevant objects that we need to get
				foreach (string s in oidValues)
				{
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(s));
				}

				try
				{
					// use the read community string for the get request
					snmpManager.Community = Globals.SNMPCommunity_Read;

					snmpManager.SendGetRequest();
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);
					
					return false;
				}


	
				// Unlike ReadAndShowObjects, a non-zero ErrorStatus aborts at the first object
				// with one box and returns false, leaving resultValues all empty. Name and
				// Friendly Name are the only labels used in that box.
				for (i = 0; i < snmpManager.Objects.Count; i++)
				{
					oid = snmpManager.Objects[i].Oid;
					itemType = "";
					if (oid == "1.3.6.1.4.1.4991.2.1.2.1")
					{
						itemType = "Name";
					}
					if (oid == "1.3.6.1.4.1.4991.2.1.2.2")
					{
						itemType = "Friendly Name";
					}

	
					if (snmpManager.ErrorStatus == 0)
					{
						string ack = snmpManager.Objects[i].Value;
						string TypeText = snmpManager.Objects[i].TypeString;
					}
					else
					{
						int errVal = snmpManager.ErrorStatus;
						string errMsg2 = errVal.ToString() + " - " + snmpManager.ErrorDescription;
						errMsg2 = oid + " (" + itemType + ") failed.\r\n" + errMsg2;
						
						MessageBox.Show("SNMP Get failed to " + ipAddress + ".\r\n" + errMsg2, "Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
				
				//after the request has been sent we need to populate our result data.
				for (i = 0; i < oidValues.Length; i++)
				{	
					//set the result. 
					resultValues[i] = ReadStringValue(oidValues[i]);

					// Each entry is first read as text through ReadStringValue. It is then
					// replaced with hex text from ReadBytesValue for one exact OID and for any OID
					// starting with either of two prefixes. Index i keeps resultValues paired with
					// oidValues.
					if (oidValues[i] == "1.3.6.1.4.1.4991.2.1.2.6")
					{
						resultValues[i] = MultichannelDevice.BytesToHexString(ReadBytesValue("1.3.6.1.4.1.4991.2.1.2.6"));
					}
					else if (oidValues[i].StartsWith("1.3.6.1.4.1.4991.2.12.17.1") || oidValues[i].StartsWith("1.3.6.1.4.1.44061.2.1.0.2.1."))
					{
						resultValues[i] = MultichannelDevice.BytesToHexString(ReadBytesValue(oidValues[i]));	
					}
				}
				
				Cursor.Current = Cursors.Default;
				
				success = true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);
				
				// The out parameter must be assigned on this path too, so a fresh all-empty array
				// of the requested length is built.
				resultValues = new string[oidValues.Length];
				
				for (i = 0; i < oidValues.Length; i++)
				{
					resultValues[i] = "";
				}
				
				success = false;
			}

			
			return success;
		}

		
		/// <summary>
		/// Sends an SNMP Set Request.
		/// </summary>
		private bool SetObjectValue(string ipAddress, string oid, string value, 
			nsoftware.IPWorksSNMP.SNMPObjectTypes objType)
		{
			string s;
			string Result = "";

			
			try
			{
				s = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(s, true))
				{
					MessageBox.Show("SNMP Message not sent.\r\n" + s, "Send SNMP",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				// No Timeout is assigned here, so the manager keeps the last value set by a Get.
				snmpManager.RemoteHost = ipAddress;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				// The single binding sits at index 0. Its value is the caller's text, and its type
				// is the caller's objType.
				snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oid));
				snmpManager.Objects[0].Value = value;
				snmpManager.Objects[0].ObjectType = objType;

				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					// Set requests use the write community, while the Gets above use the read
					// community.
					snmpManager.SendSetRequest();
					
					// A true result from CheckSnmpManagerError means the device rejected the Set,
					// so the method returns false and logs nothing.
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
					// The record is logged only after a successful Set. It shows the value as the
					// caller passed it and the type the manager reports.
					Result = Result + "<ACTION oid=\"1\" value=\"Set\" units=\"\" command=\"" + 
						oid + "\" commandvalue=\"" + OidNames.GetOIDName(oid) + "\" data=\"" + value + "\" type=\"" + 
						snmpManager.Objects[0].TypeString + "\"></ACTION>\r\n\r\n";
					
					//output the data to our textbox.
					if (!suppressOutput)
					{
						outputBox.AppendText(Result);
					}
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
				

				return true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}
		
		
		/// <summary>
		/// Sends one octet-string Set whose value arrives as hex text. Apart from the conversion
		/// and the resource-based version message, it follows SetObjectValue.
		/// </summary>
		private bool SetOctetStringValue(string ipAddress, string oid, string value)
		{
			string s;
			string Result = "";

			
			try
			{
				s = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(s, true))
				{
					// Title and text come from ResourceStrings by number, with the version message
					// appended.
					MessageBox.Show(ResourceStrings.LookupString(168012) + s, ResourceStrings.LookupString(167947),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = ipAddress;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oid));
				// The hex text is converted by HexToBytes and sent as raw bytes. The logged record
				// still shows the original hex text.
				snmpManager.Objects[0].ValueB = CryptoHelper.HexToBytes(value);
				snmpManager.Objects[0].ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;

				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
					Result = Result + "<ACTION oid=\"1\" value=\"Set\" units=\"\" command=\"" + 
						oid + "\" commandvalue=\"" + OidNames.GetOIDName(oid) + "\" data=\"" + value + "\" type=\"" + 
						snmpManager.Objects[0].TypeString + "\"></ACTION>\r\n\r\n";
					
					//output the data to our textbox.
					if (!suppressOutput)
					{
						outputBox.AppendText(Result);
					}
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
				

				return true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}
		
		
		/// <summary>
		/// Sends one octet-string Set from bytes the caller already holds, so no text conversion
		/// happens before sending.
		/// </summary>
		private bool SetBytesValue(string ipAddress, string oid, byte[] value)
		{
			string s;
			string Result = "";

			
			try
			{
				s = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(s, true))
				{
					MessageBox.Show(ResourceStrings.LookupString(169957) + s, ResourceStrings.LookupString(169884),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = ipAddress;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oid));
				// The caller's array is assigned directly as the binding's byte value.
				snmpManager.Objects[0].ValueB = value;
				snmpManager.Objects[0].ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;

				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
					// The log shows the sent bytes as Base64, because raw bytes cannot go straight
					// into the record text.
					string data = InputValidator.ConvertBytesToBase64String(value);

					// The record is put together from numbered resource strings around the OID,
					// its name, the Base64 data and the reported type.
					Result = Result + ResourceStrings.LookupString(169892) + oid + ResourceStrings.LookupString(169906) +
						OidNames.GetOIDName(oid) + ResourceStrings.LookupString(169911) + data + ResourceStrings.LookupString(169906) + 
						snmpManager.Objects[0].TypeString + ResourceStrings.LookupString(169915);
					
					//output the data to our textbox.
					if (!suppressOutput)
					{
						outputBox.AppendText(Result);
					}

					return true;
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show(ResourceStrings.LookupString(169919) + ipAddress + ResourceStrings.LookupString(169819) + err.Message,
						ResourceStrings.LookupString(169816), MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show(ResourceStrings.LookupString(169826) + ipAddress + ResourceStrings.LookupString(169819) + err.Message,
						ResourceStrings.LookupString(169816), MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}
		
		
		/// <summary>
		/// Sends an SNMP Set Request Multiple.
		/// </summary>
		private bool SetObjectValues(string ipAddress, string[] oids, string[] values, 
			nsoftware.IPWorksSNMP.SNMPObjectTypes[] objTypes)
		{
			string directory;
			string Result = "";
			string s;
			

			try
			{
				directory = NetworkHelper.CheckSNMPVersion();

				if (!NetworkHelper.IsNullOrEmpty(directory, true))
				{
					MessageBox.Show("SNMP Message not sent.\r\n" + directory, "Send SNMP",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				snmpManager.RemoteHost = ipAddress;
				
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();
				// oids, values and objTypes are parallel arrays indexed by i. values and objTypes
				// must be at least as long as oids.
				for (int i = 0; i < oids.Length; i++)
				{
					// Opaque entries carry Base64 text. An empty value skips the entry entirely,
					// so no binding and no record is made for it.
					if (objTypes[i] == nsoftware.IPWorksSNMP.SNMPObjectTypes.otOpaque)
					{
						if (values[i] == "")
						{
							continue;
						}
						
						// This writes into the caller's objTypes array, so after the call that
						// entry reads as OctetString.
						objTypes[i] = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;
						
						s = values[i];
						// Invalid Base64 in any opaque entry aborts the whole call before anything
						// is sent, including entries already added.
						if (!InputValidator.CheckBase64String(s))
						{
							return false;
						}
						
						byte[] bts = InputValidator.ConvertBase64StringToBytes(s);

						snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oids[i]));
						// Skipped entries make the manager's position differ from i. For example,
						// with three OIDs where the second is opaque and empty, the third lands at
						// index 1, so the last added position is used.
						int index = snmpManager.Objects.Count - 1;
						snmpManager.Objects[index].ValueB = bts;
						snmpManager.Objects[index].ObjectType = objTypes[i];
												
						// Records are collected while building but appended only after the Set
						// succeeds.
						Result = Result + ResourceStrings.LookupString(169789) + 
							oids[i] + "\" commandvalue=\"" + OidNames.GetOIDName(oids[i]) + "\" data=\"" + 
							values[i] + "\" type=\"" + snmpManager.Objects[index].TypeString + "\"></ACTION>\r\n\r\n";
						
					}
					else
					{
						snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject(oids[i]));
						int index = snmpManager.Objects.Count - 1;
						snmpManager.Objects[index].Value = values[i];
						snmpManager.Objects[index].ObjectType = objTypes[i];	
						
						Result = Result + ResourceStrings.LookupString(169789) + 
							oids[i] + "\" commandvalue=\"" + OidNames.GetOIDName(oids[i]) + "\" data=\"" + 
							values[i] + "\" type=\"" + snmpManager.Objects[index].TypeString + "\"></ACTION>\r\n\r\n";
					}
				}
				
				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					// All built bindings go out together in one Set request.
					snmpManager.SendSetRequest();
					
					if (CheckSnmpManagerError())
					{
						return false;
					}
					
					//output the data to our textbox.
					if (!suppressOutput)
					{
						outputBox.AppendText(Result);
					}
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}

				return true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}

		
		/// <summary>
		/// Validates the inputs, then looks up the charger in deviceRegistry and writes settings
		/// only for the entry whose Id matches serialNum. All bindings go in one Set request.
		/// </summary>
		private bool WriteChargerSettingsAtIndex(string ipAddress, string serialNum, string channel,
			string friendlyName, string encryptionKey, string chargeLevelPercent, ushort enable)
		{
			try
			{
				int val;
				// channel must parse as an integer and lie in 0 to 255. The original text, not the
				// parsed number, is what gets sent.
				if (!int.TryParse(channel, out val))
				{
					System.Windows.Forms.DialogResult result = MessageBox.Show("Error setting Charger Table Information: " + channel, 
									"Set Request Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				if (val < 0 || val > 255)
				{
					MessageBox.Show("Target channel number is out of range: " + (val + 1).ToString(), "Set Request Table",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				// verify the key.
				if (!CryptoHelper.IsValidKey(encryptionKey))
				{
					// IsValidKey failing returns false with no message from this method.
					return false;
				}

				int iLevelPercent;
				// chargeLevelPercent must pass TryParsePort. As with channel, the text itself is
				// what gets sent.
				if (!CryptoHelper.TryParsePort(chargeLevelPercent, out iLevelPercent))
				{
					return false;
				}

				// enable may only be 0 or 1.
				if (enable < 0 || enable > 1)
				{
					MessageBox.Show("Device enable is invalid: " + enable.ToString(), "Set Request Table",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				} 
				
				// make sure the host is a charger. 
				Cursor.Current = Cursors.WaitCursor;
				// These methods skip CheckSNMPVersion and do not assign Timeout.
				snmpManager.RemoteHost = ipAddress;
			
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();

				int size;
				int index;
				ExtendedDevice pDeviceInfo;
				// The target must be registered in deviceRegistry and be of Kind Charger before
				// any binding is built.
				if (!deviceRegistry.TryGetDevice(ipAddress, out pDeviceInfo) || pDeviceInfo == null)
				{
					MessageBox.Show("Error setting Charger Table Information.\r\nUnknown host = " + ipAddress, 
									"Set Request Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				if (pDeviceInfo.Kind != BoltConfig.Devices.DeviceType.Charger)
				{
					MessageBox.Show("Error setting Charger Table Information.\r\nTarget device not a Charger: " + ipAddress, 
									"Set Request Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// index never changes inside the loop, so every two-part suffix ends in .1. When
				// no entry matches, Objects stays empty.
				size = 1;
				index = 0;
				// Entries of the registered device are read through a cast to global::Device.
				// PocketTransmitter and Handheld entries are skipped, as is any entry whose Id
				// differs from serialNum.
				foreach (DeviceRecord pChannel in ((global::Device)pDeviceInfo).Entries.Values)
				{
					if (pChannel.Kind == BoltConfig.Devices.DeviceType.PocketTransmitter || pChannel.Kind == BoltConfig.Devices.DeviceType.Handheld ||
						pChannel.Id != serialNum)
					{
						continue;
					}

					// The entry's Level becomes the row suffix. For example, Level 3 gives a key
					// OID ending .9.3 and a name OID ending .11.3.1.
					size = pChannel.Level;
	  				if (encryptionKey != "")
					{
						// A 64-character key is converted from hex and sent as bytes. Any other
						// non-empty key is sent as text. An empty key adds no key binding at all.
						if (encryptionKey.Length == 64)
						{
							snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
								  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.9." + size.ToString(), 
								  ValueB = CryptoHelper.HexToBytes(encryptionKey), 
								  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});					
						}
						else
						{
							snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
								  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.9." + size.ToString(), 
									Value = encryptionKey, 
								  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});					
						}
	  				}
					
					// An empty percentage leaves out its binding. The enable, name, channel and
					// fixed-value bindings are added for every matching entry.
					if (chargeLevelPercent != "")
					{
						snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						    {Oid = "1.3.6.1.4.1.4991.2.12.17.1.10." + size.ToString(), 
						     Value = chargeLevelPercent, 
						     ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					}
	  				
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.3." + size.ToString(), 
							Value = enable.ToString(), 
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.11." + size.ToString() + "." + (index + 1).ToString(), 
						   Value = friendlyName, 
						   ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});					
					
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.12." + size.ToString() + "." + (index + 1).ToString(), 
						   Value = channel, 
						   ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					
					// Each matching entry also gets this binding with the fixed value 4 under its
					// Level suffix.
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.17.1.15." + size.ToString(), 
							Value = "4",
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
				}

				// Every binding gathered above goes out in one Set under the write community.
				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					snmpManager.SendSetRequest();
				
					if (CheckSnmpManagerError())
					{
						return false;
					}
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error); 

					return false;
				}
				
				return true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}
		
		
		/// <summary>
		/// Same validation and build order as WriteChargerSettingsAtIndex, but under another OID
		/// branch and with no serial filter.
		/// </summary>
		private bool WriteChargerSettingsByValue(string ipAddress, string channel, string friendlyName, 
			string encryptionKey, string chargeLevelPercent, ushort enable)
		{
			try
			{
				int val;
				if (!int.TryParse(channel, out val))
				{
					System.Windows.Forms.DialogResult result = MessageBox.Show("Error setting Charger Table Information: " + channel, 
									"Set Request RF Chg", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				if (val < 0 || val > 255)
				{
					MessageBox.Show("Target channel number is out of range: " + (val + 1).ToString(), "Set Request RF Chg",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				// verify the key.
				if (!CryptoHelper.IsValidKey(encryptionKey))
				{
					return false;
				}

				int iLevelPercent;
				if (!CryptoHelper.TryParsePort(chargeLevelPercent, out iLevelPercent))
				{
					return false;
				}
				
				if (enable < 0 || enable > 1)
				{
					MessageBox.Show("Device enable is invalid: " + enable.ToString(), "Set Request RF Chg",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				} 
				
				// make sure the host is a charger. 
				Cursor.Current = Cursors.WaitCursor;
				snmpManager.RemoteHost = ipAddress;
			
				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}
				
				snmpManager.Objects.Clear();

				int size;
				int index;
				ExtendedDevice pDeviceInfo;
				if (!deviceRegistry.TryGetDevice(ipAddress, out pDeviceInfo) || pDeviceInfo == null)
				{
					MessageBox.Show("Error setting Charger Table Information.\r\nUnknown host = " + ipAddress, 
									"Set Request RF Chg", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				if (pDeviceInfo.Kind != BoltConfig.Devices.DeviceType.Charger)
				{
					MessageBox.Show("Error setting Charger Table Information.\r\nTarget device not a Charger: " + ipAddress, 
									"Set Request RF Chg", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				
				size = 1;
				index = 0;
				// Every entry that is neither a PocketTransmitter nor a Handheld contributes its
				// own bindings. For example, entries with Levels 1 and 2 produce two full sets of
				// bindings in one request.
				foreach (DeviceRecord pChannel in ((global::Device)pDeviceInfo).Entries.Values)
				{
					if (pChannel.Kind == BoltConfig.Devices.DeviceType.PocketTransmitter || pChannel.Kind == BoltConfig.Devices.DeviceType.Handheld)
					{
						continue;
					}

					// As in the other method, the Level is the row suffix, and the two-part OIDs
					// end in .1 because index stays 0.
					size = pChannel.Level;
	  				if (encryptionKey != "")
					{
						if (encryptionKey.Length == 64)
						{
							snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
								  {Oid = "1.3.6.1.4.1.4991.2.12.18.1.3." + size.ToString(), 
								  ValueB = CryptoHelper.HexToBytes(encryptionKey), 
								  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});					
						}
						else
						{
							snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
								  {Oid = "1.3.6.1.4.1.4991.2.12.18.1.3." + size.ToString(), 
									Value = encryptionKey, 
								  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});					
						}
	  				}

					if (chargeLevelPercent != "")
					{
						// The OID prefix comes from a numbered resource string, with the Level
						// appended.
						snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						    {Oid = ResourceStrings.LookupString(169076) + size.ToString(), 
						     Value = chargeLevelPercent, 
						     ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					}
					
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.18.1.2." + size.ToString(), 
							Value = enable.ToString(), 
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.18.1.4." + size.ToString() + "." + (index + 1).ToString(), 
							Value = friendlyName, 
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString});

					// The channel binding's prefix is also a resource string, followed by the
					// Level and .1.
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = ResourceStrings.LookupString(170967) + size.ToString() + "." + (index + 1).ToString(), 
							Value = channel, 
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
					
					// Each contributing entry receives the fixed value 4 under its Level suffix.
					snmpManager.Objects.Add(new nsoftware.IPWorksSNMP.SNMPObject() 
						  {Oid = "1.3.6.1.4.1.4991.2.12.18.1.5." + size.ToString(), 
							Value = "4",
						  ObjectType = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger});
				}
				
				try
				{
					// use the write community string for the set request
					snmpManager.Community = Globals.SNMPCommunity_Write;

					// Exceptions from the send are caught here. A device-reported error goes
					// through CheckSnmpManagerError and returns false.
					snmpManager.SendSetRequest();
				
					if (CheckSnmpManagerError())
					{
						return false;
					}
				}
				catch (Exception err)
				{
					Cursor.Current = Cursors.Default;
					
					MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error); 
					
					return false;
				}
				
				return true;
			}
			catch (Exception err)
			{
				Cursor.Current = Cursors.Default;
				
				MessageBox.Show("Could not send SNMP to " + ipAddress + ".  " + err.Message,
						"Send SNMP", MessageBoxButtons.OK, MessageBoxIcon.Error);

				return false;
			}
		}
	}
}
