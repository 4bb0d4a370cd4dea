using System;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;

namespace BoltConfig
{
	/// <summary>
	/// The steps that the other parts of the form call but that were not written: each one hands on to the
	/// existing method that does the work.
	/// </summary>
	public partial class BoltConfigForm : Form
	{
		/// <summary>Root of the device objects; ReadDeviceOids walks it before PollDevice/ProbeDevice read a device</summary>
		private const string DeviceWalkOid = "1.3.6.1.4.1.4991";

		#region Discovery

		/// <summary>
		/// A device found by mDNS, a broadcast GET or SNMPv3 discovery: enters the host lists (the reverse of
		/// RemoveHost) and reads the device into the cache; the hosts list then shows the type the read found.
		/// </summary>
		private void AddDiscoveredHost(string xhost, DeviceType type)
		{
			// The two lists are checked separately, so a host present in only one of them is added
			// to the other and is never listed twice.
			if (!knownHosts.Contains(xhost))
			{
				knownHosts.Add(xhost);
				// The item's key (Name) is the host, which Items[xhost] below and the Remove
				// button look up. Its text is the given type until the read replaces it.
				channelListView.Items.Add(xhost, type.ToString(), "").SubItems.Add(xhost);
			}
			if (!channelNames.Contains(xhost))
			{
				channelNames.Add(xhost);
				deviceListView.Items.Add(xhost, xhost, "");
			}
			ShowListTooltip();
			// The read fills the cache, so it must come before TryGetDevice. A host that is not in
			// the cache after the read keeps the type it was added with.
			ReadDeviceOids(xhost, DeviceWalkOid);
			ExtendedDevice found;
			if (deviceRegistry.TryGetDevice(xhost, out found) && found != null)
			{
				channelListView.Items[xhost].Text = found.Kind.ToString();
			}
			RefreshView(false);
		}

