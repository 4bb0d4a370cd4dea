/*
 * Tests the charger features end to end through the main window. A charger host is added through
 * the form's private discovery method, and pages are chosen by setting tab controls. Buttons are
 * then clicked, and the message loop is pumped for set times so that handlers and timers run.
 * Results are checked in the controls, in the day's CSV logs, in the message boxes the harness
 * records, and by SNMP gets sent straight to the charger address. The rename test saves the old
 * name first and writes it back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// The charger's slot scan, the slot monitors, the lock settings and the maintenance commands, driven through the
	/// main window against the stand-in charger; what the charger holds is read from the stand-in directly.
	/// </summary>
	public class ChargerTests
	{
		/// <summary>
		/// Every SNMP get and set here, and every lookup of a list row by address, uses this host.
		/// </summary>
		private const string Charger = "127.0.0.21";

		/// <summary>The charger as discovery hands a found device on: into the host lists and read into the cache</summary>
		private static void AddCharger(FormHarness h)
		{
			// AddDiscoveredHost is non-public, so it is reached by reflection; if it is renamed,
			// GetMethod returns null and the Invoke call throws.
			typeof(BoltConfigForm).GetMethod("AddDiscoveredHost", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(h.Form, new object[] { Charger, DeviceType.Charger });
			h.Pump(200);
		}

		/// <summary>Selects the charger in the device list, which shows its pages</summary>
		private static void SelectCharger(FormHarness h)
		{
			ShowPage(h, "mainTabs", "devicesTab");
			// Column 2 of each row holds the address. First throws if no row matches, so
			// AddCharger has to run before this.
			h.Get<ListView>("deviceList2").Items.Cast<ListViewItem>().First(i => i.SubItems[2].Text == Charger).Selected = true;
			h.Pump(300);
		}

		private static void ShowPage(FormHarness h, string tabs, string page)
		{
			h.Get<TabControl>(tabs).SelectedTab = h.Get<TabPage>(page);
			h.Pump(200);
		}

		/// <summary>The folder the scan and walk logs go to (the program's log folder); a user has it once file logging ran</summary>
		private static string LogFolder()
		{
			// CreateDirectory does nothing when the folder exists; it makes sure the tests'
			// File.Delete calls on log paths here do not fail on a missing folder.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UniteManager", "log");
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>A value the stand-in charger holds</summary>
		private static string Held(string oid)
		{
			// Only one object is added, so Objects[0] holds the value of the requested OID.
			using (Snmpmgr snmp = new Snmpmgr { RemoteHost = Charger, Community = "public", Timeout = 5 })
			{
				snmp.Objects.Add(new SNMPObject(oid));
				snmp.SendGetRequest();
				return snmp.Objects[0].Value;
			}
		}

		/// <summary>
		/// Clicks a monitor's Stop button once its loop runs; when the button cannot be clicked, the loop is ended by
		/// opening the log page (whose Selecting handler sets every monitor's stop flag) and stopped stays false
		/// </summary>
		private sealed class StopLater
		{
			public bool Stopped;

			public StopLater(FormHarness h, string button)
			{
				// A Windows Forms timer ticks on the UI thread, so it fires only while something
				// pumps messages, here the monitor loop entered by the start click.
				Timer timer = new Timer { Interval = 1500 };
				timer.Tick += delegate
				{
					// Disposing the timer inside the first tick makes the handler run once.
					timer.Dispose();
					Button stop = h.Get<Button>(button);
					// PerformClick does nothing on a disabled or hidden button, so in that case
					// the tab switch ends the loop and the test's assert on Stopped fails.
					Stopped = stop.Enabled && stop.Visible;
					if (Stopped)
					{
						stop.PerformClick();
					}
					else
					{
						h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("logTab");
					}
				};
				timer.Start();
			}
		}

		[Fact]
		public void SlotScanListsTheSlotDevicesOnceOrUntilStopped()
		{
			using (FormHarness h = new FormHarness())
			{
				AddCharger(h);
				SelectCharger(h);
				ShowPage(h, "detailTabs", "detailTab");
				// Deleting today's log first means the line count below covers only this scan.
				string scanLog = Path.Combine(LogFolder(), "SlotStatusLog_" + DateTime.Now.ToString("yyyyMMdd") + ".csv");
				File.Delete(scanLog);
				// With auto checked, Apply runs a single scan, which is why refreshTimer is
				// expected to be off afterwards.
				h.Get<CheckBox>("autoCheck2").Checked = true;
				h.Get<Button>("applyButton").PerformClick();
				h.Pump(300);
				ListView slots = h.Get<ListView>("PrimaryColumnList");
				Assert.Equal(new[] { "Pocket Xmtr", "Pocket Rcvr", "Handheld", "Mic Unit", "Boundary" }, slots.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal(new[] { "transmitter.png", "1", "3", "43 %" }, new[] { slots.Items[0].ImageKey, slots.Items[0].SubItems[3].Text, slots.Items[2].SubItems[3].Text, slots.Items[2].SubItems[5].Text });
				Assert.Equal("5", h.Get<TextBox>("resultCountTextBox").Text);
				Assert.False(h.Get<Timer>("refreshTimer").Enabled);
				string[] logLines = File.ReadAllLines(scanLog);
				// Five slot rows were listed and the log holds six lines; the Handheld row is the
				// third line, the same order as item 2 in the list.
				Assert.Equal(6, logLines.Length);
				Assert.Contains(",Handheld,HH-0013," + Charger + ",", logLines[2]);

				// With auto off and an interval of 1, the scan repeats until stopped; PumpUntil
				// waits up to 5000 ms for the count to reach 3.
				h.Get<CheckBox>("autoCheck2").Checked = false;
				h.Get<TextBox>("intervalTextBox").Text = "1";
				h.Get<Button>("scanButton2").PerformClick();
				Assert.True(h.PumpUntil(() => h.Get<TextBox>("scanCountTextBox").Text == "3", 5000));
				h.Get<Button>("stopScanButton").PerformClick();
				// The count still reading 3 after 1500 more ms of pumping shows that no scan ran
				// after Stop.
				h.Pump(1500);
				Assert.Equal("3", h.Get<TextBox>("scanCountTextBox").Text);
				Assert.Empty(h.Boxes.Shown);
			}
		}

		[Fact]
		public void RenameWritesTheChargersNewNameAndShowsIt()
		{
			using (FormHarness h = new FormHarness())
			{
				AddCharger(h);
				SelectCharger(h);
				// The current name is read before the change so that the finally block can write
				// it back.
				string name = Held("1.3.6.1.4.1.4991.3.10.3.0");
				try
				{
					h.Get<TextBox>("deviceNameBox").Text = "Rack 2 charger";
					h.Get<Button>("renameChargerButton").PerformClick();
					h.Pump(200);
					Assert.Equal(new[] { "Info: Charger name changed." }, h.Boxes.Shown);
					Assert.Equal("Rack 2 charger", Held("1.3.6.1.4.1.4991.3.10.3.0"));
					Assert.Equal("Rack 2 charger", h.Get<ListView>("TertiaryColumnList").Items[0].SubItems[2].Text);

					// the charger read again (the discovery page re-reads the known hosts) keeps the name
					ShowPage(h, "mainTabs", "networkDiscoveryTab");
					Assert.Contains(h.Get<ListView>("deviceList2").Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == "Rack 2 charger");
				}
				finally
				{
					// The set uses the "private" community and runs even when an assert above
					// fails.
					using (Snmpmgr snmp = new Snmpmgr { RemoteHost = Charger, Community = "private" })
					{
						snmp.Objects.Add(new SNMPObject("1.3.6.1.4.1.4991.3.10.3.0") { Value = name, ObjectType = SNMPObjectTypes.otOctetString });
						snmp.SendSetRequest();
					}
				}
			}
		}

		[Fact]
		public void MonitorsShowTheSlotsUntilTheirStopButtons()
		{
			using (FormHarness h = new FormHarness())
			{
				ShowPage(h, "mainTabs", "monitorTab");
				h.Get<ComboBox>("hostComboBox2").Text = Charger;
				string walkLog = Path.Combine(LogFolder(), "walklog" + DateTime.Now.ToString("yyyyMMdd") + ".csv");
				File.Delete(walkLog);

				StopLater names = new StopLater(h, "stopButton");
				h.Get<Button>("startButton").PerformClick();
				// Stopped is read as soon as the click returns, so this holds only if the click
				// returns after the timer tick has clicked Stop.
				Assert.True(names.Stopped);
				Assert.Contains("Channel 1 = Audio 1", h.Get<TextBox>("logBox").Text);

				StopLater poll = new StopLater(h, "pollButton");
				h.Get<Button>("getButton").PerformClick();
				Assert.True(poll.Stopped);
				TreeNodeCollection nodes = h.Get<TreeView>("resultTree").Nodes;
				Assert.Equal(5, nodes.Count);
				Assert.StartsWith("Pocket TX 1   |    Slot: 1", nodes[0].Text);

				// The walk monitor is started with autoEnableCheck on.
				h.Get<CheckBox>("autoEnableCheck").Checked = true;
				StopLater walk = new StopLater(h, "walkStopButton");
				h.Get<Button>("walkButton").PerformClick();
				Assert.True(walk.Stopped);
				Assert.Equal("Charger-01", h.Get<Label>("statusLabel").Text);
				// Slot LEDs 1, 6 and 8 are each expected to show a different colour after the
				// walk.
				Assert.Equal(System.Drawing.Color.LimeGreen, h.Get<Panel>("ledSlot1").BackColor);
				Assert.Equal("Pocket T", h.Get<Label>("labelSlot1").Text);
				Assert.Equal(System.Drawing.Color.Black, h.Get<Panel>("ledSlot6").BackColor);
				Assert.Equal(System.Drawing.Color.DarkGray, h.Get<Panel>("ledSlot8").BackColor);
				Assert.Contains("Slot 1;Seen;Pocket T (Pocket TX 1)", File.ReadAllText(walkLog));
				Assert.Empty(h.Boxes.Shown);
			}
		}

		[Fact]
		public void LockSettingsAreWrittenVerifiedAndShownFromTheCharger()
		{
			using (FormHarness h = new FormHarness())
			{
				AddCharger(h);
				ShowPage(h, "mainTabs", "chargerSettingsTab");
				ListView chargers = h.Get<ListView>("TertiaryColumnList");
				chargers.Items[0].Checked = true;
				h.Get<RadioButton>("readWriteRadioButton").Checked = true;
				foreach (string on in new[] { "channelRadio12", "channelRadio9", "channelRadio6", "channelRadio3" })
				{
					h.Get<RadioButton>(on).Checked = true;
				}
				h.Get<RadioButton>("lockRadioButton").Checked = true;
				h.Get<RadioButton>("objectIdRadioButton").Checked = true;
				h.Get<Button>("verifySettingsButton").PerformClick();
				h.Pump(200);
				Assert.Contains(h.Boxes.Shown, b => b.Contains("read back without errors"));
				// After verification, indexes 1 to 7 and 9 under this base OID are read back from
				// the charger and must hold the listed values.
				Assert.Equal(new[] { "1", "1", "1", "1", "2", "3", "3", "1" }, new[] { 1, 2, 3, 4, 5, 6, 7, 9 }.Select(n => Held("1.3.6.1.4.1.4991.5.1.1.1." + n + ".0")));

				h.Get<CheckBox>("authAdminCheckBox").Checked = true;
				h.Get<Button>("applySingleButton").PerformClick();
				h.Pump(200);
				Assert.Equal("2", Held("1.3.6.1.4.1.4991.5.1.1.2.5.0"));
				// Deselecting and then selecting the charger again reloads its settings into the
				// controls, so the checkbox state comes from what was stored.
				chargers.Items[0].Selected = false;
				chargers.Items[0].Selected = true;
				h.Pump(200);
				Assert.True(h.Get<CheckBox>("authAdminCheckBox").Checked);
				h.Get<Button>("applyButton2").PerformClick();
				h.Pump(200);
				// The apply button writes a table entry that is read back by its full OID.
				Assert.Equal("1", Held("1.3.6.1.4.1.4991.5.1.2.2.1.14.3"));

				// read the charger again (the discovery page re-reads the known hosts), then show it
				ShowPage(h, "mainTabs", "networkDiscoveryTab");
				ShowPage(h, "mainTabs", "chargerSettingsTab");
				h.Get<RadioButton>("readOnlyRadioButton").Checked = true;
				h.Get<RadioButton>("channelRadio10").Checked = true;
				h.Get<RadioButton>("infoRadioButton").Checked = true;
				chargers.Items[0].Selected = true;
				h.Pump(200);
				Assert.True(h.Get<RadioButton>("readWriteRadioButton").Checked);
				Assert.True(h.Get<RadioButton>("channelRadio15").Checked);
				Assert.True(h.Get<RadioButton>("channelRadio12").Checked);
				Assert.True(h.Get<RadioButton>("lockRadioButton").Checked);
				Assert.True(h.Get<RadioButton>("objectIdRadioButton").Checked);
				// Message boxes may appear, but none of them may report an error or a failure.
				Assert.DoesNotContain(h.Boxes.Shown, b => b.Contains("Error") || b.Contains("failed"));
			}
		}
	}
}
