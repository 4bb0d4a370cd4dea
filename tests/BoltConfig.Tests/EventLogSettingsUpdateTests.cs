using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BoltConfig.Properties;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Traps into the event log, the event log window, the program settings and the update check, as a user reaches
	/// them from the main window.
	/// </summary>
	public class EventLogSettingsUpdateTests
	{
		/// <summary>The project's root (the tests run from tests/BoltConfig.Tests/bin/Release/net48)</summary>
		private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

		/// <summary>A private field (a control) of a dialog</summary>
		private static T Field<T>(object owner, string name)
		{
			// GetField returns null for a name the dialog type does not declare, so a wrong name
			// fails here with a NullReferenceException rather than an assertion.
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		/// <summary>
		/// Runs the click that opens a modal dialog of type TDialog; act is called for the open dialog every 50 ms
		/// until it returns true. A dialog still open after 30 s is closed.
		/// </summary>
		private static void DriveDialog<TDialog>(ToolStripMenuItem opener, Func<TDialog, bool> act) where TDialog : Form
		{
			// Measures from before the click, so the 30 s limit covers opening the dialog as well
			// as act.
			Stopwatch watch = Stopwatch.StartNew();
			bool done = false;
			// A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop of
			// ShowDialog that PerformClick below is blocked in; it has to be started before that
			// click.
			using (Timer timer = new Timer { Interval = 50 })
			{
				timer.Tick += delegate
				{
					// Only a visible dialog counts, so one that is closing but still listed in
					// OpenForms is not handed to act again.
					TDialog dialog = Application.OpenForms.OfType<TDialog>().FirstOrDefault(f => f.Visible);
					// Disposing the stuck dialog ends its modal loop, so PerformClick returns and
					// the assertion below reports the failure instead of the run hanging.
					if (dialog != null && watch.ElapsedMilliseconds > 30000)
					{
						dialog.Dispose();
					}
					else if (dialog != null && !done)
					{
						// After act returns true it is not called again, so act must itself close
						// the dialog; otherwise the dialog stays open until the 30 s disposal and
						// the test fails.
						done = act(dialog);
					}
				};
				timer.Start();
				opener.PerformClick();
			}
			Assert.True(done && watch.ElapsedMilliseconds < 30000, typeof(TDialog).Name + " did not finish in time");
		}

		private static ListView EventList(FormHarness h)
		{
			return (ListView)h.Get<MyEventlogForm.EventLogForm>("eventLog").Controls["eventList"];
		}

		/// <summary>Sends one trap of stubs/UniteDevice/profiles/traps.txt from its device stand-in</summary>
		private static void SendTrap(string kind)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "stubs/UniteDevice/bin/Release/net48/UniteDevice.exe trap " + kind)
			{
				WorkingDirectory = Root,
				UseShellExecute = false,
				RedirectStandardOutput = true
			};
			using (Process sender = Process.Start(start))
			{
				// Output is read to the end before waiting so a full redirected pipe cannot block
				// the child while the test waits for it to exit.
				sender.StandardOutput.ReadToEnd();
				sender.WaitForExit();
				Assert.Equal(0, sender.ExitCode);
			}
		}

		/// <summary>
		/// Start listening on the SNMP tab, a trap from the charger stand-in: its text (alarm, slot, host) lands in the
		/// event log, which the Tools menu shows and its Clear button empties. Once the read community is changed on
		/// the SNMP tab, the device's traps are ignored.
		/// </summary>
		[Fact]
		public void TrapFromADeviceLandsInTheEventLog()
		{
			// The community is a process-wide global that the save below changes; it is put back
			// in finally for later tests.
			string readCommunity = Globals.SNMPCommunity_Read;
			using (FormHarness h = new FormHarness())
			{
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("snmpTab");
				h.Pump(100);
				h.Get<Button>("startTrapsButton").PerformClick();
				try
				{
					SendTrap("battery-low");
					// Waits up to 5 s for the trap; on failure the message boxes shown so far
					// explain why.
					Assert.True(h.PumpUntil(() => EventList(h).Items.Count > 0, 5000), string.Join("; ", h.Boxes.Shown));
					ListViewItem entry = EventList(h).Items[0];
					// Columns 3, 4 and 5 hold the trap text, the sending host name and its
					// address.
					Assert.Contains("Slot 1 [Alarm: check it]", entry.SubItems[3].Text);
					Assert.Equal("UNIT1-CHARGER", entry.SubItems[4].Text);
					Assert.Equal("127.0.0.21", entry.SubItems[5].Text);

					h.Get<ToolStripMenuItem>("eventLogMenuItem").PerformClick();
					h.Pump(100);
					Assert.True(h.Get<MyEventlogForm.EventLogForm>("eventLog").Visible);
					((Button)h.Get<MyEventlogForm.EventLogForm>("eventLog").Controls["clearButton"]).PerformClick();
					Assert.Empty(EventList(h).Items);
					// Hidden rather than closed, so the same window instance stays reachable
					// through h for the checks below.
					h.Get<MyEventlogForm.EventLogForm>("eventLog").Hide();

					h.Get<TextBox>("readCommunityBox").Text = "unite-ro";
					// The write community is written back unchanged so that only the read
					// community differs.
					h.Get<TextBox>("writeCommunityBox").Text = Globals.SNMPCommunity_Write;
					h.Get<Button>("saveCommunityButton").PerformClick();
					SendTrap("charger-clear");
					// Nothing is expected to arrive, so a fixed 1 s pump is used instead of
					// waiting for a condition.
					h.Pump(1000);
					Assert.Empty(EventList(h).Items);
					// An ignored trap leaves no message box either.
					Assert.Empty(h.Boxes.Shown);
				}
				finally
				{
					Globals.SNMPCommunity_Read = readCommunity;
					h.Get<Button>("stopTrapsButton").PerformClick();
				}
			}
		}

		/// <summary>
		/// Tools > Settings shows the current values; OK stores the ones the user set. At the next start the program
		/// reads them: the event log window opens with the main window, and its entries go to the log file in the
		/// chosen user settings folder.
		/// </summary>
		[Fact]
		public void SettingsSetInTheFormAreUsedAtTheNextStart()
		{
			Settings settings = Settings.Default;
			// The order of this array is used by index below and in finally: 0 NIC, 1 IPv6, 2
			// write log file, 3 show log at startup, 4 folder.
			object[] before = { settings.NicAdapterName, settings.UseIPv6, settings.WriteEventlogFile, settings.ShowEventlogAtStartup, settings.UserSettingsFolder };
			string folder = Path.Combine(Path.GetTempPath(), "UniteSettingsTest" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				using (FormHarness h = new FormHarness())
				{
					object[] shown = null;
					DriveDialog<SettingsForm>(h.Get<ToolStripMenuItem>("settingsMenuItem"), dialog =>
					{
						// The values are read before any box is changed, so they show what the
						// dialog loaded.
						shown = new object[] { dialog.GetSelectedNicAdapter(), dialog.GetUseIPv6(), dialog.GetWriteEventlogFileSettings(), dialog.GetShowEventlogAtStartupSettings() };
						((CheckBox)dialog.Controls.Find("chkShowEventlogAtStartup", true)[0]).Checked = true;
						((CheckBox)dialog.Controls.Find("chkWriteEventlogFile", true)[0]).Checked = true;
						dialog.Controls.Find("txtUserSettingsFolder", true)[0].Text = folder;
						((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
						return true;
					});
					// Only the first four are compared, because the folder is not read back from
					// the dialog.
					Assert.Equal(before.Take(4), shown);
					Assert.Empty(h.Boxes.Shown);
				}

				// Reload rereads the stored settings, so the checks below see what OK saved and
				// not only the in-memory values.
				settings.Reload();
				Assert.Equal(new object[] { before[0], false, true, true, folder },
					new object[] { settings.NicAdapterName, settings.UseIPv6, settings.WriteEventlogFile, settings.ShowEventlogAtStartup, settings.UserSettingsFolder });
				// A new window stands for the next start of the program; it must pick up the saved
				// values.
				using (FormHarness h = new FormHarness())
				{
					MyEventlogForm.EventLogForm eventLog = h.Get<MyEventlogForm.EventLogForm>("eventLog");
					Assert.True(eventLog.Visible);
					eventLog.Add(FileLogger.EventlogType.Warning, "settings test entry", FileLogger.EventlogSource.Application, "", "127.0.0.21");
					// Single requires exactly one log file in the chosen folder.
					string[] logs = Directory.GetFiles(Path.Combine(folder, "log"), "*_Uniteevents.log");
					Assert.Contains("Warning,", File.ReadAllText(logs.Single()));
					// An entry is written as comma-separated fields: text, an empty field for the
					// empty argument, address, source.
					Assert.Contains("settings test entry,,127.0.0.21,Application,", File.ReadAllText(logs.Single()));
					eventLog.Dispose();
				}
			}
			finally
			{
				settings.NicAdapterName = (string)before[0];
				settings.UseIPv6 = (bool)before[1];
				settings.WriteEventlogFile = (bool)before[2];
				settings.ShowEventlogAtStartup = (bool)before[3];
				settings.UserSettingsFolder = (string)before[4];
				// Save is needed so the restored values, and not the test's, are what the next
				// start reads.
				settings.Save();
				// The file logger is switched off before the folder it writes into is deleted.
				FileLogger.SetEnabled(false);
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Tools > Check for updates reads the version file from the update site, reports the newer manager version
		/// and downloads its package with progress; then Install is offered.
		/// </summary>
		[Fact]
		public void UpdateCheckOffersTheNewerVersionAndDownloadsIt()
		{
			string package = Path.Combine(Root, ".run/standins/www/unite/UniteManager-1.7.0.0.exe");
			string download = Path.Combine(InputValidator.GetMyTempPath(), Globals.localDownloadPath, Path.GetFileName(package));
			// Any leftover from an earlier run is removed so the byte comparison can only pass on
			// a fresh download.
			File.Delete(download);
			using (FormHarness h = new FormHarness())
			{
				string status = null;
				string info = null;
				int progress = 0;
				bool downloading = false;
				DriveDialog<UpdateForm>(h.Get<ToolStripMenuItem>("checkForUpdatesMenuItem"), dialog =>
				{
					// The first tick records what the check reported and starts the download;
					// returning false keeps the polling going.
					if (!downloading)
					{
						status = Field<Label>(dialog, "statusLabel").Text;
						info = Field<TextBox>(dialog, "managerInfoTextBox").Text;
						Field<Button>(dialog, "managerDownloadButton").PerformClick();
						downloading = true;
						return false;
					}
					// The Install button becomes enabled only once the download has ended, so
					// until then keep polling.
					if (!Field<Button>(dialog, "installButton").Enabled)
					{
						return false;
					}
					progress = Field<ProgressBar>(dialog, "managerProgressBar").Value;
					Field<Button>(dialog, "closeButton").PerformClick();
					return true;
				});
				Assert.Equal("Update Available", status);
				Assert.Contains("Release version: 1.7.0.0", info);
				Assert.Contains("New update available!", info);
				Assert.Equal(100, progress);
				Assert.True(File.ReadAllBytes(package).SequenceEqual(File.ReadAllBytes(download)));
				// A box is recorded as caption, ": ", text; here the text ends with the package's
				// file name.
				Assert.Single(h.Boxes.Shown, box => box.StartsWith("Download Complete: Download complete.\r") && box.EndsWith(Path.GetFileName(package)));
			}
			File.Delete(download);
		}

		/// <summary>
		/// The driver configuration and its extra files offered by the update site are downloaded; Use Config puts the
		/// configuration package into the firmware update tab.
		/// </summary>
		[Fact]
		public void DriverConfigFromTheUpdateSiteGoesToTheFirmwareUpdate()
		{
			// Snapshot of the temp files, so that finally removes only the Unite* files this test
			// added.
			string[] before = Directory.GetFiles(InputValidator.GetMyTempPath(), "*", SearchOption.AllDirectories);
			try
			{
				using (FormHarness h = new FormHarness())
				{
					bool downloading = false;
					DriveDialog<UpdateForm>(h.Get<ToolStripMenuItem>("checkForUpdatesMenuItem"), dialog =>
					{
						if (!downloading)
						{
							Field<Button>(dialog, "configDownloadButton").PerformClick();
							downloading = true;
							return false;
						}
						// Apply stays disabled until all downloads have ended.
						if (!Field<Button>(dialog, "applyConfigButton").Enabled)
						{
							return false;
						}
						Field<Button>(dialog, "applyConfigButton").PerformClick();
						return true;
					});
					Assert.Equal(h.Get<TabPage>("browseTab"), h.Get<TabControl>("mainTabs").SelectedTab);
					string package = h.Get<TextBox>("firmwarePathBox").Text;
					Assert.EndsWith("UniteDrivers-12.zip", package);
					Assert.True(File.ReadAllBytes(Path.Combine(Root, "stubs/update-site/www/unite/UniteDrivers-12.zip")).SequenceEqual(File.ReadAllBytes(package)));
					// One box per downloaded file: the configuration and its two extra files.
					Assert.Equal(3, h.Boxes.Shown.Count(box => box.StartsWith("Download Complete:")));
				}
			}
			finally
			{
				foreach (string file in Directory.GetFiles(InputValidator.GetMyTempPath(), "Unite*", SearchOption.AllDirectories).Except(before))
				{
					File.Delete(file);
				}
			}
		}

		/// <summary>Help, Version information and About show their texts</summary>
		[Fact]
		public void HelpAndAboutShowTheirTexts()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<ToolStripMenuItem>("helpMenuItem").PerformClick();
				h.Get<ToolStripMenuItem>("versionMenuItem").PerformClick();
				h.Get<ToolStripMenuItem>("aboutMenuItem").PerformClick();
				// Each box is recorded as caption, ": ", text; boxes without a caption start with
				// ": ".
				Assert.Equal(new[] { ": Help", ": v1.6", ": Unite Manager 1.6\r\nConfiguration tool for Unite wireless devices." }, h.Boxes.Shown);
			}
		}
	}
}
