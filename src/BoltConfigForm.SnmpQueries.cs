/*
 * Drives the form's SNMP traffic through IPWorks SNMP components. Handlers for trap-manager events
 * answer SNMPv3 security-level and password lookups from the Globals credentials and report bad
 * packets and errors. The snmpManager component sends SNMPv2c and SNMPv3 broadcasts, sorts
 * discovery replies into device types, and runs single-OID GETs against one host. The click
 * handlers, DiscoverDevices, QueryHost and SNMPGetRequest all check the active adapter IP with
 * NetworkHelper first. snmpManager is shared state: each method sets RemoteHost, Timeout, version,
 * credentials and Objects in turn, so a targeted GET sets RemoteHost, calls DiscoverDevices, then
 * replaces Objects and sends, and the Read* helpers take typed values from the manager afterwards.
 */
using System;
using System.Windows.Forms;
using nsoftware.IPWorksSNMP;
using BoltConfig.Devices;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Answers with -1 unless e.User equals Globals.SNMPUser and at least one protocol is
		/// configured. For example, auth 2 and encryption 0 gives 1, auth 2 and encryption 1 gives
		/// 2, and auth 0 and encryption 1 also gives 2.
		/// </summary>
		private void HandleUserSecurityLevel(object sender, SnmptrapmgrGetUserSecurityLevelEventArgs e)
		{
			try
			{
				if (e == null)
					return;

				e.SecurityLevel = -1;

				if (e.User == Globals.SNMPUser)
				{
					if (Globals.SNMPAuthenticationProtocol > 0)
						e.SecurityLevel = 1;

					// This check comes after the authentication check, so a configured encryption
					// algorithm overrides the value 1 and leaves 2.
					if (Globals.SNMPEncryptionAlgorithm > 0)
						e.SecurityLevel = 2;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error Replying to GetUserSecurityLevel Request: " + ex.Message, "BCWA Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Logs the request to the output view, then answers with the password for PasswordType 1
		/// (authentication) or PasswordType 2 (encryption). Only Globals.SNMPUser gets a non-empty
		/// reply.
		/// </summary>
		private void HandleUserPassword(object sender, SnmptrapmgrGetUserPasswordEventArgs e)
		{
			try
			{
				string message = "";

				if (e == null)
					return;

				if (e.PasswordType == 1)
				{
					message = string.Concat("Retrieving AuthenticationPassword for ", e.User, ". AuthProtocol Required is ", ((SnmpmgrAuthenticationProtocols)(e.Algorithm + 1)).ToString(), ".\r\n");
					// Invoke runs AppendText on the UI thread and waits for it to finish; the
					// delegate captures message.
					this.Invoke(new MethodInvoker(delegate { AppendText(message); }));
				}
				else if (e.PasswordType == 2)
				{
					message = string.Concat("Retrieving EncryptionPassword for ", e.User, ". EncryptAlgorithm Required is ", ((SnmpmgrEncryptionAlgorithms)e.Algorithm).ToString(), ".\r\n");
					this.Invoke(new MethodInvoker(delegate { AppendText(message); }));
				}

				// These defaults stay in place for any other user or any PasswordType other than 1
				// or 2.
				e.Password = "";
				e.Algorithm = -1;

				if (e.PasswordType == 1)
				{
					if (e.User == Globals.SNMPUser)
					{
						e.Password = Globals.SNMPPassword;
						// With no protocol configured, the password is still returned but
						// Algorithm stays -1.
						if (Globals.SNMPAuthenticationProtocol > 0)
							e.Algorithm = (int)Globals.SNMPAuthenticationProtocol;
					}
				}
				else if (e.PasswordType == 2)
				{
					if (e.User == Globals.SNMPUser)
					{
						e.Password = Globals.SNMPEncryptionPassword;
						if (Globals.SNMPEncryptionAlgorithm > 0)
							e.Algorithm = (int)Globals.SNMPEncryptionAlgorithm;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error Replying to GetUserPassword Request: " + ex.Message, "BCWA Get", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sets e.Report before showing the modal box, so every bad packet raises its own blocking
		/// message.
		/// </summary>
		private void HandleBadPacket(object sender, SnmptrapmgrBadPacketEventArgs e)
		{
			try
			{
				e.Report = true;
				MessageBox.Show("An Invalid Packet has been received: " + e.ErrorCode.ToString() + "\r\n" + e.ErrorDescription,
					"Invalid Packet Received", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error Processing BadPacket Event:\r\n" + ex.Message,
					"Invalid Packet Received", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void HandleTrapError(object sender, SnmptrapmgrErrorEventArgs e)
		{
			try
			{
				MessageBox.Show("A SNMP Communication Error has Occurred:\r\n" + e.Description,
					"SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error Processing SNMP Error Event:\r\n" + ex.Message,
					"SNMP Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sends a single SNMPv2c GET to the broadcast address and does not read any reply here.
		/// </summary>
		private void OnBroadcastGetClick(object sender, EventArgs e)
		{
			try
			{
				string currActiveAdapterIP = NetworkHelper.GetActiveAdapterIP();
				if (!NetworkHelper.CheckAdapterIP(currActiveAdapterIP, true))
				{
					MessageBox.Show("Adapter with active IP Address not contained in our IP Pool, skipping request. IP Address: " + currActiveAdapterIP,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				snmpManager.Timeout = 0;
				snmpManager.Objects.Clear();
				// This is the OID that QueryHost labels OID_sysDescr.
				snmpManager.Objects.Add(new SNMPObject("1.3.6.1.2.1.1.1.0", null, SNMPObjectTypes.otOctetString));
				snmpManager.Community = Globals.SNMPCommunity_Read;
				if (snmpManager.SNMPVersion != SnmpmgrSNMPVersions.snmpverV2c)
					snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV2c;

				if (NetworkHelper.IsIPv6ForDevice())
				{
					snmpManager.RemoteHost = Globals.SNMP_IPv6_BroadcastIP;
				}
				else
				{
					snmpManager.RemoteHost = Globals.SNMP_IPv4_BroadcastIP;
				}
				// RequestId is read before the send and stored in the shared lastRequestId field.
				lastRequestId = snmpManager.RequestId;
				snmpManager.SendGetRequest();
			}
			catch (Exception ex)
			{
				// Only a SocketException wrapped as the inner exception gets the network message,
				// and code 10049 adds the hint to check IP address properties. Every other failure
				// gets the generic box.
				if (ex.InnerException is System.Net.Sockets.SocketException)
				{
					var socketException = ex.InnerException as System.Net.Sockets.SocketException;
					if (socketException.ErrorCode == 10049)
					{
						MessageBox.Show("A Network Communication Error Has Occured (check IP address properties): " + socketException.ErrorCode.ToString() + "\r\n" + socketException.Message,
							"Network Communication Error Detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show("A Network Communication Error Has Occured: " + socketException.ErrorCode.ToString() + "\r\n" + socketException.Message,
							"Network Communication Error Detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show("Error sending SNMP GET request:\r\n" + ex.Message,
						"SNMP Error");
				}
			}

			// Runs after a successful send or any caught exception, but not after the
			// adapter-check return.
			snmpManager.Timeout = 10;
			if (snmpV3Check.Checked)
			{
				snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV3;
			}
		}

		/// <summary>
		/// Sends an SNMPv3 broadcast with no user and blank credentials. HandleDiscoveryResponse
		/// accepts replies only while the sender's User is blank, which matches this state. The
		/// blank V3 settings remain afterwards until DiscoverDevices reloads them.
		/// </summary>
		private void OnBroadcastV3GetClick(object sender, EventArgs e)
		{
			try
			{
				string currActiveAdapterIP = NetworkHelper.GetActiveAdapterIP();
				if (!NetworkHelper.CheckAdapterIP(currActiveAdapterIP, true))
				{
					MessageBox.Show("Adapter with active IP Address not contained in our IP Pool, skipping discovery. IP Address: " + currActiveAdapterIP,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV3;
				snmpManager.User = "";
				snmpManager.AuthenticationPassword = "";
				snmpManager.EncryptionPassword = "";
				snmpManager.EncryptionAlgorithm = 0;
				snmpManager.AuthenticationProtocol = 0;
				snmpManager.Timeout = 0;

				// The Objects list is cleared, so this request carries no variable bindings.
				snmpManager.Objects.Clear();

				if (NetworkHelper.IsIPv6ForDevice())
				{
					snmpManager.RemoteHost = Globals.SNMP_IPv6_BroadcastIP;
				}
				else
				{
					snmpManager.RemoteHost = Globals.SNMP_IPv4_BroadcastIP;
				}

				lastRequestId = snmpManager.RequestId;
				snmpManager.SendGetRequest();
			}
			catch (Exception ex)
			{
				if (ex.InnerException is System.Net.Sockets.SocketException)
				{
					var socketException = ex.InnerException as System.Net.Sockets.SocketException;

					if (socketException.ErrorCode == 10049)
					{
						MessageBox.Show("A Network Communication Error Has Occured (check IP address properties): " + socketException.ErrorCode.ToString() + "\r\n" + socketException.Message,
							"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show("A Network Communication Error Has Occured: " + socketException.ErrorCode.ToString() + "\r\n" + socketException.Message,
							"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show("Error SNMP Set-Discover: " + ex.Message,
						"SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			//Reset SendTimeout
			snmpManager.Timeout = 10;
		}

		private void HandleDiscoveryRequest(object sender, SnmpmgrDiscoveryRequestEventArgs e)
		{
			try
			{
				MessageBox.Show("Discovery Request Received: " + e.SourceAddress);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error With SNMP Discovery Request:\r\n" + ex.Message,
					"SNMP Discovery Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sorts SNMPv3 discovery replies into device types by engine ID and queues a device-list
		/// update. It only acts when the sending manager's User is blank and the reply has
		/// SecurityLevel 0 and a blank user.
		/// </summary>
		private void HandleDiscoveryResponse(object sender, SnmpmgrDiscoveryResponseEventArgs e)
		{
			DeviceType deviceType;

			try
			{
				Snmpmgr snmpobj = sender as Snmpmgr;
				if ((snmpobj != null) && (sender as Snmpmgr).User == "" && e != null)
				{
					// Only 27-character engine IDs are examined. Substring(15, 8) takes characters
					// 15 to 22 (zero-based), and that slice is what the case labels are compared
					// with.
					if (e.SecurityLevel == 0 && e.User == "" && e.EngineId.Length == 27)
					{
						deviceType = DeviceType.Unknown;
						{
							string engineId = e.EngineId.Substring(15, 8);
							switch (engineId)
							{
								case "00A20885":
								case "0088004B":
									deviceType = DeviceType.Stationary;
									break;

								case "0098003B":
								case "0098021B":
									deviceType = DeviceType.Multichannel;
									break;

								case "00880042":
								case "00A2026E":
								case "00920044":
									deviceType = DeviceType.Charger;
									break;

								// An unmatched slice returns without queuing anything, so only
								// recognised device types reach
								// UpdateDeviceList_DiscoveryResponse.
								default:
									deviceType = DeviceType.Unknown;
									return;
							}

							// BeginInvoke queues the update on the UI thread without waiting; the
							// delegate captures e and deviceType.
							BeginInvoke(new MethodInvoker(delegate { UpdateDeviceList_DiscoveryResponse(e, deviceType); }));
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error processing SNMP Discovery Response:\r\n" + ex.Message,
					"SNMP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// On any exception this returns an empty string with no log entry, so an empty result
		/// cannot be told apart from a failure.
		/// </summary>
		private string GetSnmpValue(string OID)
		{
			string value = "";

			try
			{
				value = snmpManager.Value(OID);
			}
			catch (Exception)
			{
				//do nothing
			}

			return value;
		}

		/// <summary>
		/// Like GetSnmpValue, but a failure is written to eventLog with the OID's id string, its
		/// name and the host. The method still returns an empty string.
		/// </summary>
		private string ReadStringValue(string OID)
		{
			string value = "";
			string tmpIP = "";

			try
			{
				// RemoteHost is captured first so the log entry names the host even if Value
				// throws.
				tmpIP = snmpManager.RemoteHost;
				value = snmpManager.Value(OID);
			}
			catch (Exception ex)
			{
				string tmpExceptionText = "snmp GET Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) + 
											"), exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, 
										tmpExceptionText, 
										MyEventlogForm.EventLogForm.EventlogSource.SNMP, 
										OidNames.GetOID_Name(OID), 
										tmpIP);
			}

			return value;
		}

		/// <summary>
		/// Sends no request. It scans the Objects left by the last operation and returns the ValueB
		/// of the matching Oid. If several match, the last one wins; if none match, it returns
		/// null.
		/// </summary>
		private byte[] ReadBytesValue(string OID)
		{
			byte[] value = null;
			string tmpIP = "";

			try
			{
				tmpIP = snmpManager.RemoteHost;
				int i = 0;
				while (i < snmpManager.Objects.Count)
				{
					if (snmpManager.Objects[i].Oid == OID)
					{
						value = snmpManager.Objects[i].ValueB;
					}
					i++;
				}
			}
			catch (Exception ex)
			{
				string tmpExceptionText = "snmp GET Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							", exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error,
										tmpExceptionText,
										MyEventlogForm.EventLogForm.EventlogSource.SNMP,
										OidNames.GetOID_Name(OID),
										tmpIP);
			}

			return value;
		}

		/// <summary>
		/// Fetches and converts in two separately logged stages and returns null if either fails,
		/// so callers can tell a failure from a real 0. For example, "65535" gives 65535, "65536"
		/// or "-1" gives an OverflowException logged as Conversion Failed and returns null, and
		/// "abc" gives a FormatException.
		/// </summary>
		private ushort? ReadNullableUShort(string OID)
		{
			ushort value = 0;
			string str = "";
			string failstring;
			string tmpIP = "";

			try
			{
				tmpIP = snmpManager.RemoteHost;
				str = snmpManager.Value(OID);
			}
			catch (Exception ex)
			{
				failstring = "snmp GET Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
				return null;
			}

			try
			{
				value = System.Convert.ToUInt16(str);
			}
			catch (Exception ex)
			{
				failstring = "Conversion Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
				return null;
			}

			return value;
		}

		/// <summary>
		/// Same two stages as ReadNullableUShort, but any failure yields 0, so a returned 0 may
		/// mean an error.
		/// </summary>
		private ushort ReadUShort(string OID)
		{
			ushort value = 0;
			string str = "";
			string failstring;
			string tmpIP = "";

			try
			{
				tmpIP = snmpManager.RemoteHost;
				str = snmpManager.Value(OID);
			}
			catch (Exception ex)
			{
				failstring = "snmp GET Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
				return 0;
			}

			try
			{
				value = System.Convert.ToUInt16(str);
			}
			catch (Exception ex)
			{
				failstring = "Conversion Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
			}

			return value;
		}

		/// <summary>
		/// Signed variant: "-5" gives -5, while "40000" overflows Int16, is logged, and returns 0.
		/// </summary>
		private short ReadShort(string OID)
		{
			short value = 0;
			string str = "";
			string failstring;
			string tmpIP = "";

			try
			{
				tmpIP = snmpManager.RemoteHost;
				str = snmpManager.Value(OID);
			}
			catch (Exception ex)
			{
				failstring = "snmp GET Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
				return 0;
			}

			try
			{
				value = System.Convert.ToInt16(str);
			}
			catch (Exception ex)
			{
				failstring = "Conversion Failed! OID: " + OID + " (" + OidNames.GetOID_IdString(OID) +
							") , exception: " + ex.Message;
				eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Error, failstring, MyEventlogForm.EventLogForm.EventlogSource.SNMP, OidNames.GetOID_Name(OID), tmpIP);
			}

			return value;
		}

		/// <summary>
		/// Prepares snmpManager for the host already in RemoteHost. It clears Objects and picks V3
		/// or v2c from the checkbox. For V3 it loads the Globals credentials and runs Discover
		/// against that host; for v2c it sends nothing and returns true. It returns false after any
		/// shown error.
		/// </summary>
		private bool DiscoverDevices()
		{
			string currActiveAdapterIP;
			string lastSNMPDeviceIP = "";

			try
			{
				currActiveAdapterIP = NetworkHelper.GetActiveAdapterIP();
				if (!NetworkHelper.CheckAdapterIP(currActiveAdapterIP, true))
				{
					MessageBox.Show("Adapter with active ip is not in our ip table, skipping scan. Active ip: " + currActiveAdapterIP,
						"Device Scanner", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				snmpManager.Objects.Clear();
				// RemoteHost is read up front so every error message and log entry can name the
				// host.
				lastSNMPDeviceIP = snmpManager.RemoteHost;
				if (snmpV3Check.Checked)
				{
					snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV3;
				}
				else
				{
					snmpManager.SNMPVersion = SnmpmgrSNMPVersions.snmpverV2c;
				}

				if (snmpManager.SNMPVersion == SnmpmgrSNMPVersions.snmpverV3)
				{
					snmpManager.User = Globals.SNMPUser;
					snmpManager.AuthenticationPassword = Globals.SNMPPassword;
					snmpManager.AuthenticationProtocol = Globals.SNMPAuthenticationProtocol;
					snmpManager.EncryptionPassword = Globals.SNMPEncryptionPassword;
					snmpManager.EncryptionAlgorithm = Globals.SNMPEncryptionAlgorithm;

					try
					{
						// The read community is set on the V3 path as well, before Discover.
						snmpManager.Community = Globals.SNMPCommunity_Read;
						snmpManager.Discover();
						return true;
					}
					catch (Exception ex)
					{
						// The cursor is reset here because QueryHost and SNMPGetRequest switch to
						// the wait cursor before calling this method.
						Cursor.Current = Cursors.Default;
						if (ex is IPWorksSNMPException)
						{
							// IPWorks error code 201 gets a warning box plus an event-log entry
							// (only when eventLog exists). Other codes and other exception types
							// get the generic error box.
							if (((IPWorksSNMPException)ex).Code == 201)
							{
								if (eventLog != null)
									eventLog.Add(MyEventlogForm.EventLogForm.EventlogType.Warning, "SNMPv3 Discover Error", MyEventlogForm.EventLogForm.EventlogSource.SNMP, "BCP_standard_oids", lastSNMPDeviceIP);
								MessageBox.Show("SNMPv3 discovery failed for the device at IP address \"" + lastSNMPDeviceIP + "\":\r\n\r\n" + ex.Message, "Device Scanner", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								MessageBox.Show("The below error was encountered reading parameters from the device at IP address \"" + lastSNMPDeviceIP + "\".\r\n\r\n" + ex.Message, "BCWA Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						else
						{
							MessageBox.Show("The below error was encountered reading parameters from the device at IP address \"" + lastSNMPDeviceIP + "\".\r\n\r\n" + ex.Message, "BCWA Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("The below error was encountered reading parameters from the device at IP address \"" + lastSNMPDeviceIP + "\".\r\n\r\n" + ex.Message, "BCWA Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Reads one OID from one host and appends the formatted result to outputBox unless
		/// suppressOutput is set. The order is: adapter check, RemoteHost and a 5-second Timeout,
		/// DiscoverDevices, a fresh Objects list, then the send.
		/// </summary>
		private bool QueryHost(string remoteHost, string getOID)
		{
			try
			{
				string tmpCurrActiveAdapterIP = NetworkHelper.GetActiveAdapterIP();
				if (!NetworkHelper.CheckAdapterIP(tmpCurrActiveAdapterIP, true))
				{
					MessageBox.Show("Adapter with active IP Address not contained in our IP Pool, skipping query. IP Address: " + tmpCurrActiveAdapterIP,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;

				snmpManager.RemoteHost = remoteHost;
				// Timeout is set before DiscoverDevices so that Discover also uses it, and it
				// stays at 5 afterwards.
				snmpManager.Timeout = 5;

				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}

				snmpManager.Objects.Clear();
				snmpManager.Objects.Add(new SNMPObject(getOID));

				try
				{
					snmpManager.Community = Globals.SNMPCommunity_Read;
					snmpManager.SendGetRequest();
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Error with SNMP GET request to device " + remoteHost + "\r\n" + ex.Message,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				string output = "";
				// ErrorStatus is one manager-wide value, so when it is non-zero every object in
				// the list gets its own error box.
				for (int objCnt = 0; objCnt < snmpManager.Objects.Count; objCnt++)
				{
					string objectOid = snmpManager.Objects[objCnt].Oid;
					string tmpOidString = "";
					string responseValue = "";

					if (objectOid == "1.3.6.1.2.1.1.1.0")
						tmpOidString = "OID_sysDescr";

					if (objectOid == "1.3.6.1.2.1.1.5.0")
						tmpOidString = "OID_sysName";

					if (snmpManager.ErrorStatus == 0)
					{
						responseValue = snmpManager.Objects[objCnt].Value;
						string responseValueType = snmpManager.Objects[objCnt].TypeString;
						// Produces a line such as "1. OID_sysDescr [1.3.6.1.2.1.1.1.0] (id): value
						// Type: type". The label is empty for any OID other than the two matched
						// above.
						output = output + (objCnt + 1).ToString() + ". " + tmpOidString + " [" + objectOid + "] (" + OidNames.GetOID_IdString(objectOid) + "): " + responseValue + " Type: " + responseValueType + "\r\n";
					}
					else
					{
						string response = snmpManager.ErrorStatus.ToString() + ", " + snmpManager.ErrorDescription;
						response = objectOid + " : " + tmpOidString + "\r\n" + response;
						MessageBox.Show("snmp GET Failed! Properties OID: " + remoteHost + "\r\n" + response, "Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// Returns true once the GET was sent, even when the agent reported an error
				// status; that error appears only in a message box.
				if (!suppressOutput)
					outputBox.AppendText(output);

				Cursor.Current = Cursors.Default;
				return true;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error with SNMP GET request to device " + remoteHost + "\r\n" + ex.Message,
					"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Runs the same sequence as QueryHost, but returns the value through valueRead instead of
		/// writing to outputBox.
		/// </summary>
		public bool SNMPGetRequest(string remoteHost, string getOID, out string valueRead)
		{
			try
			{
				valueRead = "";

				string tmpCurrActiveAdapterIP = NetworkHelper.GetActiveAdapterIP();
				if (!NetworkHelper.CheckAdapterIP(tmpCurrActiveAdapterIP, true))
				{
					MessageBox.Show("Adapter with active IP Address not contained in our IP Pool, skipping scan. IP Address: " + tmpCurrActiveAdapterIP,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					valueRead = "";
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;

				snmpManager.RemoteHost = remoteHost;
				snmpManager.Timeout = 5;

				if (!DiscoverDevices())
				{
					Cursor.Current = Cursors.Default;
					return false;
				}

				snmpManager.Objects.Clear();
				snmpManager.Objects.Add(new SNMPObject(getOID));

				try
				{
					snmpManager.Community = Globals.SNMPCommunity_Read;
					snmpManager.SendGetRequest();
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Error with SNMP GET request to device " + remoteHost + "\r\n" + ex.Message,
						"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					valueRead = "";
					return false;
				}

				for (int objCnt = 0; objCnt < snmpManager.Objects.Count; objCnt++)
				{
					string objectOid = snmpManager.Objects[objCnt].Oid;
					string tmpOidString = "";

					if (objectOid == "1.3.6.1.2.1.1.1.0")
						tmpOidString = "OID_sysDescr";

					if (objectOid == "1.3.6.1.2.1.1.5.0")
						tmpOidString = "OID_sysName";

					if (snmpManager.ErrorStatus == 0)
					{
						string responseValue = snmpManager.Objects[objCnt].Value;
						string responseValueType = snmpManager.Objects[objCnt].TypeString;
						valueRead = responseValue;
					}
					else
					{
						valueRead = "";

						string response = snmpManager.ErrorStatus.ToString() + ", " + snmpManager.ErrorDescription;
						response = objectOid + " : " + tmpOidString + "\r\n" + response;
						MessageBox.Show("snmp GET Failed! Properties OID: " + remoteHost + "\r\n" + response, "Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				Cursor.Current = Cursors.Default;

				return true;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error with SNMP GET request to device " + remoteHost + "\r\n" + ex.Message,
					"Network Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				valueRead = "";
				return false;
			}
		}
	}
}
