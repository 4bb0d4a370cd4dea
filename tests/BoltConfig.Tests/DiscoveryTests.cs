using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Devices;
using BoltConfig.Properties;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Finding the devices (SNMP broadcast, SNMPv3 discovery, mDNS), reading them into the device cache, the device
	/// list with its type filter and status bar counts, the detail pages of a selected device and demo (lock) mode,
	/// driven from the discovery and device pages as a user does, against the device stand-ins.
	/// </summary>
	public class DiscoveryTests
	{
		/// <summary>
		/// The order here is the order of the expected counts.
		/// </summary>
		private static readonly string[] CountLabels = { "chargerStatus", "multichannelStatus", "stationaryStatus", "pocketTransmitterStatus",
			"pocketReceiverStatus", "handheldStatus", "microphoneCountLabel", "boundaryStatus" };

		private static DeviceRegistry Cache(FormHarness h)
		{
			return h.Get<DeviceRegistry>("deviceRegistry");
		}

		private static void ShowPage(FormHarness h, string page)
		{
			h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>(page);
			h.Pump(200);
		}

		/// <summary>Clicks a button of the discovery page and waits until the cache holds the given number of devices</summary>
		private static void Discover(FormHarness h, string button, int devices)
		{
			ShowPage(h, "networkDiscoveryTab");
			h.Get<Button>(button).PerformClick();
			// The message reports how many devices were found when the wait times out. The extra
			// pump lets the list and status bar settle.
			Assert.True(h.PumpUntil(() => Cache(h).Count == devices && h.Get<ListView>("deviceList2").Items.Count > 0, 15000), "devices found: " + Cache(h).Count);
			h.Pump(300);
		}

		/// <summary>The shown status bar counts</summary>
		private static string[] Counts(FormHarness h)
		{
			// Only visible labels count, so a type filter that hides labels shortens the array.
			return CountLabels.Select(name => h.Get<ToolStripStatusLabel>(name)).Where(label => label.Visible).Select(label => label.Text).ToArray();
		}

		private static ListViewItem Row(FormHarness h, string name)
		{
			// Single throws unless the name appears exactly once.
			return h.Get<ListView>("deviceList2").Items.Cast<ListViewItem>().Single(row => row.SubItems[1].Text == name);
		}

		/// <summary>
		/// Broadcast GET: each stand-in device answers, is read into the cache with its type (the charger with the units
		/// in its slots) and listed with its units; the status bar counts each type; the type filter narrows list and counts.
		/// </summary>
		[Fact]
		public void BroadcastGetReadsTheDevicesIntoCacheAndList()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h, "broadcastGetButton", 3);

				DeviceRegistry cache = Cache(h);
				Assert.Equal(DeviceType.Charger, cache["127.0.0.21"].Kind);
				Assert.Equal(DeviceType.Multichannel, cache["127.0.0.22"].Kind);
				Assert.Equal(DeviceType.Stationary, cache["127.0.0.23"].Kind);
				// The units are in slot order.
				Assert.Equal(new[] { DeviceType.PocketTransmitter, DeviceType.PocketReceiver, DeviceType.Handheld, DeviceType.MicrophoneUnit, DeviceType.Boundary },
					((global::Device)cache["127.0.0.21"]).Entries.Values.Select(unit => unit.Kind).ToArray());
				Assert.Equal(8, h.Get<ListView>("deviceList2").Items.Count);
				// A unit's row shows the charger's address with a type suffix.
				Assert.Equal("127.0.0.21 -TX", Row(h, "PT-0011").SubItems[2].Text);
				Assert.Equal(new[] { "Charger: 1", "Multichannel: 1", "Stationary: 1", "Transmitter: 1", "Receiver: 1", "Handheld: 1", "Mic Unit:1", "Boundary: 1" }, Counts(h));
				Assert.Equal(8, h.Get<ListView>("deviceList").Items.Count);

				ShowPage(h, "devicesTab");
				h.Get<ComboBox>("deviceTypeFilter").SelectedItem = DeviceTypeName.Stationary;
				h.Pump(200);
				Assert.Equal(new[] { "ST-0001" }, h.Get<ListView>("deviceList2").Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text));
				Assert.Equal(new[] { "Stationary: 1" }, Counts(h));
				Assert.Empty(h.Boxes.Shown);
			}
		}

		/// <summary>SNMPv3 discovery: the engines the code knows by their ID (charger, multichannel, stationary) are read and listed</summary>
		[Fact]
		public void SnmpV3DiscoveryReadsTheKnownEngines()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h, "v3DiscoveryButton", 3);

				Assert.Equal(DeviceType.Charger, Cache(h)["127.0.0.21"].Kind);
				Assert.Equal(DeviceType.Multichannel, Cache(h)["127.0.0.22"].Kind);
				Assert.Equal(DeviceType.Stationary, Cache(h)["127.0.0.23"].Kind);
				Assert.Equal("Stationary", Row(h, "ST-0001").Text);
				Assert.Empty(h.Boxes.Shown);
			}
		}

		/// <summary>
		/// mDNS over IPv6 (adapter unite0, as the settings choose it): start listening, send the query; each device's
		/// answer brings its address, the device is read and listed. Stop closes the socket.
		/// </summary>
		[Fact]
		public void MdnsQueryReadsTheAnsweringDevices()
		{
			// Settings.Default is shared by the whole test process, so the old values are restored
			// in finally.
			string adapter = Settings.Default.NicAdapterName;
			bool ipv6 = Settings.Default.UseIPv6;
			Settings.Default.NicAdapterName = "unite0";
			Settings.Default.UseIPv6 = true;
			try
			{
				using (FormHarness h = new FormHarness())
				{
					ShowPage(h, "networkDiscoveryTab");
					// Listening starts before the query so no answer is missed.
					h.Get<Button>("startMdnsButton").PerformClick();
					Discover(h, "sendMdnsQueryButton", 3);
					h.Get<Button>("stopMdnsButton").PerformClick();

					Assert.Equal(new[] { "127.0.0.21", "127.0.0.22", "127.0.0.23" }, Cache(h).Keys.OrderBy(key => key));
					Assert.Equal("Multichannel", Row(h, "MC-0001").Text);
					Assert.False(h.Get<nsoftware.IPWorks.Mcast>("multicastSocket").Active);
				}
			}
			finally
			{
				Settings.Default.NicAdapterName = adapter;
				Settings.Default.UseIPv6 = ipv6;
			}
		}

		/// <summary>
		/// Selecting the charger shows its pages with its values (slot count, units in its slots); selecting a unit of
		/// its slots shows the unit's pages with the values read from it; a base station selected after them shows its
		/// own values on the General page, and its firmware Update sends the file to it.
		/// </summary>
		[Fact]
		public void SelectedDeviceShowsItsValuesOnItsPages()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h, "broadcastGetButton", 3);
				ShowPage(h, "devicesTab");
				TabControl pages = h.Get<TabControl>("detailTabs");

				Row(h, "CHG-0001").Selected = true;
				h.Pump(300);
				// A charger shows these four pages in this order.
				Assert.Equal(new[] { "chargerTab", "detailTab", "summaryTab", "generalTab" }, pages.TabPages.Cast<TabPage>().Select(page => page.Name));
				Assert.Equal("127.0.0.21", h.Get<Label>("deviceNameLabel").Text);
				Assert.Equal("Unite Audio", h.Get<TextBox>("channelTextBox").Text);
				Assert.Equal("8", h.Get<Label>("slotLabel").Text);
				Assert.Equal("5", h.Get<Label>("repeatLabel").Text);

				Row(h, "PT-0011").Selected = true;
				h.Pump(300);
				Assert.Contains(h.Get<TabPage>("TransmitterTab"), pages.TabPages.Cast<TabPage>());
				Assert.Equal("PT-0011", h.Get<Label>("firstValueLabel").Text);
				Assert.Equal("81%", h.Get<Label>("batteryLevelBox").Text);
				Assert.Equal("50%", h.Get<ComboBox>("displayBrightnessBox").Text);
				Assert.Empty(h.Boxes.Shown);

				// A temporary file, so the name the stations receive is unique to this run.
				string file = Path.GetTempFileName();
				File.WriteAllText(file, "antenna firmware");
				h.Boxes.Answer = DialogResult.Yes;
				foreach (string[] station in new[] { new[] { "127.0.0.22", "multichannel" }, new[] { "127.0.0.23", "stationary" } })
				{
					h.Get<ListView>("deviceList2").Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == station[0]).Selected = true;
					h.Pump(300);
					Assert.Equal(station[0], h.Get<TextBox>("defaultNameBox").Text);
					// The charger's slot count must not stay on the page for a base station.
					Assert.Equal("", h.Get<Label>("slotLabel").Text);
					pages.SelectedTab = h.Get<TabPage>("multichannelFirmwareTab");
					h.Get<TextBox>("multichannelFirmwarePath").Text = file;
					h.Get<Button>("multiChUpdateButton").PerformClick();
					Assert.Equal("antenna firmware", File.ReadAllText("/run/boltconfig-devices/" + station[1] + "/update/antenna/" + Path.GetFileName(file)));
				}
				File.Delete(file);
				// Only the two stations were updated, so the charger's folder must not hold the
				// file.
				Assert.False(File.Exists("/run/boltconfig-devices/charger/update/antenna/" + Path.GetFileName(file)));
			}
		}

		/// <summary>
		/// Demo mode: the Demo mode button fills the lists and counts with the code's sample rows and reads no device
		/// (the cached devices stay as read, also when the discovery page opens); releasing it shows the devices again.
		/// </summary>
		[Fact]
		public void DemoModeShowsSampleRowsWithoutReadingDevices()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h, "broadcastGetButton", 3);
				// Kept so Assert.Same below proves that demo mode, even with the discovery page
				// opened, read no device.
				ExtendedDevice charger = Cache(h)["127.0.0.21"];
				ToolStripButton demo = h.Get<ToolStripButton>("lockButton");

				demo.PerformClick();
				h.Pump(300);
				ShowPage(h, "devicesTab");
				ShowPage(h, "networkDiscoveryTab");
				Assert.True(demo.Checked);
				// 20 is the number of sample rows.
				Assert.Equal(20, h.Get<ListView>("deviceList2").Items.Count);
				Assert.Equal("Training Room 1", h.Get<ListView>("deviceList2").Items[0].SubItems[1].Text);
				Assert.Equal("Charger: 5", h.Get<ToolStripStatusLabel>("chargerStatus").Text);
				Assert.Equal(8, Counts(h).Length);
				Assert.Same(charger, Cache(h)["127.0.0.21"]);

				demo.PerformClick();
				h.Pump(300);
				Assert.Equal(8, h.Get<ListView>("deviceList2").Items.Count);
				Assert.Equal("Charger: 1", h.Get<ToolStripStatusLabel>("chargerStatus").Text);
				Assert.Empty(h.Boxes.Shown);
			}
		}

		/// <summary>
		/// The known devices are read again when the hosts page opens with "load devices when this page opens" set
		/// (once), and in each round of the automatic refresh until Stop.
		/// </summary>
		[Fact]
		public void AutoLoadAndAutoRefreshReadTheKnownDevicesAgain()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h, "broadcastGetButton", 3);
				ExtendedDevice charger = Cache(h)["127.0.0.21"];

				ShowPage(h, "devicesTab");
				h.Get<CheckBox>("autoCheck").Checked = true;
				ShowPage(h, "discoveryTab");
				// With autoCheck set, opening the hosts page reads the charger again into a new
				// object.
				Assert.NotSame(charger, Cache(h)["127.0.0.21"]);

				ShowPage(h, "networkDiscoveryTab");
				// Only the time part matters: a one second interval.
				h.Get<DateTimePicker>("refreshIntervalPicker").Value = new DateTime(2000, 1, 1, 0, 0, 1);
				h.Get<Button>("startAutoRefreshButton").PerformClick();
				// Taken after Start, so NotSame below shows that a later round read the charger
				// again.
				charger = Cache(h)["127.0.0.21"];
				Assert.True(h.PumpUntil(() => h.Get<TextBox>("roundsBox").Text == "2", 10000), "rounds: " + h.Get<TextBox>("roundsBox").Text);
				h.Get<Button>("stopAutoRefreshButton").PerformClick();
				Assert.NotSame(charger, Cache(h)["127.0.0.21"]);
				Assert.Equal("3", h.Get<TextBox>("deviceCountBox").Text);
				Assert.Equal(8, h.Get<ListView>("deviceList2").Items.Count);
				Assert.Empty(h.Boxes.Shown);
			}
		}

		/// <summary>
		/// Hosts page: an address typed beside the buttons is added as discovery adds a found host (listed, read into the
		/// cache); Remove takes the selected host off, Clear every host; an empty address gets the program's host message and
		/// is not listed.
		/// </summary>
		[Fact]
		public void HostsPageAddsRemovesAndClearsHosts()
		{
			using (FormHarness h = new FormHarness())
			{
				ShowPage(h, "discoveryTab");
				ListView hosts = h.Get<ListView>("deviceListView");
				foreach (string host in new[] { "127.0.0.21", "127.0.0.22" })
				{
					h.Get<TextBox>("hostAddressBox").Text = host;
					h.Get<Button>("addButton").PerformClick();
				}
				Assert.Equal(new[] { "127.0.0.21", "127.0.0.22" }, hosts.Items.Cast<ListViewItem>().Select(row => row.Text));
				Assert.Equal(DeviceType.Multichannel, Cache(h)["127.0.0.22"].Kind);
				Assert.Equal(new[] { "Charger", "Multichannel" }, h.Get<ListView>("channelListView").Items.Cast<ListViewItem>().Select(row => row.Text));
				// Seven rows are the two devices plus the charger's five units.
				Assert.Equal(7, h.Get<ListView>("deviceList2").Items.Count);

				hosts.Items[1].Selected = true;
				h.Get<Button>("removeButton").PerformClick();
				Assert.Equal(new[] { "127.0.0.21" }, hosts.Items.Cast<ListViewItem>().Select(row => row.Text));
				Assert.Equal(new[] { "127.0.0.21" }, Cache(h).Keys);
				h.Get<Button>("clearButton").PerformClick();
				Assert.Empty(hosts.Items);
				Assert.Empty(h.Get<ListView>("channelListView").Items);
				Assert.Empty(Cache(h).Keys);
				Assert.Empty(h.Get<ListView>("deviceList2").Items);
				Assert.Empty(h.Boxes.Shown);

				h.Get<TextBox>("hostAddressBox").Text = "";
				h.Get<Button>("addButton").PerformClick();
				// The program's message ends in a line break.
				Assert.Equal(new[] { "Invalid host: Enter valid host name.\r\n" }, h.Boxes.Shown);
				Assert.Empty(hosts.Items);
				Assert.Empty(h.Get<ListView>("channelListView").Items);
				Assert.Empty(Cache(h).Keys);
			}
		}
	}
}
