using System.IO;

namespace BoltConfig
{
	/// <summary>
	/// Texts of the main window's firmware update, device list and backup archive (BoltConfigForm.FirmwareUpdate.cs).
	/// IMAGE_KEY_* are the keys of the device images in the device list's ImageList; Label_IP is the model/mode code
	/// "device address is in SerialNumber".
	/// </summary>
	internal static class Resource
	{
		/// <summary>
		/// Every property here returns a fixed literal and keeps no state, so reading them
		/// repeatedly or in any order is harmless. This one starts with a period and a line break,
		/// so it ends the sentence it is appended to and puts the question on a new line.
		/// </summary>
		internal static string Comma_FirmwareUpload_Text { get { return ".\r\nStop the firmware upload?"; } }
		/// <summary>
		/// Starts with a space because the text is appended directly after a path or file name.
		/// </summary>
		internal static string DoesNotExitIn { get { return " does not exist in the file system."; } }
		/// <summary>
		/// Has dots at both ends, so it goes inside a file name between two other parts rather than
		/// at the end.
		/// </summary>
		internal static string Extension_AtomicZip { get { return ".atomic.update."; } }
		internal static string Extension_Bin { get { return ".bin"; } }
		internal static string Extension_Zip { get { return ".zip"; } }
		internal static string ID_Default { get { return "0.00"; } }
		/// <summary>
		/// These keys must match the keys given to the images when the ImageList is filled, or the
		/// list item shows no picture.
		/// </summary>
		internal static string IMAGE_KEY_ADR { get { return "ADR"; } }
		internal static string IMAGE_KEY_B { get { return "B"; } }
		internal static string IMAGE_KEY_HHM { get { return "HHM"; } }
		internal static string IMAGE_KEY_MM { get { return "MM"; } }
		/// <summary>
		/// The key this returns is "MULTI", not the property name.
		/// </summary>
		internal static string IMAGE_KEY_MUTIICON { get { return "MULTI"; } }
		internal static string IMAGE_KEY_PR { get { return "PR"; } }
		internal static string IMAGE_KEY_PT { get { return "PT"; } }
		internal static string IMAGE_KEY_STATIONARYICON { get { return "STATIONARY"; } }
		internal static string Label_Backup_Exception { get { return "Creating the backup archive failed: "; } }
		internal static string Label_Backupfile { get { return "Backup file "; } }
		internal static string Label_Bracket_Close { get { return ")"; } }
		/// <summary>
		/// Has a leading space and no trailing one. Together with Label_Bracket_Close it gives
		/// "name (detail)".
		/// </summary>
		internal static string Label_Bracket_Open { get { return " ("; } }
		internal static string Label_Chargers { get { return "Chargers: "; } }
		internal static string Label_Comma { get { return ", "; } }
		internal static string Label_Compress { get { return "Backup archive created: "; } }
		internal static string Label_DoesNotExist { get { return " does not exist."; } }
		internal static string Label_FirmwareUpdate { get { return "Firmware updates are not supported for the device type "; } }
		internal static string Label_Handheldmics { get { return "Handheld mics: "; } }
		internal static string Label_Inclusionboundarys { get { return "Boundary mics: "; } }
		internal static string Label_IP { get { return "1"; } }
		internal static string Label_Micunits { get { return "Mic units: "; } }
		internal static string Label_Multichans { get { return "Multichannel bases: "; } }
		internal static string Label_NoFilename { get { return "No firmware file is selected."; } }
		internal static string Label_Path_ERROR { get { return "Path Error"; } }
		/// <summary>
		/// Unlike the other properties, this is computed from the running platform on each call. On
		/// Windows it is a backslash.
		/// </summary>
		internal static string Label_PathSeparator { get { return Path.DirectorySeparatorChar.ToString(); } }
		internal static string Label_Pocketreceivers { get { return "Pocket receivers: "; } }
		internal static string Label_Pockettransmitters { get { return "Pocket transmitters: "; } }
		internal static string Label_Stationarychans { get { return "Stationary bases: "; } }
		internal static string Label_UpdateFile { get { return "Update file "; } }
		internal static string MainForm_Caption_Bolt { get { return "Unite Manager"; } }
		internal static string MainForm_Caption_Evolve_Toolkit { get { return "Unite Manager - Firmware Update"; } }
		/// <summary>
		/// Filter texts use the dialog format "description|pattern". The pipe separates the two
		/// parts, so a description must not contain one.
		/// </summary>
		internal static string MainForm_FilterText_AnyFileType { get { return "All files (*.*)|*.*"; } }
		/// <summary>
		/// The pattern is *.*, so any file can be chosen whatever the description says.
		/// </summary>
		internal static string MainForm_FilterText_ZipArchive { get { return "Files to archive (*.*)|*.*"; } }
		internal static string MainForm_MSG_ConfigurationBackup_Caption { get { return "Configuration Backup"; } }
		internal static string MainForm_MSG_Device_Unsupported_Caption { get { return "Device Not Supported"; } }
		internal static string MainForm_MSG_DeviceList_Exception_Prefix { get { return "Error while filling the device list: "; } }
		internal static string MainForm_MSG_Error_Caption { get { return "Error"; } }
		internal static string MainForm_MSG_FileBrowser_ApproveUploadExtension_Text { get { return "Only firmware files (.bin) can be uploaded: "; } }
		/// <summary>
		/// Ends in ": " with nothing after it, so a name or detail is appended.
		/// </summary>
		internal static string MainForm_MSG_FileBrowser_ChecksumError_Text { get { return "Firmware package: "; } }
		internal static string MainForm_MSG_FileBrowser_Exception_Prefix { get { return "Error while checking the firmware file: "; } }
		internal static string MainForm_MSG_FileBrowser_InvalidFile_Text { get { return " is not a valid firmware package."; } }
		internal static string MainForm_MSG_FirmwareUplad_NoDevicesSelected { get { return "No device is selected for the firmware update."; } }
		internal static string MainForm_MSG_FirmwareUpload_Error_Prefix { get { return "The firmware update failed: "; } }
		internal static string MainForm_MSG_FirmwareUpload_Finished { get { return "The firmware upload is finished. The devices restart to install the update."; } }
		internal static string MainForm_MSG_FirmwareUpload_Finished_NoReboot { get { return "The firmware upload is finished. Restart the base stations to install the update."; } }
		/// <summary>
		/// Has spaces at both ends because text is placed before and after it.
		/// </summary>
		internal static string MainForm_MSG_FirmwareUpload_NoDevices_Text { get { return " contains no firmware for the device group "; } }
		internal static string MainForm_MSG_FirmwareUpload_NoFile { get { return "Select a firmware file and a device group first."; } }
		internal static string MainForm_MSG_FirmwareUpload_UnknownDeviceType_Text { get { return "Select the device group to update."; } }
		/// <summary>
		/// The version shown in the About text is fixed here and is not read from the assembly.
		/// </summary>
		internal static string MainForm_MSG_HelpAbout { get { return "Unite Manager 1.6\r\nConfiguration tool for Unite wireless devices."; } }
		internal static string MainForm_MSG_HelpAbout_Exception_Prefix { get { return "Error while showing the program information: "; } }
		internal static string MainForm_MSG_Warning_Caption { get { return "Warning"; } }
		internal static string MainForm_ProgressText_Failed { get { return "Failed"; } }
		internal static string MainForm_ProgressText_Started { get { return "Started"; } }
		internal static string MainForm_ProgressText_Success { get { return "Done"; } }
		internal static string MainForm_ProgressText_WaitingStart { get { return "Waiting"; } }
		internal static string Title_Compress { get { return "Backup Archive"; } }
		internal static string Via_ADAPTER { get { return " (via charger)"; } }
	}
}