		/// <summary>
		/// Add on the hosts page: the device address typed beside the buttons, handed on as discovery hands on a found host;
		/// an empty or malformed one gets the program's host check and message (as WalkDevice) and is not listed
		/// </summary>
		private void OnAddHostClick(object sender, EventArgs e)
		{
			if (!NetworkHelper.ValidateHostname(hostAddressBox.Text, true))
			{
				MessageBox.Show("Enter valid host name.\r\n" + hostAddressBox.Text, "Invalid host", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			AddDiscoveredHost(hostAddressBox.Text, DeviceType.Unknown);
		}

		/// <summary>
		/// Remove on the hosts page: the hosts selected in its two lists leave the lists and the cache (RemoveHost)
		/// </summary>
		private void OnRemoveHostsClick(object sender, EventArgs e)
		{
			// Rows are keyed by host, and Distinct means a host selected in both lists is removed
			// only once. The array is built before RemoveHost changes the lists.
			foreach (string xhost in deviceListView.SelectedItems.Cast<ListViewItem>().Concat(channelListView.SelectedItems.Cast<ListViewItem>()).Select(row => row.Name).Distinct().ToArray())
			{
				RemoveHost(xhost);
			}
			RefreshView(false);
		}

		/// <summary>
		/// Clear on the hosts page: every host leaves the lists and the cache (RemoveHost)
		/// </summary>
		private void OnClearHostsClick(object sender, EventArgs e)
		{
			// Union drops hosts present in both sets, and the array is built before RemoveHost
			// changes them.
			foreach (string xhost in knownHosts.Union(channelNames).ToArray())
			{
				RemoveHost(xhost);
			}
			RefreshView(false);
		}

		private void UpdateDeviceList_DiscoveryResponse(SnmpmgrDiscoveryResponseEventArgs e, DeviceType deviceType)
		{
			AddDiscoveredHost(e.SourceAddress, deviceType);
		}

		private void OnDiscoveryRequested(object sender, EventArgs e)
		{
			RefreshView(true);
			// dataLoaded is set only after the refresh has run.
			dataLoaded = true;
		}

		/// <summary>
		/// Refills the device views from the cache: the lists of the pages, the device list and the list of the discovery
		/// page; with rereadHosts the known hosts are read again first (not in lock mode, whose lists show demo rows)
		/// </summary>
		private void RefreshView(bool rereadHosts)
		{
			// In lock mode, no device is read, even when a reread is asked for.
			if (rereadHosts && !lockButton.Checked)
			{
				foreach (string xhost in channelNames.ToArray())
				{
					ReadDeviceOids(xhost, DeviceWalkOid);
				}
			}
			RefreshDeviceViews();
			RefreshDeviceList(this, null);
			ShowFoundDevices();
		}

		/// <summary>
		/// The device list outside lock mode (RefreshDeviceList fills it with demo rows in lock mode): the devices of the
		/// cache and the units in the chargers' slots, of the type chosen in the type filter (all for its first entry), in
		/// the columns ShowSelectedDevice reads (the layout of RefreshDeviceList3); the status bar counts them
		/// </summary>
		private void ShowCachedDevices()
		{
			string selectedType = "";
			if (deviceTypeFilter.SelectedItem != null)
			{
				selectedType = deviceTypeFilter.SelectedItem.ToString();
			}
			deviceList2.Items.Clear();
			ClearDetailTabs(detailTabs);
			foreach (string xhost in deviceRegistry.Keys)
			{
				ExtendedDevice device = deviceRegistry[xhost];
				AddDeviceRow(selectedType, device.GetDeviceTypeName(), device.Id, xhost, "", device.Description, device.Title);
				if (device.Kind == DeviceType.Charger)
				{
					foreach (DeviceRecord record in ((Device)device).Entries.Values)
					{
						// A slot row's address is the charger's host with a suffix appended, and
						// its unit column holds the record's level.
						AddDeviceRow(selectedType, record.GetDeviceTypeName(), record.Id, xhost + ResourceStrings.LookupString(48225), record.Level.ToString(), record.FullCode, record.Title);
					}
				}
			}
			UpdateDeviceCounts();
		}

		private void AddDeviceRow(string selectedType, string typeName, string name, string address, string unit, string firmware, string title)
		{
			// Index 0 shows every type. Otherwise only rows whose type name equals the selected
			// text pass. With nothing selected (index -1, text ""), only rows with an empty type
			// name pass.
			if (deviceTypeFilter.SelectedIndex != 0 && selectedType != typeName)
			{
				return;
			}
			// There are nine columns: type, name, address, empty, unit, firmware, title and two
			// empty cells. The empty cells keep the positions that ShowSelectedDevice reads.
			ListViewItem row = deviceList2.Items.Add(typeName);
			row.SubItems.Add(name);
			row.SubItems.Add(address);
			row.SubItems.Add("");
			row.SubItems.Add(unit);
			row.SubItems.Add(firmware);
			row.SubItems.Add(title);
			row.SubItems.Add("");
			row.SubItems.Add("");
		}

		/// <summary>
		/// The list of the discovery page (PopulateDeviceList fills it with demo rows in lock mode): the devices of the
		/// cache and the units in the chargers' slots, with the address and slot that BuildDeviceMenu reads, and a unit's
		/// battery level and health as the unit pages show them and its state as the slot scan shows it
		/// </summary>
		private void ShowFoundDevices()
		{
			if (lockButton.Checked)
			{
				PopulateDeviceList(this, null);
				return;
			}
			deviceList.Items.Clear();
			foreach (string xhost in deviceRegistry.Keys)
			{
				ExtendedDevice device = deviceRegistry[xhost];
				// Device rows fill three columns; the slot rows below fill seven, with the
				// threshold shown as a percentage.
				ListViewItem row = deviceList.Items.Add(device.GetDeviceTypeName());
				row.SubItems.Add(device.Id);
				row.SubItems.Add(xhost);
				if (device.Kind == DeviceType.Charger)
				{
					foreach (DeviceRecord record in ((Device)device).Entries.Values)
					{
						row = deviceList.Items.Add(record.GetDeviceTypeName());
						row.SubItems.Add(record.Id);
						row.SubItems.Add(xhost);
						row.SubItems.Add(record.Level.ToString());
						row.SubItems.Add(record.Threshold.ToString() + "%");
						row.SubItems.Add(DeviceRecord.FormatCount(record.Span));
						row.SubItems.Add(record.Notes);
					}
				}
			}
		}

		/// <summary>
		/// The option "load devices when this page opens" of the hosts page (MainTabSelected reads autoLoad)
		/// </summary>
		private void OnAutoLoadChanged(object sender, EventArgs e)
		{
			autoLoad = autoCheck.Checked;
		}

		/// <summary>
		/// Refills every list that shows devices of the cache
		/// </summary>
		private void RefreshDeviceViews()
		{
			RefreshDeviceLists();
			RefreshDeviceLists2();
			RefreshDeviceLists3();
			RefreshDeviceListView();
			RefreshChargerList();
			RefreshChargerDetailList();
			RefreshTransmitterList();
			RefreshMultichannelList();
			RefreshStationaryList();
			RefreshStationaryGrid();
		}

		#endregion

		#region Detail tabs

		/// <summary>
		/// Takes all pages off a tab control; the callers put back the pages of the selected device. The multichannel
		/// page's pairing boxes, which only a multichannel fills (a stationary shows the same page), start empty.
		/// </summary>
		private void ClearDetailTabs(TabControl tabs)
		{
			tabs.TabPages.Clear();
			// The chained assignment gives all four boxes "".
			secondNameBox.Text = secondFourthBox.Text = secondValueBox.Text = combinedCodeBox.Text = "";
		}

		/// <summary>
		/// Shows a charger in the form: all of it, or only the notice when the detail pages are hidden (mode "")
		/// </summary>
		private void BuildDevice(string downloadPath, ExtendedDevice device)
		{
			// Both kinds are shown as a MultichannelDevice, and the cast throws for an object of
			// another class. Kinds other than these and Charger show nothing.
			if (device.Kind == DeviceType.Multichannel || device.Kind == DeviceType.Stationary)
			{
				LoadMultichannelToForm(downloadPath, (MultichannelDevice)device);
				return;
			}
			if (device.Kind != DeviceType.Charger)
			{
				return;
			}
			if (currentMode == "")
			{
				ConfirmDeviceExists(downloadPath, (Device)device);
			}
			else
			{
				LoadConfigToForm(downloadPath, (Device)device);
			}
		}

		/// <summary>
		/// Shows a base station in the form: its general settings, its audio settings, channel grids and matrix (the
		/// counterpart of SaveConfigFromForm, which takes them back before the Write of the audio matrix tab)
		/// </summary>
		private void LoadMultichannelToForm(string downloadPath, MultichannelDevice device)
		{
			// The General page's header, as LoadConfigToForm fills it for a charger (defaultNameBox is the firmware Update's host)
			channelTextBox.Text = device.Manufacturer;
			onRadio.Checked = device.Model == ResourceStrings.LookupString(55287);
			// Exactly one of the two radios stays checked.
			offRadio.Checked = !onRadio.Checked;
			defaultNameBox.Text = device.SerialNumber;
			portTextBox.Text = device.Version;
			remarksTextBox.Text = device.Location;
			statusTextBox.Text = device.Owner;
			extraTextBox.Text = device.Notes;
			uniqueTextBox.Text = device.Tag;
			titleLabel.Text = device.Description;
			nameLabel3.Text = device.Title;
			// slots, units and slot firmware are a charger's only
			slotLabel.Text = repeatLabel.Text = "";
			primaryLabel.Text = secondaryLabel.Text = tertiaryLabel.Text = quaternaryLabel.Text = valueLabel.Text = "";

			FilePathTextBox.Text = device.Id;
			// SelectedIndex past the last item throws ArgumentOutOfRangeException. An out-of-range
			// Level leaves the source box and the mode as they were, while the guarded boxes below
			// get -1, which clears them.
			if (device.Level < SourceComboBox.Items.Count)
			{
				SourceComboBox.SelectedIndex = device.Level;
				SelectMode(device.Level, device.Mute);
			}
			TargetComboBox.SelectedIndex = device.matrixOffset < TargetComboBox.Items.Count ? device.matrixOffset : -1;
			CompressCheckBox.Checked = device.Solo == 1;

			// ErrorCode 11 selects entry 2. Codes 0 and 1 select the same index, and any other
			// value clears the selection.
			deviceTypeCombo.SelectedIndex = device.ErrorCode == 11 ? 2 : device.ErrorCode < 2 ? device.ErrorCode : -1;
			rangeCombo.SelectedIndex = device.Mute < rangeCombo.Items.Count ? device.Mute : -1;
			groupCombo.SelectedIndex = device.Level < groupCombo.Items.Count ? device.Level : -1;
			groupIdTextBox.Text = device.Gain.ToString();
			groupNameTextBox.Text = device.Comment;
			modeCombo.SelectedIndex = device.Solo < modeCombo.Items.Count ? device.Solo : -1;
			channelCountTextBox.Text = device.ChannelCount.ToString();
			channelIdTextBox.Text = device.Priority.ToString();
			channelNameTextBox.Text = device.Description2;
			speedCombo.SelectedIndex = device.ChannelMode < speedCombo.Items.Count ? device.ChannelMode : -1;
			priorityCombo.SelectedIndex = device.matrixOffset < priorityCombo.Items.Count ? device.matrixOffset : -1;
			locationTextBox.Text = device.selectedName;
			levelTextBox.Text = device.lastChannelIndex.ToString();

			detailsGrid.Rows.Clear();
			// The loop runs over InputChannelIds, so InputChannels must have at least as many
			// entries.
			for (int idx = 0; idx < MultichannelDevice.InputChannelIds.Length; idx++)
			{
				int row = detailsGrid.Rows.Add(device.InputChannels[idx].Name, device.InputChannels[idx].Description, null, device.InputChannels[idx].Flags != 0);
				DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)detailsGrid.Rows[row].Cells[2];
				// The cell's choices come from the channel's own label list and are added before
				// the value is set. A DataGridViewComboBoxCell whose value is not among its items
				// raises DataError when it is drawn, so Level as text must be one of the labels.
				cell.Items.AddRange(MultichannelDevice.GetChannelLabels(((MultichannelDevice.AudioInputChannelIndex)MultichannelDevice.InputChannelIds[idx]).ToString()));
				cell.Value = device.InputChannels[idx].Level.ToString();
			}
			secondaryGrid.Rows.Clear();
			for (int idx = 0; idx < MultichannelDevice.OutputChannelIds.Length; idx++)
			{
				int row = secondaryGrid.Rows.Add(device.OutputChannels[idx].Name, device.OutputChannels[idx].Description, null, device.OutputChannels[idx].Flags != 0);
				DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)secondaryGrid.Rows[row].Cells[2];
				cell.Items.AddRange(MultichannelDevice.GetChannelLabels(((MultichannelDevice.AudioOutputChannelIndex)MultichannelDevice.OutputChannelIds[idx]).ToString()));
				cell.Value = device.OutputChannels[idx].Level.ToString();
			}
			matrixGrid.Rows.Clear();
			// This adds thirty-two rows, x outer and y inner, so row x*4+y holds Matrix[x, y]:
			// x=2, y=3 is row 11. Matrix must be at least 8 by 4.
			for (int x = 0; x < 8; x++)
			{
				for (int y = 0; y < 4; y++)
				{
					matrixGrid.Rows.Add(x.ToString(), y.ToString(), device.Matrix[x, y].Group, device.Matrix[x, y].Label);
				}
			}
		}

