using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BoltConfig.Devices;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Writes to the devices from the pages of the main window (pocket devices, base stations, the SNMP tool), each
	/// checked by reading the stand-in device again through the program.
	/// </summary>
	public class DeviceWriteTests
	{
		private const string Charger = "127.0.0.21", Multichannel = "127.0.0.22", Stationary = "127.0.0.23";

		/// <summary>
		/// Finds the stand-in devices as a user does (broadcast GET of the discovery page), which reads each of them
		/// (again) into the device cache, and shows the device list
		/// </summary>
		internal static void Discover(FormHarness h)
		{
			DeviceRegistry cache = h.Get<DeviceRegistry>("deviceRegistry");
			string[] hosts = { Charger, Multichannel, Stationary };
			// The cached instances are kept so the wait below requires a new object for each host.
			// That means each host was read again, not just left over from an earlier read.
			object[] before = hosts.Select(host => cache.Contains(host) ? (object)cache[host] : null).ToArray();
			h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("networkDiscoveryTab");
			h.Pump(200);
			h.Get<Button>("broadcastGetButton").PerformClick();
			Assert.True(h.PumpUntil(() => Enumerable.Range(0, 3).All(i => cache.Contains(hosts[i]) && cache[hosts[i]] != before[i])
				&& h.Get<ListView>("deviceList2").Items.Count == 8, 15000));
			h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("devicesTab");
			h.Pump(200);
		}

		/// <summary>Selects the device of the given type in the device list, which shows its pages</summary>
		internal static void Select(FormHarness h, string typeName)
		{
			ListView devices = h.Get<ListView>("deviceList2");
			// Cleared first so selecting the same type again raises a change and reloads the
			// pages.
			devices.SelectedItems.Clear();
			h.Pump(100);
			devices.Items.Cast<ListViewItem>().First(i => i.Text == typeName).Selected = true;
			h.Pump(300);
		}

		/// <summary>Shows the pages a control sits on</summary>
		private static T Show<T>(FormHarness h, string name) where T : Control
		{
			T control = h.Get<T>(name);
			// Selects every enclosing TabPage up to the form, since a control on a hidden page
			// cannot be clicked or shown.
			for (Control c = control; c.Parent != null; c = c.Parent)
			{
				if (c.Parent is TabControl)
				{
					((TabControl)c.Parent).SelectedTab = (TabPage)c;
				}
			}
			h.Pump(100);
			return control;
		}

		/// <summary>Shows the page a button sits on and clicks it</summary>
		private static void Click(FormHarness h, string button)
		{
			Show<Button>(h, button).PerformClick();
			h.Pump(300);
		}

		[Fact]
		public void PocketTransmitterSettingWrittenFromItsPageIsHeldByTheDevice()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h);
				Select(h, DeviceTypeName.PocketTransmitter);
				ComboBox level = h.Get<ComboBox>("micLevelInternalBox");
				// Moves five places on with wrap-around. This differs from the read index unless
				// the list holds one or five items.
				int written = (level.SelectedIndex + 5) % level.Items.Count;
				level.SelectedIndex = written;
				CheckBox buttonLock = h.Get<CheckBox>("buttonLockCheckBox");
				bool locked = !buttonLock.Checked;
				buttonLock.Checked = locked;
				CheckBox echoCanceller = h.Get<CheckBox>("inputAutoEchoCancellerCheckBox");
				bool cancelling = !echoCanceller.Checked;
				echoCanceller.Checked = cancelling;
				string name = PairingTests.Held(Charger, "1.3.6.1.4.1.4991.3.20.1.1.", "17.1")[0];
				Click(h, "saveTransmitterAddressButton");
				Assert.Equal(new[] { "Info: Pocket transmitter configuration saved." }, h.Boxes.Shown);
				// Saving the transmitter's page must leave the name the charger holds unchanged.
				Assert.Equal(name, PairingTests.Held(Charger, "1.3.6.1.4.1.4991.3.20.1.1.", "17.1")[0]);

				// Cleared so the assert after the new read proves the read set it again.
				level.SelectedIndex = -1;
				Discover(h);
				Select(h, DeviceTypeName.PocketTransmitter);
				Assert.Equal(written, level.SelectedIndex);
				Assert.Equal(locked, buttonLock.Checked);
				Assert.Equal(cancelling, echoCanceller.Checked);
			}
		}

		/// <summary>
		/// The label, DECT region and mode buttons of a pocket page each write one object; the device read must take
		/// each back into the slot record the page shows
		/// </summary>
		[Fact]
		public void PocketPageSingleFieldWritesAreReadBack()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h);
				Select(h, DeviceTypeName.PocketTransmitter);
				h.Get<TextBox>("TransmitterAddressBox").Text = "Desk";
				Click(h, "writeTransmitterLabelButton");
				h.Get<ComboBox>("dectRegionBox").SelectedIndex = 2;
				Click(h, "writeTransmitterRegionButton");
				h.Get<ComboBox>("kModeComboBox").SelectedIndex = 1;
				Click(h, "writeTransmitterModeButton");
				Assert.Equal(5, h.Boxes.Shown.Count);

				Discover(h);
				Select(h, DeviceTypeName.PocketTransmitter);
				// The read gives the label back with a trailing space.
				Assert.Equal("Desk ", h.Get<TextBox>("TransmitterAddressBox").Text);
				Assert.Equal(2, h.Get<ComboBox>("dectRegionBox").SelectedIndex);
				Assert.Equal(1, h.Get<ComboBox>("kModeComboBox").SelectedIndex);
			}
		}

		[Fact]
		public void MultichannelGeneralSettingIsWrittenAndVerified()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h);
				Select(h, DeviceTypeName.Multichannel);
				Assert.Equal("MC 1, MC 2, MC 3, MC 4", h.Get<TextBox>("combinedCodeBox").Text);
				TextBox name = h.Get<TextBox>("FilePathTextBox");
				CheckBox compress = h.Get<CheckBox>("CompressCheckBox");
				string readName = name.Text;
				bool written = !compress.Checked;
				name.Text = "Lobby";
				compress.Checked = written;
				Click(h, "writeGeneralSettingsButton");
				Assert.Equal(new[] { "Info: Base station configured.", "Save: The settings have been written." }, h.Boxes.Shown);

				Discover(h);
				Select(h, DeviceTypeName.Multichannel);
				Assert.Equal("Lobby", name.Text);
				Assert.Equal(written, compress.Checked);
				Assert.Equal("Lobby", h.Get<ListView>("deviceList2").SelectedItems[0].SubItems[1].Text);

				name.Text = readName;
				compress.Checked = !written;
				Click(h, "writeGeneralSettingsButton");
			}
		}

		/// <summary>
		/// Writes of a base station that the station read must take back into what the pages show: the audio matrix
		/// page's Write (the form's grids: an input label and level, an output level), a Dante input's check box and a
		/// line input's track bar of the audio levels page, the system mode for the checked stations
		/// </summary>
		[Fact]
		public void BaseStationWritesAreReadBack()
		{
			using (FormHarness h = new FormHarness())
			{
				Discover(h);
				Select(h, DeviceTypeName.Multichannel);
				DataGridView inputs = Show<DataGridView>(h, "detailsGrid"), outputs = h.Get<DataGridView>("secondaryGrid");
				inputs.Rows[4].Cells[1].Value = "Lectern";
				inputs.Rows[4].Cells[2].Value = "-12";
				outputs.Rows[4].Cells[2].Value = "-3";
				Click(h, "saveMatrixSettingsButton");

				CheckBox dante1 = Show<CheckBox>(h, "SeventhOptionCheckBox");
				// Each change writes, so the device ends with the unchecked state asserted further
				// down.
				dante1.Checked = true;
				h.Pump(200);
				dante1.Checked = false;
				h.Pump(200);
				TrackBar line2 = h.Get<TrackBar>("SecondLevelTrackBar");
				line2.Value = -18;
				// Setting Value raises no key event, and the page writes on key up, so OnKeyUp is
				// invoked by reflection.
				typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(line2, new object[] { new KeyEventArgs(Keys.Left) });
				h.Pump(200);

				ListViewItem station = Show<ListView>(h, "sourceList").Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == Multichannel);
				string readMode = station.SubItems[7].Text;
				station.Checked = true;
				h.Get<ComboBox>("modeCombo2").SelectedIndex = 2;
				// Answers the confirmation before the mode is written.
				h.Boxes.Answer = DialogResult.Yes;
				Click(h, "applyTypeButton");
				Assert.Equal(new[] { "Info: Base station configured.", "Mode: The selected mode is written to all checked multichannel devices. Continue?",
					"Mode: The mode was set successfully." }, h.Boxes.Shown);

				Discover(h);
				Select(h, DeviceTypeName.Multichannel);
				Assert.Equal(new object[] { "Lectern", "-12", true }, new[] { inputs.Rows[4].Cells[1].Value, inputs.Rows[4].Cells[2].Value, inputs.Rows[4].Cells[3].Value });
				Assert.Equal(false, inputs.Rows[8].Cells[3].Value);
				Assert.Equal("-18", inputs.Rows[5].Cells[2].Value);
				Assert.Equal("-3", outputs.Rows[4].Cells[2].Value);
				station = Show<ListView>(h, "sourceList").Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == Multichannel);
				// Mode index 2 reads back with this name.
				Assert.Equal("Router and Access Point", station.SubItems[7].Text);

				station.Checked = true;
				// Writes the read mode back. Boxes.Answer is still Yes, so the confirmation passes
				// again.
				h.Get<ComboBox>("modeCombo2").SelectedItem = readMode;
				Click(h, "applyTypeButton");
			}
		}

		[Fact]
		public void SnmpToolSetThenGetReturnsTheValueSet()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<CheckBox>("debugCheck").Checked = true;
				// As the asserts read it, communityBox takes the address and hostTextBox the value
				// to set. Debug output makes outputBox show the command and the data.
				h.Get<TextBox>("communityBox").Text = Charger;
				h.Get<TextBox>("oid1Box").Text = "1.3.6.1.2.1.1.6.0";
				h.Get<TextBox>("hostTextBox").Text = "Hall B charger";
				h.Get<RadioButton>("stringRadio").Checked = true;
				Click(h, "sendSetButton");
				h.Get<TextBox>("nameItemBox").Text = "1.3.6.1.2.1.1.6.0";
				Click(h, "sendValuesButton");

				Assert.Empty(h.Boxes.Shown);
				Assert.Contains("command=\"1.3.6.1.2.1.1.6.0\"", h.Get<TextBox>("outputBox").Text);
				Assert.Contains("data=\"Hall B charger\"", h.Get<TextBox>("outputBox").Text);
			}
		}
	}
}
