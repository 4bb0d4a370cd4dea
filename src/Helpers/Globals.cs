using System.Configuration;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;

namespace BoltConfig
{
	/// <summary>
	/// The program's settings and constants. Host addresses, URLs, broadcast addresses and ports come from the
	/// appSettings of the program's configuration file (App.config, shipped as BoltConfig.exe.config).
	/// </summary>
	internal static class Globals
	{
		#region SNMP

		/// <summary>Community of GET and WALK requests (the trap listener accepts only this one); editable at run time</summary>
		public static string SNMPCommunity_Read = "public";
		/// <summary>Community of SET requests; editable at run time</summary>
		public static string SNMPCommunity_Write = "private";

		/// <summary>SNMPv3 (USM) user of the devices</summary>
		public static string SNMPUser = "uniteadmin";
		/// <summary>SNMPv3 authentication password of SNMPUser</summary>
		public static string SNMPPassword = ConfigurationManager.AppSettings["SNMPPassword"];
		/// <summary>SNMPv3 privacy (encryption) password of SNMPUser</summary>
		public static string SNMPEncryptionPassword = ConfigurationManager.AppSettings["SNMPEncryptionPassword"];
		/// <summary>SNMPv3 authentication protocol</summary>
		public static SnmpmgrAuthenticationProtocols SNMPAuthenticationProtocol = SnmpmgrAuthenticationProtocols.authpHMACSHA96;
		/// <summary>SNMPv3 privacy protocol</summary>
		public static SnmpmgrEncryptionAlgorithms SNMPEncryptionAlgorithm = SnmpmgrEncryptionAlgorithms.encraAES;

		/// <summary>Where a broadcast GET (device search) is sent over IPv4</summary>
		public static string SNMP_IPv4_BroadcastIP = ConfigurationManager.AppSettings["SNMP_IPv4_BroadcastIP"];
		/// <summary>Where a broadcast GET (device search) is sent over IPv6</summary>
		public static string SNMP_IPv6_BroadcastIP = ConfigurationManager.AppSettings["SNMP_IPv6_BroadcastIP"];

		/// <summary>Highest slot number of a charger (slots 1..37)</summary>
		public static int maxSlots_Charger = 37;
		/// <summary>Sync difference written to a multichannel base with its ducking settings</summary>
		public static int MultiChannel_DefaultSyncDifference = 0;

		#endregion

		#region OIDs written by the node configuration (BoltConfigForm.NodeConfig.cs; the same objects as the string table's)

		public static string OID_gCmMacAdd = "1.3.6.1.4.1.4991.5.5.10.0";
		public static string OID_gCmData0 = "1.3.6.1.4.1.4991.5.5.1.10.0";
		public static string OID_gCmData1 = "1.3.6.1.4.1.4991.5.5.1.1.0";
		public static string OID_gCmData2 = "1.3.6.1.4.1.4991.5.5.2.1.1.0";
		/// <summary>Writing 1 restarts the node with the new configuration</summary>
		public static string OID_gCmSetReboot = "1.3.6.1.4.1.4991.5.5.1.2.0";
		/// <summary>Table column; the input channel id is appended</summary>
		public static string OID_gLogMsgServer = "1.3.6.1.4.1.4991.5.5.3.1.1.1.";
		/// <summary>Table column; the input channel id is appended</summary>
		public static string OID_gLogMsgPort = "1.3.6.1.4.1.4991.5.5.3.1.1.2.";
		public static string OID_gVhoDtvMacAdd = "1.3.6.1.4.1.4991.4.10.3.0";
		public static string OID_gVhoDtvRfOut = "1.3.6.1.4.1.4991.4.11.2.2.0";
		public static string OID_gVhoDtvChOut = "1.3.6.1.4.1.4991.4.10.14.0";
		public static string OID_gVhoDtvFdPLLCh1 = "1.3.6.1.4.1.4991.4.11.2.5.0";
		public static string OID_gVhoDtvFdPLLCh2 = "1.3.6.1.4.1.4991.4.11.2.10.0";

		#endregion

		#region mDNS

		/// <summary>UDP port of the mDNS multicast socket</summary>
		public static int mDNS_Port = int.Parse(ConfigurationManager.AppSettings["mDNS_Port"]);
		/// <summary>Service the mDNS PTR query asks for</summary>
		public static string mDNS_ServiceName = "_unite._udp.local";

		#endregion

		#region SSH / SFTP

		/// <summary>Remote folder of device firmware packages (zip) and of the files for the devices in a charger's slots</summary>
		public static string SSHRemoteDevicesFirmwareUpdatePath = "/update/devices";
		/// <summary>Remote folder of charger firmware</summary>
		public static string SSHRemoteChargerFirmwareUpdatePath = "/update/charger";
		/// <summary>Remote folder of charger firmware installed in one step (atomic update)</summary>
		public static string SSHRemoteChargerAtomicFirmwareUpdatePath = "/update/charger-atomic";
		/// <summary>Remote folder of base station (antenna) firmware</summary>
		public static string SSHRemoteAntennaFirmwareUpdatePath = "/update/antenna";
		/// <summary>Remote folder of base station (antenna) firmware installed in one step (atomic update)</summary>
		public static string SSHRemoteAntennaAtomicFirmwareUpdatePath = "/update/antenna-atomic";
		/// <summary>Name under which a firmware package (zip) is stored on the device</summary>
		public static string SSHRemoteFilenameFirmwareUpdateZIP = "firmware_update.zip";

		/// <summary>Ciphers offered to the device, in order of preference</summary>
		public static string SSHEncryptionAlgorithms = "aes256-ctr,aes192-ctr,aes128-ctr";
		/// <summary>Compression offered to the device</summary>
		public static string SSHCompressionAlgorithms = "none";

		private static readonly string DeviceUser = ConfigurationManager.AppSettings["DeviceUser"];
		private static readonly string DevicePassword = ConfigurationManager.AppSettings["DevicePassword"];

		/// <summary>
		/// Built-in account for file transfers to a device
		/// </summary>
		public static string GetSFTPUser(out string password)
		{
			password = DevicePassword;
			return DeviceUser;
		}

		/// <summary>
		/// Built-in account for file transfers to a device of the given kind; an unknown kind has none
		/// </summary>
		public static string GetSFTPUser(DeviceType deviceType, string deviceModel, out string password)
		{
			if (deviceType == DeviceType.Unknown)
			{
				password = "";
				return "";
			}
			return GetSFTPUser(out password);
		}

		/// <summary>
		/// Built-in account for the SSH console of a device
		/// </summary>
		public static string GetSSHUser(out string password)
		{
			return GetSFTPUser(out password);
		}

		#endregion

		#region Zip backups

		/// <summary>Name of the backup archive</summary>
		public static string zipFilename = "UniteBackup.zip";
		/// <summary>Password of a backup archive when none is typed</summary>
		public static string zipPassword = ConfigurationManager.AppSettings["ZipPassword"];
		/// <summary>Encryption of a backup archive: 3 = AES-256</summary>
		public static int zipEncryption = 3;

		#endregion

		#region Updates

		/// <summary>Folder on the update server that holds the version XML and the downloads</summary>
		public static string bdDownloadURL = ConfigurationManager.AppSettings["bdDownloadURL"];
		/// <summary>Sub-folder of the temp folder that downloads go to</summary>
		public static string localDownloadPath = "UniteDownloads";

		#endregion
	}
}