		/// <summary>
		/// Shows a slot device in the form: all settings, or only the basic ones when its settings page is hidden (mode "")
		/// </summary>
		private void BuildDevice(string downloadPath, DeviceRecord record)
		{
			bool brief = currentMode == "";
			switch (record.Kind)
			{
				case DeviceType.PocketTransmitter:
					if (brief) { LoadDeviceFormBrief(downloadPath, (PocketTransmitterDevice)record); }
					else { LoadDeviceForm(downloadPath, (PocketTransmitterDevice)record); }
					break;
				case DeviceType.PocketReceiver:
					if (brief) { LoadDeviceFormV2Brief(downloadPath, (PocketReceiverDevice)record); }
					else { LoadDeviceFormV2(downloadPath, (PocketReceiverDevice)record); }
					break;
				case DeviceType.Handheld:
					if (brief) { LoadPocketDeviceForm(downloadPath, (HandheldDevice)record); }
					else { LoadDeviceFormV3(downloadPath, (HandheldDevice)record); }
					break;
			}
		}

		/// <summary>
		/// Copies the form into the device before it is written (multichannel base stations)
		/// </summary>
		private void FetchAllChannelStates(string uploadPath, ExtendedDevice device)
		{
			// Only a Multichannel is copied from the form; other kinds, Stationary included, are
			// left unchanged.
			if (device.Kind == DeviceType.Multichannel)
			{
				SaveConfigFromForm(uploadPath, (MultichannelDevice)device);
			}
		}

