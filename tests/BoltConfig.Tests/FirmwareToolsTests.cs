using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksZip;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Firmware update over SFTP, the zip package tools and the SSH console, driven through the main window against
	/// the stand-in devices' sshd (each device's root is /run/boltconfig-devices/NAME inside the stand-ins).
	/// </summary>
	public class FirmwareToolsTests
	{
		private const string ChargerRoot = "/run/boltconfig-devices/charger";

		/// <summary>The checked multichannel base gets the package in its firmware folder; a package without UniteRegCode.txt is refused</summary>
		[Fact]
		public void FirmwarePackageUploadsToTheCheckedDeviceAndOneWithoutRegCodeIsRefused()
		{
			// Category 1 lists the multichannel base at this address.
			using (FormHarness h = FirmwarePage(1, "127.0.0.22"))
			{
				string package = Package("UniteRegCode.txt", "unite.multichannel.1.7.gru");
				// Same firmware entry but without UniteRegCode.txt, the file a package needs to be
				// accepted.
				string unlicensed = Package("unite.multichannel.1.7.gru");
				try
				{
					ChooseFile(h, "openFileDialog", package, "browseFirmwareButton");
					Assert.Equal(package, h.Get<TextBox>("firmwarePathBox").Text);
					h.Get<Button>("startUpdateButton").PerformClick();

					// Column 3 of a device row holds the update status: a percentage while
					// sending, then Done or Failed.
					Assert.Equal("Done", Row(h, "127.0.0.22").SubItems[3].Text);
					// The multichannel base keeps its firmware in update/antenna, while the
					// charger uses update/devices.
					Assert.True(File.ReadAllBytes(package).SequenceEqual(File.ReadAllBytes("/run/boltconfig-devices/multichannel/update/antenna/" + Path.GetFileName(package))));
					Assert.Contains(h.Boxes.Shown, box => box.Contains("The firmware upload is finished"));

					ChooseFile(h, "openFileDialog", unlicensed, "browseFirmwareButton");
					// A refused package leaves the path box empty, so Start update has nothing to
					// send.
					Assert.Equal("", h.Get<TextBox>("firmwarePathBox").Text);
					Assert.Contains(h.Boxes.Shown, box => box.EndsWith(Path.GetFileName(unlicensed) + " is not a valid firmware package."));
				}
				finally
				{
					File.Delete(package);
					File.Delete(unlicensed);
				}
			}
		}

		/// <summary>
		/// "Cancel update" while the package is sent removes it from the device and stops the update; a click while
		/// nothing is sent does not abort the next update
		/// </summary>
		[Fact]
		public void CancelUpdateAbortsTheTransferOnlyWhenTheUserAsks()
		{
			using (FormHarness h = FirmwarePage(0, "127.0.0.21"))
			{
				string package = Package("UniteRegCode.txt", "unite.charger.1.8.gru");
				string remote = ChargerRoot + "/update/devices/" + Path.GetFileName(package);
				try
				{
					ChooseFile(h, "openFileDialog", package, "browseFirmwareButton");
					// A cancel while nothing is being sent must not carry over; the following
					// update still has to finish.
					h.Get<Button>("cancelUpdateButton").PerformClick();
					h.Get<Button>("startUpdateButton").PerformClick();
					Assert.Equal("Done", Row(h, "127.0.0.21").SubItems[3].Text);
					Assert.True(File.Exists(remote));

					string seen = "";
					// Polls the status every 5 ms and cancels at the first percentage below 100%,
					// so the cancel lands mid-transfer; Stop comes first so only one click is
					// sent.
					using (Timer user = new Timer { Interval = 5 })
					{
						user.Tick += delegate
						{
							seen = Row(h, "127.0.0.21").SubItems[3].Text;
							if (seen.EndsWith("%") && seen != "100%")
							{
								user.Stop();
								h.Get<Button>("cancelUpdateButton").PerformClick();
							}
						};
						user.Start();
						// The timer can only tick during the upload because the upload keeps
						// pumping messages while it sends.
						h.Get<Button>("startUpdateButton").PerformClick();
					}
					// A seen value other than 100% shows the cancel came before the transfer
					// ended.
					Assert.NotEqual("100%", seen);
					Assert.Equal("Failed", Row(h, "127.0.0.21").SubItems[3].Text);
					// The partly sent file, which has the same name as the one from the completed
					// update, has to be gone.
					Assert.False(File.Exists(remote));
					Assert.Contains("SFTP: Upload cancelled", h.Boxes.Shown);
				}
				finally
				{
					File.Delete(package);
				}
			}
		}

		/// <summary>Files sent with "Upload files..." land in the devices folder and "Download firmware" brings one back</summary>
		[Fact]
		public void FilesUploadedFromTheConsolePageCanBeDownloadedAgain()
		{
			using (FormHarness h = new FormHarness())
			{
				// Yes answers every confirmation box, the unknown host key prompt included.
				h.Boxes.Answer = DialogResult.Yes;
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("connectTab");
				h.Get<TextBox>("sshHostBox").Text = "127.0.0.21";
				string first = Package("UniteRegCode.txt");
				string second = Package("unite.rx.1.7.grp");
				string downloaded = Path.Combine(AppUtils.GetDataRoot(), "Settings", Path.GetFileName(second));
				try
				{
					// Mono's dialog takes several files as quoted names in the file name box.
					ChooseFile(h, "sshOpenFileDialog", "\"" + first + "\" \"" + second + "\"", "uploadFilesButton");
					Assert.Contains("SFTP: Upload completed", h.Boxes.Shown);
					Assert.True(File.ReadAllBytes(first).SequenceEqual(File.ReadAllBytes(ChargerRoot + "/update/devices/" + Path.GetFileName(first))));

					h.Get<TextBox>("firmwareFileNameBox").Text = Path.GetFileName(second);
					h.Get<Button>("downloadFirmwareButton").PerformClick();
					Assert.True(File.ReadAllBytes(second).SequenceEqual(File.ReadAllBytes(downloaded)));
				}
				finally
				{
					File.Delete(first);
					File.Delete(second);
					File.Delete(downloaded);
				}
			}
		}

		/// <summary>A zip made by the tool (files, comment, password) verifies and extracts to the same files; another password fails</summary>
		[Fact]
		public void ZipMadeByTheToolVerifiesAndExtractsToTheSameFiles()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("toolsTab");
				string folder = Path.Combine(AppUtils.GetDataRoot(), "Backup");
				string[] files = { Path.Combine(folder, "UniteRegCode.txt"), Path.Combine(folder, "unite.charger.1.7.gru") };
				// The tool writes the archive into the Backup folder under Globals.zipFilename.
				string archive = Path.Combine(folder, Globals.zipFilename);
				try
				{
					File.WriteAllText(files[0], "REG-4991-0001");
					File.WriteAllText(files[1], "firmware image");
					h.Get<TextBox>("passwordBox").Text = "Zip#Test1";
					h.Get<TextBox>("commentBox").Text = "Unite charger 1.7";
					ChooseFile(h, "openFileDialog", "\"" + files[0] + "\" \"" + files[1] + "\"", "createArchiveButton");
					Assert.True(File.Exists(archive));

					ChooseFile(h, "openFileDialog", archive, "verifyArchiveButton");
					Assert.Contains("Verification Completed: " + Globals.zipFilename + " Verified.", h.Boxes.Shown);
					Assert.Contains("Verification Completed: The archive is: Unite charger 1.7", h.Boxes.Shown);

					// The originals are removed so the extract must recreate them from the
					// archive.
					foreach (string file in files)
					{
						File.Delete(file);
					}
					ChooseFile(h, "openFileDialog", archive, "extractArchiveButton");
					Assert.Equal("REG-4991-0001", File.ReadAllText(files[0]));
					Assert.Equal("firmware image", File.ReadAllText(files[1]));

					h.Get<TextBox>("passwordBox").Text = "wrong";
					ChooseFile(h, "openFileDialog", archive, "verifyArchiveButton");
					Assert.Contains("Verification Error: " + Globals.zipFilename + " is not the correct type or went bad.", h.Boxes.Shown);
				}
				finally
				{
					foreach (string file in files.Concat(new[] { archive }))
					{
						File.Delete(file);
					}
				}
			}
		}

		/// <summary>Once the user trusts the host key, commands typed or read from a script run on the device and their output shows in the console; history and Esc</summary>
		[Fact]
		public void SshCommandOutputReachesTheConsole()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("connectTab");
				TextBox console = h.Get<TextBox>("consoleBox");
				TextBox command = h.Get<TextBox>("commandBox");
				string script = Path.Combine(AppUtils.GetScriptDirectory(), "list" + Guid.NewGuid().ToString("N") + ".txt");
				try
				{
					h.Get<TextBox>("sshHostBox").Text = "127.0.0.22";
					h.Boxes.Answer = DialogResult.Yes;
					h.Get<Button>("connectButton").PerformClick();
					Assert.True(h.Get<Button>("disconnectButton").Enabled);

					// The arithmetic expands to 42 only if a shell on the device runs it; the
					// second command checks that stderr also reaches the console.
					command.Text = "echo typed-$((6*7)); echo to-stderr >&2";
					// Enter sends the command and clears the box.
					Key(command, "OnKeyPress", new KeyPressEventArgs('\r'));
					Assert.Equal("", command.Text);
					Assert.True(h.PumpUntil(() => console.Text.Contains("typed-42") && console.Text.Contains("to-stderr"), 5000), console.Text);

					command.Text = "half typed";
					Key(command, "OnKeyPress", new KeyPressEventArgs((char)27));
					Assert.Equal("", command.Text);
					// After Esc has cleared the box, Down brings back the command sent before from
					// the history.
					Key(command, "OnKeyDown", new KeyEventArgs(Keys.Down));
					Assert.Equal("echo typed-$((6*7)); echo to-stderr >&2", command.Text);

					File.WriteAllText(script, "# lists the firmware folders\nls /update\n");
					ChooseFile(h, "sshOpenFileDialog", script, "runSshScriptButton");
					Assert.True(h.PumpUntil(() => console.Text.Contains("antenna-atomic"), 5000), console.Text);

					h.Get<Button>("disconnectButton").PerformClick();
					Assert.False(h.Get<Button>("sendCommandButton").Enabled);
					// The host key prompt must be the only box, so neither the commands nor the
					// disconnect raised an error.
					Assert.StartsWith("SSH host key: The server presented a host key that is not known", Assert.Single(h.Boxes.Shown));
				}
				finally
				{
					File.Delete(script);
				}
			}
		}

		/// <summary>The main window with a device read in as after its discovery, on the firmware page with its category listed</summary>
		private static FormHarness FirmwarePage(int category, string host)
		{
			FormHarness h = new FormHarness();
			h.Boxes.Answer = DialogResult.Yes;
			// The private discovery hook is called directly to add the device as a discovery
			// would; the caller must dispose the harness returned.
			typeof(BoltConfigForm).GetMethod("AddDiscoveredHost", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(h.Form, new object[] { host, DeviceType.Unknown });
			h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("browseTab");
			h.Get<ComboBox>("categoryComboBox").SelectedIndex = category;
			h.Get<Button>("refreshFirmwareListButton").PerformClick();
			// A listed device starts checked, so Start update includes it.
			Assert.True(Row(h, host).Checked);
			return h;
		}

		private static ListViewItem Row(FormHarness h, string host)
		{
			// Column 2 holds the address; Single requires exactly one row for it.
			return h.Get<ListView>("SecondaryColumnList").Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == host);
		}

		/// <summary>A package (zip with the built-in password) of the given entries with random contents, named *.bin</summary>
		private static string Package(params string[] entries)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// The archive is written beside the temporary folder, so deleting the folder below
			// keeps the package; the caller deletes it.
			Zip zip = new Zip { ArchiveFile = folder + ".bin", Password = Globals.zipPassword, EncryptionAlgorithm = Globals.zipEncryption };
			Random random = new Random();
			foreach (string entry in entries)
			{
				// Each entry is 1 << 20 = 1,048,576 random bytes; random data hardly compresses,
				// so an upload takes long enough to show percentages.
				byte[] data = new byte[1 << 20];
				random.NextBytes(data);
				File.WriteAllBytes(Path.Combine(folder, entry), data);
				zip.Files.Add(new ZIPFile(entry, Path.Combine(folder, entry)));
			}
			zip.Compress();
			Directory.Delete(folder, true);
			return zip.ArchiveFile;
		}

		/// <summary>Clicks the button and answers the open-file dialog it shows (Mono's dialog: several names are quoted)</summary>
		private static void ChooseFile(FormHarness h, string dialogName, string fileNames, string buttonName)
		{
			FileDialog dialog = h.Get<FileDialog>(dialogName);
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			using (Timer user = new Timer { Interval = 20 })
			{
				user.Tick += delegate
				{
					// These are private fields of Mono's FileDialog: the form it shows, its file
					// name box and its open button.
					Form form = (Form)typeof(FileDialog).GetField("form", flags).GetValue(dialog);
					if (form != null && form.Visible)
					{
						// Stopped first so a later tick cannot answer the dialog a second time.
						user.Stop();
						((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = fileNames;
						((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
					}
				};
				user.Start();
				h.Get<Button>(buttonName).PerformClick();
			}
			// Lets the messages that follow the closed dialog run before the caller checks the
			// result.
			h.Pump(50);
		}

		/// <summary>A key event of a control, as the keyboard raises it</summary>
		private static void Key(Control control, string handler, EventArgs e)
		{
			// The protected handler is called so the control reacts as it does to a real key.
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}
	}
}
