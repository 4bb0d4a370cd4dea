/*
 * Picks, extracts and checks zip archives for the form, and sets the data paths used elsewhere.
 * The static constructor builds every path from one data root and turns output logging off. The
 * click handlers share one file dialog and one archive component, and the scan helpers reuse that
 * same component. Each use sets ArchiveFile and Password before Scan or ExtractAll runs.
 * ZipComment and Files are read only after Scan, and all text written to outputBox first checks
 * suppressOutput.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using nsoftware.IPWorks;
using nsoftware.IPWorksSSH;
using nsoftware.IPWorksZip;
using StringTable = ResourceStrings;

namespace BoltConfig
{
	public partial class BoltConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Logging starts off here: suppressOutput is true, so every outputBox write in this file
		/// is skipped until other code clears it. deviceArchivePath and ExportDirectory are
		/// appended to deviceDataDir, so both sit under that folder.
		/// </summary>
		static BoltConfigForm()
		{
			suppressOutput = true;
			dataRoot = AppUtils.GetDataRoot();
			defaultDirectory = dataRoot + StringTable.LookupString(154291);
			configPath = dataRoot + StringTable.LookupString(154299);
			cachePath = dataRoot + StringTable.LookupString(154177);
			deviceDataDir = dataRoot + StringTable.LookupString(154180);
			deviceArchivePath = deviceDataDir + StringTable.LookupString(154198);
			ExportDirectory = deviceDataDir + StringTable.LookupString(154215);
			activeDeviceName = "";
			activeDeviceFile = "";
		}

		private void ExtractArchiveClick(object sender, System.EventArgs e)
		{
			try {
				openFileDialog.Multiselect = false;
				openFileDialog.FileName = "";
				openFileDialog.InitialDirectory = defaultDirectory;
				openFileDialog.Filter = "Compressed Files vault|*.zip";
				// The dialog is shared, so the filter is cleared on cancel as well as after a
				// pick.
				if (openFileDialog.ShowDialog() != DialogResult.OK) {
					openFileDialog.Filter = "";
					return;
				}
				
				string selectedFile = openFileDialog.FileName;
				openFileDialog.Filter = "";
				if (!File.Exists(selectedFile)) {
					MessageBox.Show("The File " + selectedFile + " does not exist.", "File Missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				archive.ArchiveFile = selectedFile;
				// A non-empty password box wins over Globals.zipPassword, and the same rule is
				// repeated in both scan helpers.
				if (passwordBox.Text != "") {
					archive.Password = passwordBox.Text;
				} else {
					archive.Password = Globals.zipPassword;
				}
				// Entries are written into the folder that holds the zip itself, not into the
				// app's data folders.
				archive.ExtractToPath = Path.GetDirectoryName(selectedFile);
				archive.ExtractAll();
				MessageBox.Show("The extraction completed for: " + selectedFile + " This does not download the zip to the app.", "Extraction Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			} catch (System.Exception ex) {
				MessageBox.Show("ExtractAll failed with error: " + ex.Message, "Extraction Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void VerifyArchiveClick(object sender, System.EventArgs e)
		{
			try {
				openFileDialog.Multiselect = false;
				openFileDialog.FileName = "";
				openFileDialog.InitialDirectory = defaultDirectory;
				openFileDialog.Filter = "Zip Files|*.zip";
				if (openFileDialog.ShowDialog() != DialogResult.OK) {
					openFileDialog.Filter = "";
					return;
				}
				
				string selectedFile = openFileDialog.FileName;
				openFileDialog.Filter = "";
				if (!File.Exists(selectedFile)) {
					MessageBox.Show("The File " + selectedFile + " does not exist.", "Verification Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				} else {
					string checkZip;
					// On an exception, TryScanArchive shows its own error box and returns false,
					// so the user then also sees the wrong-type warning below.
					if (TryScanArchive(selectedFile, out checkZip)) {
						MessageBox.Show(Path.GetFileName(selectedFile) + " Verified.", "Verification Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
						// ZipComment still holds what the Scan inside TryScanArchive read from
						// this file, because both use the shared component.
						MessageBox.Show("The archive is: " + archive.ZipComment, "Verification Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
					} else {
						MessageBox.Show(Path.GetFileName(selectedFile) + " is not the correct type or went bad.", "Verification Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			} catch (System.Exception ex) {
				MessageBox.Show("Verify failed with error: " + ex.Message, "Verification Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns true only when an entry is named exactly "UniteRegCode.txt" and either some
		/// entry ends in ".gru" or ".grp" or the file itself is named "UnitesSecureCode.zip". All
		/// of these checks are case-sensitive. For example, "UniteRegCode.txt" with "a.grp" passes,
		/// but "UniteRegCode.txt" alone inside "other.zip" fails.
		/// </summary>
		private bool TryScanArchive(string archiveFile, out string archiveType)
		{
			bool license = false;
			bool devices = false;
			bool result = false;
			archiveType = "";
			try {
				archive.ArchiveFile = archiveFile;
				if (passwordBox.Text != "") {
					archive.Password = passwordBox.Text;
				} else {
					archive.Password = Globals.zipPassword;
				}
				archive.Scan();
				if (!suppressOutput) {
					outputBox.AppendText(archiveFile + "\r");
				}
				// With no zip comment, archiveType stays the empty string.
				if (archive.ZipComment != "") {
					archiveType = archive.ZipComment;
					if (!suppressOutput) {
						outputBox.AppendText(archive.ZipComment + "\r");
					}
				}
				for (int i = 0; i < archive.Files.Count; i++) {
					string value = archive.Files[i].DecompressedName;
					if (!suppressOutput) {
						outputBox.AppendText(value + "\r");
					}
					if (value == "UniteRegCode.txt") {
						license = true;
					}
					if (value.EndsWith(".gru") || value.EndsWith(".grp")) {
						devices = true;
					}
				}
				if (!suppressOutput) {
					outputBox.AppendText("\r");
				}
				// The file-name fallback is tried only when the license entry was found and no
				// device entry was.
				if (license && !devices) {
					if (Path.GetFileName(archiveFile).Equals("UnitesSecureCode.zip")) {
						devices = true;
					}
				}
				result = license && devices;
			} catch (System.Exception ex) {
				MessageBox.Show("TransferCheck failed with error: "+ex.Message, "Zip check Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// archiveType is reset, so a comment read before the failure is not returned.
				archiveType = "";
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Works like TryScanArchive, but a ".gru" or ".grp" entry counts only if its lowercased
		/// name matches the device type. The fallback file name here is "UniteRegCode.zip".
		/// </summary>
		private bool TryScanDeviceArchive(string archiveFile, Devices.DeviceType type, out string archiveType)
		{
			bool platform = false;
			bool search = false;
			bool result = false;
			archiveType = "";
			try {
				archive.ArchiveFile = archiveFile;
				if (passwordBox.Text != "") {
					archive.Password = passwordBox.Text;
				} else {
					archive.Password = Globals.zipPassword;
				}
				archive.Scan();
				if (!suppressOutput) {
					outputBox.AppendText(archiveFile + "\r");
				}
				if (archive.ZipComment != "") {
					archiveType = archive.ZipComment;
					if (!suppressOutput) {
						outputBox.AppendText(archive.ZipComment + "\r");
					}
				}
				for (int i = 0; i < archive.Files.Count; i++) {
					string value = archive.Files[i].DecompressedName;
					if (!suppressOutput) {
						outputBox.AppendText(value + "\r");
					}
					if (value == "UniteRegCode.txt") {
						platform = true;
					}
					// The extension test is case-sensitive, although the type tests below
					// lowercase the name. So "A.GRU" is never checked against the type.
					if (value.EndsWith(".gru") || value.EndsWith(".grp")) {
						switch (type) {
						// Charger accepts charger and rx names, so "x.rx.grp" passes for Charger
						// and PocketReceiver but fails for Multichannel.
						case Devices.DeviceType.Charger:
							if (value.ToLower().Contains(".charger.")) {
								search = true;
							} else if (value.ToLower().Contains(".rx.secure.") || value.ToLower().Contains(".rx.")) {
								search = true;
							}
							break;
						case Devices.DeviceType.Multichannel:
							if (value.ToLower().Contains(".multichannel.")) {
								search = true;
							}
							break;
						case Devices.DeviceType.Stationary:
							// Stationary also accepts multichannel entries, but Multichannel does
							// not accept stationary ones.
							if (value.ToLower().Contains(".multichannel.") || value.ToLower().Contains(".stationary.")) {
								search = true;
							}
							break;
						case Devices.DeviceType.PocketReceiver:
							if (value.ToLower().Contains(".rx.secure.") || value.ToLower().Contains(".rx.")) {
								search = true;
							}
							break;
						// Unknown and any other value never match, so these types pass only
						// through the file-name fallback.
						case Devices.DeviceType.Unknown:
							search = false;
							break;
						default:
							search = false;
							break;
						}
					}
				}
				if (!suppressOutput) {
					outputBox.AppendText("\r");
				}
				if (platform && !search) {
					if (Path.GetFileName(archiveFile).Equals("UniteRegCode.zip")) {
						search = true;
					}
				}
				result = platform && search;
			} catch (System.Exception ex) {
				MessageBox.Show("TransferPairedDevices failed with error: "+ex.Message, "Zip Not Compatible", MessageBoxButtons.OK, MessageBoxIcon.Error);
				archiveType = "";
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Invoke runs the append on the thread that owns the form's handle, and it waits until the
		/// append is done. A failure shows a message box instead of stopping the zip operation.
		/// </summary>
		private void OnZipProgress2(object sender, ZipProgressEventArgs e)
		{
			try {
				this.Invoke(new MethodInvoker(delegate {
					if (!suppressOutput) {
						this.outputBox.AppendText(e.FileName + "\r");
					}
				}));
			} catch (System.Exception ex) {
				MessageBox.Show("Failed to show data with error: " + ex.Message, "Show Data Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// These log helpers add no line break of their own, so any separator must come from the
		/// looked-up text.
		/// </summary>
		private void LogStartup()
		{
			if (!suppressOutput) {
				outputBox.AppendText(StringTable.LookupString(154226));
			}
		}

		private void LogShutdown()
		{
			if (!suppressOutput) {
				outputBox.AppendText(StringTable.LookupString(154115));
			}
		}

		private void LogRefresh()
		{
			if (!suppressOutput) {
				outputBox.AppendText(StringTable.LookupString(154124));
			}
		}
	}
}