		/// <summary>
		/// Shows the charger settings just written (now in the cache) again
		/// </summary>
		private void UpdateRFStatus()
		{
			Device charger;
			if (deviceRegistry.TryGetCharger(deviceNameLabel.Text, out charger))
			{
				LoadConfigToForm(deviceNameLabel.Text, charger);
			}
			// The views are refilled even when the shown host is not a cached charger.
			RefreshDeviceViews();
		}

		/// <summary>
		/// Shows the audio path values just written (now in the cache) in the channel grids of the shown base station,
		/// so that a later SaveConfigFromForm takes them over; grid row n is channel n, cell 2 its level, cell 3 its on/off flag.
		/// </summary>
		private void AudioPathSetValue(string serverHostname, MultichannelDevice srv)
		{
			// Only the base station shown in the form is updated; a write to another host leaves
			// the grids as they are.
			if (serverHostname != deviceNameLabel.Text)
			{
				return;
			}
			// Both bounds are checked, so neither a grid with fewer rows than the device has
			// channels nor the reverse is indexed past its end.
			for (int idx = 0; idx < detailsGrid.Rows.Count && idx < srv.InputChannels.Length; idx++)
			{
				detailsGrid.Rows[idx].Cells[2].Value = srv.InputChannels[idx].Level.ToString();
				detailsGrid.Rows[idx].Cells[3].Value = srv.InputChannels[idx].Flags != 0;
			}
			for (int idx = 0; idx < secondaryGrid.Rows.Count && idx < srv.OutputChannels.Length; idx++)
			{
				secondaryGrid.Rows[idx].Cells[2].Value = srv.OutputChannels[idx].Level.ToString();
				secondaryGrid.Rows[idx].Cells[3].Value = srv.OutputChannels[idx].Flags != 0;
			}
		}

