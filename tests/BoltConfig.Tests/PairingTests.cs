using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// System pairing (write system ID, keys and channel matrix, read back and compare, protected backup), the
	/// password-protected pairing file and the XML profiles of the device pages, driven as a user does against the
	/// device stand-ins. File and password dialogs are answered by ModalDialogs.
	/// </summary>
	public class PairingTests
	{
		private static void ShowPage(FormHarness h, string page)
		{
			h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>(page);
			// The pause lets the page's enter handlers finish before the test uses the page.
			h.Pump(200);
		}

		/// <summary>The values a stand-in device holds</summary>
		internal static string[] Held(string device, string prefix, params string[] oids)
		{
			using (Snmpmgr snmp = new Snmpmgr { RemoteHost = device, Community = "public", Timeout = 5 })
			{
				// Values come back in the order of oids. Each one is prefix plus oid, e.g.
				// "1.3.6.1.4.1.4991.4.10." + "12.0" gives "1.3.6.1.4.1.4991.4.10.12.0".
				return oids.Select<string, string>(oid =>
				{
					// Cleared for each OID, so Objects[0] is always the answer to this single GET.
					snmp.Objects.Clear();
					snmp.Objects.Add(new SNMPObject(prefix + oid));
					snmp.SendGetRequest();
					return snmp.Objects[0].Value;
				}).ToArray();
			}
		}

		private static string TempFile(string extension)
		{
			// "N" gives 32 hex digits without dashes, so each call names a new file.
			return Path.Combine(Path.GetTempPath(), "UnitePairingTest" + Guid.NewGuid().ToString("N") + extension);
		}

		/// <summary>
		/// Broadcast GET finds the stand-ins; on the system page both base stations are checked (their channels fill the
		/// grid) and the charger; Write base stations, right after that read, writes the first station's key as read to
		/// both stations; the write with a protected backup reaches all three devices, every value read back
		/// matches, and the backup loads back into the pairing-file fields with the keys written. Read again, the pages
		/// show what was written; so they do after Change ID of selected.
		/// </summary>
		[Fact]
		public void PairingWriteReachesBaseStationsAndChargerAndVerifies()
		{
			string backup = TempFile(".ini");
			using (FormHarness h = new FormHarness())
			using (ModalDialogs dialogs = new ModalDialogs())
			{
				ShowPage(h, "networkDiscoveryTab");
				h.Get<Button>("broadcastGetButton").PerformClick();
				// Waits up to 15 s for the broadcast answers: two base stations and the charger's
				// row.
				Assert.True(h.PumpUntil(() => h.Get<ListView>("sourceList").Items.Count == 2 && h.Get<ListView>("channelList").Items.Count == 1, 15000));
				ShowPage(h, "systemTab");
				h.Get<ComboBox>("modeCombo2").SelectedIndex = 0;
				foreach (ListViewItem station in h.Get<ListView>("sourceList").Items)
				{
					station.Checked = true;
				}
				h.Get<ListView>("channelList").Items[0].Checked = true;
				h.Get<NumericUpDown>("IdNumeric").Value = 200;
				// Checking both stations fills the grid with their four MC and four ST channels.
				Assert.Equal(new[] { "MC 1", "MC 2", "MC 3", "MC 4", "ST 1", "ST 2", "ST 3", "ST 4" },
					h.Get<DataGridView>("GridView").Rows.Cast<DataGridViewRow>().Select(row => row.Cells[5].Value));
				// The first station's key is read before the write, which copies it to both
				// stations.
				string stationKey = Held("127.0.0.22", "1.3.6.1.4.1.4991.4.10.", "12.0")[0];
				h.Boxes.Answer = DialogResult.Yes;
				h.Get<Button>("saveButton").PerformClick();
				// Yes answers both confirmation boxes; they must appear in this order.
				Assert.Equal(new[] { "Save: " + ResourceStrings.LookupString(9622), "Save: " + ResourceStrings.LookupString(9262) }, h.Boxes.Shown);
				Assert.Equal(new[] { stationKey, stationKey }, new[] { "127.0.0.22", "127.0.0.23" }.Select(station => Held(station, "1.3.6.1.4.1.4991.4.10.", "12.0")[0]));
				h.Boxes.Shown.Clear();
				// A changed channel name and a changed charger name, so the read-back later shows
				// that both were written.
				h.Get<DataGridView>("GridView").Rows[1].Cells[5].Value = "Desk";
				h.Get<ListView>("channelList").Items[0].SubItems[4].Text = "Hall";

				h.Get<CheckBox>("backupCheck").Checked = true;
				// The password is queued before the file because the answers go out in queue
				// order, and the program asks for the backup password before the save dialog.
				dialogs.Password("backup-pw");
				dialogs.File(h.Get<SaveFileDialog>("saveFileDialog"), backup);
				h.Boxes.Answer = DialogResult.Yes;
				h.Get<Button>("extraActionButton").PerformClick();
				h.Pump(200);

				Assert.Equal(new[] { "Save: " + ResourceStrings.LookupString(22837), "Save: " + ResourceStrings.LookupString(23970), "Save: " + ResourceStrings.LookupString(23771) }, h.Boxes.Shown);
				Assert.True(dialogs.Done);
				string key = h.Get<TextBox>("addressOutput").Text;
				string keyCheck = h.Get<TextBox>("secondaryBox").Text;

				// Loading asks in the other order, file first, then password. Checking
				// confirmCheck starts the load.
				dialogs.File(h.Get<OpenFileDialog>("openFileDialog"), backup);
				dialogs.Password("backup-pw");
				h.Get<CheckBox>("confirmCheck").Checked = true;
				h.Pump(200);
				// The backup restores the ID 200 and the key and key check that were written.
				Assert.Equal(new[] { "200", key, keyCheck }, new[] { "newValueBox", "primaryBox", "keyCheckTextBox" }.Select(box => h.Get<TextBox>(box).Text));

				DeviceWriteTests.Discover(h);
				ShowPage(h, "systemTab");
				ListView stations = h.Get<ListView>("sourceList");
				Assert.Equal(new[] { new[] { "Single", "200", "Mesh Node" }, new[] { "", "200", "Mesh Node" } },
					stations.Items.Cast<ListViewItem>().Select(row => new[] { row.SubItems[4].Text, row.SubItems[5].Text, row.SubItems[7].Text }));
				// Names come back with a trailing space, and the expected values keep it.
				Assert.Equal(new[] { "Hall ", "200" }, new[] { 4, 5 }.Select(cell => h.Get<ListView>("channelList").Items[0].SubItems[cell].Text));
				foreach (ListViewItem station in stations.Items)
				{
					station.Checked = true;
				}
				// Checking the stations refills the grid from the devices; row 1 holds the name
				// written as Desk.
				Assert.Equal(new[] { "MC 1 ", "Desk ", "MC 3 ", "MC 4 ", "ST 1 ", "ST 2 ", "ST 3 ", "ST 4 " },
					h.Get<DataGridView>("GridView").Rows.Cast<DataGridViewRow>().Select(row => row.Cells[5].Value));

				h.Boxes.Shown.Clear();
				h.Get<NumericUpDown>("IdNumeric").Value = 201;
				h.Get<Button>("changeIdButton").PerformClick();
				Assert.Equal(new[] { "Pair: " + ResourceStrings.LookupString(10846), "Pair: " + ResourceStrings.LookupString(10703) }, h.Boxes.Shown);
				// The key check is read after Change ID, so the comparison uses its value at that
				// point.
				keyCheck = h.Get<TextBox>("secondaryBox").Text;
				DeviceWriteTests.Discover(h);
				DeviceWriteTests.Select(h, DeviceTypeName.Multichannel);
				Assert.Equal(new[] { "201", keyCheck }, new[] { "channelCountTextBox", "levelTextBox" }.Select(box => h.Get<TextBox>(box).Text));
				ShowPage(h, "systemTab");
				Assert.All(stations.Items.Cast<ListViewItem>(), row => Assert.Equal("201", row.SubItems[5].Text));
			}
			// The temp file is deleted only after the harness and dialogs are disposed.
			File.Delete(backup);
		}

		/// <summary>
		/// The pairing file saved from the system page (password typed twice) loads back through its own open dialog:
		/// the right password fills every field; a wrong one is refused, and cancelling then warns and clears the fields.
		/// </summary>
		[Fact]
		public void ProtectedPairingFileLoadsBackOnlyWithItsPassword()
		{
			string file = TempFile(".ini");
			using (FormHarness h = new FormHarness())
			using (ModalDialogs dialogs = new ModalDialogs())
			{
				ShowPage(h, "systemTab");
				h.Get<TextBox>("PathBox").Text = "STAGE";
				h.Get<NumericUpDown>("IdNumeric").Value = 180;
				h.Get<TextBox>("CodeBox").Text = "0F1E2D3C4B5A69788796A5B4C3D2E1F0";
				h.Get<TextBox>("secondaryBox").Text = "4711";
				dialogs.Password("secret");
				dialogs.File(h.Get<SaveFileDialog>("saveFileDialog"), file);
				// Saving asks for the password first, typed into both boxes, then for the file.
				h.Get<Button>("saveSystemFileButton").PerformClick();
				h.Pump(100);

				dialogs.File(h.Get<OpenFileDialog>("openFileDialog"), file);
				dialogs.Password("secret");
				h.Get<CheckBox>("confirmCheck").Checked = true;
				h.Pump(100);
				// The label shows only the file name, not the folder.
				Assert.Equal(Path.GetFileName(file), h.Get<Label>("fileOneInfoLabel").Text);
				Assert.Equal(new[] { "180", "STAGE", "0F1E2D3C4B5A69788796A5B4C3D2E1F0", "4711" },
					new[] { "newValueBox", "channelTextBox2", "primaryBox", "keyCheckTextBox" }.Select(box => h.Get<TextBox>(box).Text));
				Assert.Equal(180, h.Get<NumericUpDown>("IdNumeric").Value);
				Assert.Empty(h.Boxes.Shown);

				dialogs.File(h.Get<OpenFileDialog>("openFileDialog"), file);
				// A wrong password makes the program ask again; the second answer, null, cancels.
				dialogs.Password("guess");
				dialogs.Password(null);
				h.Get<Button>("openOneButton").PerformClick();
				h.Pump(100);
				Assert.Equal(new[] { "File Password: The password is wrong. Type it again or cancel.", "Warning: 密码输入错误，登录取消。" }, h.Boxes.Shown);
				// Cancelling unchecks confirmCheck and empties every pairing-file field.
				Assert.False(h.Get<CheckBox>("confirmCheck").Checked);
				Assert.All(new[] { "newValueBox", "channelTextBox2", "primaryBox", "keyCheckTextBox" }, box => Assert.Equal("", h.Get<TextBox>(box).Text));
				// All four queued answers were used.
				Assert.True(dialogs.Done);
			}
			File.Delete(file);
		}

		/// <summary>
		/// Receiver pairing page, the charger checked: Write ID, Write keys and Apply to checked reach the pairing objects of
		/// its pocket receiver (slot 2), an empty group ID gets the program's answer; Channel pairing page: Save writes the
		/// checked base station's ID, key and key check to it, and its row shows the ID.
		/// </summary>
		[Fact]
		public void ReceiverAndChannelPairingButtonsWriteTheCheckedDevices()
		{
			// Slot 2's pairing objects, in the order the Held results below list them.
			string[] receiver = { "3.2", "9.2", "10.2", "11.2.1", "12.2.1" };
			using (FormHarness h = new FormHarness())
			{
				ShowPage(h, "networkDiscoveryTab");
				h.Get<Button>("broadcastGetButton").PerformClick();
				Assert.True(h.PumpUntil(() => h.Get<ListView>("ItemList").Items.Count == 1 && h.Get<ListView>("SixthColumnList").Items.Count == 2, 15000));
				ShowPage(h, "rxPairingTab");
				h.Get<ListView>("ItemList").Items[0].Checked = true;
				h.Get<Button>("secondActionButton").PerformClick();
				// An empty group ID gives two boxes: the number warning, then the failed table
				// write.
				Assert.Equal(new[] { "Warning: Not a valid whole number: ", "Set Request Table: Error setting Charger Table Information: " }, h.Boxes.Shown);
				h.Boxes.Shown.Clear();

				h.Get<TextBox>("ImportPathText").Text = "5";
				h.Get<Button>("secondActionButton").PerformClick();
				// The device holds one less than the typed group ID: 5 becomes 4, and 7 becomes 6
				// below.
				Assert.Equal("4", Held("127.0.0.21", "1.3.6.1.4.1.4991.2.12.17.1.", "12.2.1")[0]);
				h.Get<TextBox>("ManualPrimaryText").Text = "stagekey1";
				h.Get<TextBox>("ManualSecondaryText").Text = "4711";
				h.Get<Button>("thirdActionButton").PerformClick();
				Assert.Equal(new[] { "stagekey1", "4711", "4" }, Held("127.0.0.21", "1.3.6.1.4.1.4991.2.12.17.1.", "9.2", "10.2", "12.2.1"));
				h.Get<TextBox>("ImportPathText").Text = "7";
				h.Get<TextBox>("AddressText").Text = "Stage";
				h.Get<RadioButton>("InactiveRadio").Checked = true;
				h.Get<Button>("ApplyButton").PerformClick();
				// InactiveRadio is held as 0.
				Assert.Equal(new[] { "0", "stagekey1", "4711", "Stage", "6" }, Held("127.0.0.21", "1.3.6.1.4.1.4991.2.12.17.1.", receiver));
				// Each of the three buttons shows this box once.
				Assert.Equal(Enumerable.Repeat("Information: Receivers updated.", 3), h.Boxes.Shown);

				ShowPage(h, "channelPairingTab");
				ListView stations = h.Get<ListView>("SixthColumnList");
				h.Get<ListView>("ChannelList").Items[0].Checked = true;
				stations.Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == "127.0.0.22").Checked = true;
				h.Get<NumericUpDown>("CountUpDown").Value = 9;
				h.Get<TextBox>("SecondValueTextBox").Text = "stationkey1";
				h.Get<TextBox>("FirstValueTextBox").Text = "321";
				h.Get<Button>("SaveButton").PerformClick();
				// As with the group ID, 9 is held as 8, while the row shows 9.
				Assert.Equal(new[] { "8", "stationkey1", "321" }, Held("127.0.0.22", "1.3.6.1.4.1.4991.4.10.", "11.0", "12.0", "13.0"));
				Assert.Equal("9", stations.Items.Cast<ListViewItem>().Single(row => row.SubItems[2].Text == "127.0.0.22").SubItems[5].Text);
				Assert.Equal("Pair: " + ResourceStrings.LookupString(10946), h.Boxes.Shown.Last());
			}
		}

		/// <summary>
		/// Channel matrix page: the channels of a base station moved to the write list load into the grid; a changed
		/// channel name is written to the station, one with other characters than letters, digits and spaces is refused
		/// </summary>
		[Fact]
		public void ChannelMatrixWritesChannelNamesAndRefusesOtherCharacters()
		{
			using (FormHarness h = new FormHarness())
			{
				DeviceWriteTests.Discover(h);
				ShowPage(h, "matrixPage");
				h.Get<ListView>("multichannelListView").Items.Cast<ListViewItem>().Single(row => row.SubItems[1].Text == "127.0.0.22").Selected = true;
				h.Get<Button>("addMatrixStationsButton").PerformClick();
				h.Get<Button>("loadMatrixButton").PerformClick();
				DataGridView grid = h.Get<DataGridView>("channelGrid");
				grid.Rows[1].Cells[5].Value = "Desk";
				h.Get<Button>("writeMatrixButton").PerformClick();
				// TrimEnd because the device returns names with trailing spaces.
				Assert.Equal("Desk", Held("127.0.0.22", "1.3.6.1.4.1.4991.4.20.12.1.3.", "1.2")[0].TrimEnd());

				grid.Rows[1].Cells[5].Value = "A#1";
				h.Get<Button>("writeMatrixButton").PerformClick();
				Assert.EndsWith("It must only contain letters, digits and spaces: A#1", h.Boxes.Shown.Last());
				// The refused name was never written, so the station still holds Desk.
				Assert.Equal("Desk", Held("127.0.0.22", "1.3.6.1.4.1.4991.4.20.12.1.3.", "1.2")[0].TrimEnd());
			}
		}

		/// <summary>
		/// File menu: the transmitter settings saved as an XML profile load back into the transmitter page after its
		/// values were changed; saved again, the profile is the same file.
		/// </summary>
		[Fact]
		public void TransmitterProfileLoadsBackIntoItsPage()
		{
			string first = TempFile(".xml");
			string second = TempFile(".xml");
			using (FormHarness h = new FormHarness())
			using (ModalDialogs dialogs = new ModalDialogs())
			{
				string[] lists = { "audioQualityBox", "micSourceBox", "inputEqPresetBox", "displayBrightnessBox" };
				h.Get<RadioButton>("talkbackButtonOption1").Checked = true;
				foreach (string list in lists)
				{
					// Index 1 differs from the 0 set after saving, so the load can be seen.
					h.Get<ComboBox>(list).SelectedIndex = 1;
				}
				dialogs.File(h.Get<SaveFileDialog>("saveFileDialog"), first);
				h.Get<ToolStripMenuItem>("saveTransmitterSettingsMenuItem").PerformClick();
				foreach (string list in lists)
				{
					h.Get<ComboBox>(list).SelectedIndex = 0;
				}

				dialogs.File(h.Get<OpenFileDialog>("openFileDialog"), first);
				h.Get<ToolStripMenuItem>("loadTransmitterSettingsMenuItem").PerformClick();
				Assert.All(lists, list => Assert.Equal(1, h.Get<ComboBox>(list).SelectedIndex));
				dialogs.File(h.Get<SaveFileDialog>("saveFileDialog"), second);
				h.Get<ToolStripMenuItem>("saveTransmitterSettingsMenuItem").PerformClick();
				// Identical files show that loading restored every saved value, not only the four
				// lists.
				Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
				Assert.True(dialogs.Done);
			}
			File.Delete(first);
			File.Delete(second);
		}
	}
}