		#endregion

		#region System configuration grid

		/// <summary>
		/// A base station checked in the system list brings its four channels into the pairing grid (the demo rows in
		/// lock mode); unchecked, its rows leave the grid again
		/// </summary>
		private void OnSourceItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// A row with no third column carries no address and is ignored.
			if (e.Item.SubItems.Count <= 2)
			{
				return;
			}
			string deviceId = e.Item.SubItems[2].Text;
			if (!e.Item.Checked)
			{
				RemoveMatchingRows(deviceId);
			}
			else if (lockButton.Checked)
			{
				AddOidRows(deviceId);
			}
			else if (!AddMatchingRows(deviceId))
			{
				// Setting Checked raises ItemChecked again with the item unchecked, so
				// RemoveMatchingRows runs for this address.
				e.Item.Checked = false;
			}
		}

		/// <summary>
		/// The four pairing grid rows of a base station, as TryAddDeviceRow builds the matrix grid's: station, address,
		/// group, block, channel, label; the first block is the solo one (as RemoveMatchingRows marks it)
		/// </summary>
		private bool AddMatchingRows(string deviceId)
		{
			// A station whose address is already in column 1 is not added a second time.
			for (int row = 0; row < GridView.Rows.Count; row++)
			{
				if (GridView.Rows[row].Cells[1].Value.ToString() == deviceId)
				{
					MessageBox.Show(ResourceStrings.LookupString(7625) + deviceId + ResourceStrings.LookupString(7629), ResourceStrings.LookupString(7659), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
			}
			// Thirty-two rows hold eight blocks of four channels, so a ninth station is refused
			// with a message.
			if (GridView.Rows.Count >= 32)
			{
				MessageBox.Show(ResourceStrings.LookupString(7862), ResourceStrings.LookupString(7783), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			MultichannelDevice multichannel;
			if (!deviceRegistry.TryGetMultichannel(deviceId, out multichannel))
			{
				MessageBox.Show(ResourceStrings.LookupString(7625) + deviceId + ResourceStrings.LookupString(7667), ResourceStrings.LookupString(7659), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			// Each base station takes a block of four rows, so the block number is the row count
			// divided by four: with 8 rows already in the grid, the new rows get block 2.
			int block = GridView.Rows.Count / 4;
			string[] names = multichannel.FindChannelNames();
			for (int channel = 0; channel < 4; channel++)
			{
				// Columns: station ID, address, owner, block, channel, channel name, the solo mark
				// (block 0 only) and an empty last cell. names must hold at least four entries.
				GridView.Rows.Add(new object[] { multichannel.Id, deviceId, multichannel.ownerName, block.ToString(), channel.ToString(), names[channel], block == 0 ? ResourceStrings.LookupString(9912) : "", "" });
			}
			return true;
		}

		#endregion

		#region Receiver and channel pairing pages

		/// <summary>
		/// Receiver pairing page: the pairing values go to each pocket receiver in the chargers checked in its list through
		/// the per-unit write of the Pairing page's "Apply to receivers", and into the cache as that page keeps them (not in
		/// lock mode, as there). A value given as null is the unit's own (ID, name, on/off); an empty key or key check is not
		/// written.
		/// </summary>
		private void WriteCheckedReceivers(string id, string name, string key, string keyCheck, ushort? enable)
		{
			if (lockButton.Checked)
			{
				return;
			}
			bool found = false;
			bool success = true;
			foreach (ListViewItem row in ItemList.CheckedItems)
			{
				Device charger;
				if (row.SubItems.Count <= 2 || !deviceRegistry.TryGetCharger(row.SubItems[2].Text, out charger))
				{
					continue;
				}
				foreach (PocketReceiverDevice unit in charger.Entries.Values.OfType<PocketReceiverDevice>())
				{
					found = true;
					// A null argument stands for the unit's own value, which is its first ordinal,
					// its first label or its Checksum.
					string unitId = id ?? unit.Ordinals[0].ToString();
					string unitName = name ?? unit.Labels[0];
					ushort unitEnable = enable ?? unit.Checksum;
					// A failed write leaves this unit's cache entry unchanged and marks the round
					// as failed, but the other units are still written.
					if (!WriteChargerSettingsAtIndex(row.SubItems[2].Text, unit.Id, unitId, unitName, key, keyCheck, unitEnable))
					{
						success = false;
						continue;
					}
					// Convert.ToUInt16 throws on text that is not a whole number from 0 to 65535.
					// This runs after the write has succeeded.
					unit.Ordinals[0] = Convert.ToUInt16(unitId);
					unit.Labels[0] = unitName;
					// An empty key or key check is neither written nor stored, so the unit keeps
					// its cached value.
					if (key != "")
						unit.Tag = key;
					if (keyCheck != "")
						unit.Version = Convert.ToUInt16(keyCheck);
					unit.Checksum = unitEnable;
				}
			}
			// When no receiver is found, a warning shows. When any write failed, neither message
			// shows.
			if (!found)
			{
				MessageBox.Show(ResourceStrings.LookupString(56986), ResourceStrings.LookupString(57004), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (success)
			{
				MessageBox.Show(ResourceStrings.LookupString(56819), ResourceStrings.LookupString(56704), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void OnWriteReceiverIdClick(object sender, EventArgs e)
		{
			WriteCheckedReceivers(DeviceRecord.DecrementNumeric(ImportPathText.Text), null, "", "", null);
		}

		private void OnWriteReceiverKeysClick(object sender, EventArgs e)
		{
			WriteCheckedReceivers(null, null, ManualPrimaryText.Text, ManualSecondaryText.Text, null);
		}

		private void OnApplyToCheckedReceiversClick(object sender, EventArgs e)
		{
			// The on/off value is 1 when activeRadio is checked, otherwise 0.
			WriteCheckedReceivers(DeviceRecord.DecrementNumeric(ImportPathText.Text), AddressText.Text, ManualPrimaryText.Text, ManualSecondaryText.Text, (ushort)(activeRadio.Checked ? 1 : 0));
		}

		/// <summary>
		/// Save on the channel pairing page: the checked base station's details (system ID, key, key check) written to it
		/// through SetDeviceConfig, whose values they are, and kept in the cache as its other callers keep them (not in lock
		/// mode, as there)
		/// </summary>
		private void OnSaveStationClick(object sender, EventArgs e)
		{
			if (lockButton.Checked)
			{
				return;
			}
			// The checked rows are copied first, because RefreshStationaryList runs inside the
			// loop.
			foreach (ListViewItem row in SixthColumnList.CheckedItems.Cast<ListViewItem>().ToArray())
			{
				string address = row.SubItems[2].Text;
				string id = MultichannelDevice.ParseIndex(CountUpDown.Text);
				MultichannelDevice station;
				// The cache changes only when the write succeeds and the address belongs to a
				// cached base station. Each success refreshes the list and shows its own message.
				if (SetDeviceConfig(address, id, SecondValueTextBox.Text, FirstValueTextBox.Text) && deviceRegistry.TryGetMultichannel(address, out station))
				{
					// This throws on a system ID that is not a whole number from 0 to 65535.
					station.channelCount = Convert.ToUInt16(id);
					station.selectedName = SecondValueTextBox.Text;
					if (FirstValueTextBox.Text != "")
						station.lastChannelIndex = Convert.ToUInt16(FirstValueTextBox.Text);
					RefreshStationaryList();
					MessageBox.Show(ResourceStrings.LookupString(10946), ResourceStrings.LookupString(11011), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		#endregion

		#region Read-back checks (pairs of written and read-back values)

		private static string[] SplitLines(string text)
		{
			// Only CRLF separates lines, and empty entries are kept: "a\r\nb\r\n" gives "a", "b"
			// and "".
			return text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
		}

		private bool ValidateRecord(string name, string index, string readIndex, string[] labels, string readLabels, string address, string readAddress, string secondary, string readSecondary, string[] groups, string readGroups, string solo, string readSolo, string mode, string readMode)
		{
			// Each pair of arrays is compared by position, with the read-back values first. The
			// zeros and empty numeric arrays leave nothing numeric to compare.
			return ValidateStringTables(name, name, 0, 0, 0, 0, 0, 0,
				new string[] { readIndex, readAddress, readSecondary, readSolo, readMode }, new string[] { index, address, secondary, solo, mode },
				SplitLines(readLabels).Concat(SplitLines(readGroups)).ToArray(), labels.Concat(groups).ToArray(),
				new ushort[0], new ushort[0], new short[0], new short[0], new ushort[0], new ushort[0], new short[0], new short[0]);
		}

		private bool ValidateEntry(string name, string number, string readNumber, string comment, string readComment, string address, string readAddress, string secondary, string readSecondary)
		{
			return ValidateStringTables(name, name, 0, 0, 0, 0, 0, 0,
				new string[] { readNumber, readComment, readAddress, readSecondary }, new string[] { number, comment, address, secondary },
				new string[0], new string[0],
				new ushort[0], new ushort[0], new short[0], new short[0], new ushort[0], new ushort[0], new short[0], new short[0]);
		}

		private bool ValidateDevice(string name, string number, string readNumber, string comment, string readComment, string address, string readAddress, string secondary, string readSecondary, ushort level, ushort readLevel)
		{
			// The levels are compared as text, together with the other read-back strings.
			return ValidateStringTables(name, name, 0, 0, 0, 0, 0, 0,
				new string[] { readNumber, readComment, readAddress, readSecondary, readLevel.ToString() }, new string[] { number, comment, address, secondary, level.ToString() },
				new string[0], new string[0],
				new ushort[0], new ushort[0], new short[0], new short[0], new ushort[0], new ushort[0], new short[0], new short[0]);
		}

		private bool ValidateLines(string name, string[] firstLines, string readFirstLines, string[] secondLines, string readSecondLines)
		{
			return ValidateStringTables(name, name, 0, 0, 0, 0, 0, 0,
				SplitLines(readFirstLines), firstLines, SplitLines(readSecondLines), secondLines,
				new ushort[0], new ushort[0], new short[0], new short[0], new ushort[0], new ushort[0], new short[0], new short[0]);
		}

		/// <summary>
		/// A checked channel has no name: true when the user wants to enter it first (the write is not started)
		/// </summary>
		private bool ConfirmAddressEntry(string address)
		{
			// Yes returns true, meaning that the name is entered first and nothing is written.
			return MessageBox.Show("A checked channel has no name ('" + address + "'). Enter the name before the configuration is written?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		#endregion

		#region Other steps

		/// <summary>
		/// The rows of a list whose item or one of its sub-items has the given name (key), as ListView's
		/// Items.Find(key, true) returns them on .NET; Mono's Find does not look at the sub-items.
		/// </summary>
		private static ListViewItem[] FindRows(ListView list, string key)
		{
			// Names match regardless of case, as Items.Find matches keys. A row counts when its
			// own name or any of its sub-items' names equals the key.
			return list.Items.Cast<ListViewItem>().Where(row => string.Equals(row.Name, key, StringComparison.OrdinalIgnoreCase) ||
				row.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(cell => string.Equals(cell.Name, key, StringComparison.OrdinalIgnoreCase))).ToArray();
		}

		/// <summary>
		/// Appends to the output box, as every other writer of that box does
		/// </summary>
		private void AppendText(string text)
		{
			if (!suppressOutput)
			{
				outputBox.AppendText(text);
			}
		}

		/// <summary>
		/// "Debug output" on the discovery tab: while it is checked, the output box (Log tab) shows what the SNMP tool,
		/// the SSH console and the device reads write to it
		/// </summary>
		private void OnDebugOutputChanged(object sender, EventArgs e)
		{
			suppressOutput = !debugCheck.Checked;
		}

		/// <summary>
		/// Lock (demo) mode: stops the scan and auto refresh timers; the demo rows are filled by the caller
		/// </summary>
		private void ApplyLockState()
		{
			// isStopped keeps ScanDevices from restarting refreshTimer. The stop request makes a
			// tick already queued on autoRefreshTimer stop that timer too.
			refreshTimer.Stop();
			isStopped = true;
			autoRefreshStopRequested = true;
			autoRefreshTimer.Stop();
		}

		/// <summary>
		/// Leaving lock (demo) mode: the lists show the devices of the cache again instead of the demo rows, the device
		/// list all types (as OnFormLoad selects the first filter entry for the demo rows)
		/// </summary>
		private void OnLockReleased(object sender, EventArgs e)
		{
			// This runs for both states, but only releasing the lock refills the lists.
			if (lockButton.Checked)
			{
				return;
			}
			if (deviceTypeFilter.Items.Count > 0)
			{
				// Setting index 0 on an empty box would throw.
				deviceTypeFilter.SelectedIndex = 0;
			}
			RefreshView(false);
		}

		/// <summary>
		/// Clears the fields of the second (RX) pairing file, the counterpart of ClearFileFields
		/// </summary>
		private void ClearFields()
		{
			try
			{
				toolTip.SetToolTip(ManualLabel, "");
				ManualLabel.Text = "";
				ImportPathText.Text = "";
				AddressText.Text = "";
				ManualPrimaryText.Text = "";
				ManualSecondaryText.Text = "";
			}
			catch (Exception exp)
			{
				MessageBox.Show(ResourceStrings.LookupString(28825) + exp.Message, ResourceStrings.LookupString(28861),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The running data (the dump data is FetchSecondStringAsync)
		/// </summary>
		private string DownloadText()
		{
			// Result blocks the calling thread until the download ends, and a failure surfaces as
			// an AggregateException.
			return FetchFirstStringAsync().Result;
		}

		/// <summary>
		/// Resets the slot board before a walk
		/// </summary>
		private void ResetSlotBoard()
		{
			ResetGridColors(this, null);
		}

		/// <summary>
		/// Tick of the slot scan (refreshTimer): one more scan; ScanDevices starts the timer again unless stopped
		/// </summary>
		private void OnRefreshTimerTick(object sender, EventArgs e)
		{
			ScanDevices(true);
		}

		/// <summary>
		/// Tick of the automatic refresh (autoRefreshTimer): re-reads the devices each interval until Stop sets autoRefreshStopRequested;
		/// autoRefreshRoundRunning tells Stop that a round is still running
		/// </summary>
		private void OnAutoRefreshTick(object sender, EventArgs e)
		{
			// A tick raised before the stop was asked for stops the timer here without reading
			// anything.
			if (autoRefreshStopRequested)
			{
				autoRefreshTimer.Stop();
				return;
			}
			autoRefreshRoundRunning = true;
			try
			{
				RefreshView(true);
				autoRefreshRounds++;
				roundsBox.Text = autoRefreshRounds.ToString();
				deviceCountBox.Text = deviceRegistry.Count.ToString();
			}
			finally
			{
				// This is cleared in finally, so the flag is false again even when RefreshView
				// throws.
				autoRefreshRoundRunning = false;
			}
		}

		/// <summary>
		/// Test > Output speed test: times the output box's line writer (RunLogStressTest)
		/// </summary>
		private void OnLogStressTestClick(object sender, EventArgs e)
		{
			RunLogStressTest();
		}

		#endregion
	}
}
