/*
 * Handles the group-pairing grid, where rows come in blocks of four and the first row of each
 * block names a device in column 1, with labels in column 5, settings in column 2 and a marker in
 * column 6. The handlers push values from that grid, or from checked channel-list entries, to
 * devices through WriteDeviceConfig, SetDeviceConfig, ApplyChargerSettings or
 * SetChannelParameters. They then copy the written values into the matching deviceRegistry objects
 * and refresh the lists. Each button handler follows one order: warning-box input checks, a Yes/No
 * prompt, a silent stop when lockButton is checked, a wait cursor, a per-device loop, and a cursor
 * reset on both the normal and the catch path. RemoveMatchingRows keeps the four-row block
 * numbering consistent after rows are deleted.
 */
using System;
using System.Windows.Forms;
using StringTable = ResourceStrings;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Deletes every row whose column 1 text equals deviceId, then renumbers the rows that
        /// remain. Returns true when both passes finish. If anything throws, it shows an error box
        /// and returns false. For example, a row whose column 1 value is null makes ToString throw
        /// before any renumbering happens.
        /// </summary>
        private bool RemoveMatchingRows(string deviceId)
        {
            try
            {
                // Runs backwards so that RemoveAt only shifts rows already visited. Going forwards
                // with matching rows A and B at indexes 0 and 1 would remove A, move B to index 0,
                // then step to index 1 and miss B.
                for (var row = GridView.Rows.Count - 1; row >= 0; row--)
                {
                    if (GridView.Rows[row].Cells[1].Value.ToString() == deviceId)
                    {
                        GridView.Rows.RemoveAt(row);
                    }
                }

                // Renumbers the whole grid, not only the rows after the removed ones, so the block
                // numbers never have gaps.
                for (var row = 0; row < GridView.Rows.Count; row++)
                {
                    // Integer division gives each run of four rows one group number. With nine
                    // rows, column 3 becomes 0,0,0,0,1,1,1,1,2.
                    GridView.Rows[row].Cells[3].Value = row / 4;
                    // Only rows 0 to 3, the first block, get column 6 rewritten. Later rows keep
                    // whatever column 6 already held, and SaveConfig later turns that value into
                    // the 0 or 1 flag.
                    if (row < 4)
                    {
                        GridView.Rows[row].Cells[6].Value = StringTable.LookupString(9912);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception text is appended to a looked-up prefix so the user sees the actual
                // cause.
                MessageBox.Show(StringTable.LookupString(9793) + ex.Message, StringTable.LookupString(9844),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Saves the grid to every device block. It checks the labels, asks for confirmation, and
        /// derives a new id plus an address/secondary pair from IdNumeric. It fills two 32-slot
        /// arrays from the rows, then for each block writes with WriteDeviceConfig, reads back with
        /// ReadFullConfig and compares with ValidateRecord. Finally it mirrors the values into the
        /// registry's multichannel object and updates the source list and editor fields.
        /// </summary>
        private void SaveConfig(object sender, EventArgs e)
        {
            // Declared outside the try so the catch message can name the device being processed.
            // It stays empty if the failure happens before the device loop.
            var deviceId = "";
            try
            {
                // Thirty-two label slots match the 8 groups × 4 channels walked by the matrix loop
                // further down. A grid with more than 32 rows would index past the array and end
                // in the catch block.
                var labels = new string[32];
                // Setting slots run parallel to labels, so slot i of each array describes the same
                // grid row.
                var settings = new string[32];
                // Any row without a label in column 5 stops the save before anything is written.
                // This also means the duplicate check below only ever calls ToString on non-null
                // column 5 values.
                for (var i = 0; i < GridView.Rows.Count; i++)
                {
                    if (GridView.Rows[i].Cells[5].Value == null)
                    {
                        MessageBox.Show(StringTable.LookupString(9854), StringTable.LookupString(9744),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // Compares every pair of rows once (i < j). TrimEnd with an empty array strips
                // trailing white space, so "Ab " and "Ab" count as duplicates while " Ab" and "Ab"
                // do not. The first duplicate found is reported and the save ends.
                for (var i = 0; i < GridView.Rows.Count; i++)
                {
                    for (var j = i + 1; j < GridView.Rows.Count; j++)
                    {
                        if (GridView.Rows[i].Cells[5].Value.ToString()
                                .TrimEnd(new char[0]) ==
                            GridView.Rows[j].Cells[5].Value.ToString().TrimEnd(new char[0]))
                        {
                            MessageBox.Show(
                                StringTable.LookupString(9752) + GridView.Rows[i].Cells[5].Value.ToString() +
                                StringTable.LookupString(9782),
                                StringTable.LookupString(9744),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // Runs on every path that gets past the label checks, whatever the later checks
                // decide.
                saveButton.Enabled = true;
                // An empty grid is only caught here, because with zero rows the two loops above do
                // nothing.
                if (GridView.Rows.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(9710), StringTable.LookupString(9744), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // SelectedIndex is -1 when no mode is chosen. That would not fit the ushort cast
                // below, so the method stops here instead.
                if (modeCombo2.SelectedIndex == -1)
                {
                    MessageBox.Show(StringTable.LookupString(9726), StringTable.LookupString(9744), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // The combo index itself is the mode value. It is passed to WriteDeviceConfig and
                // later compared, as text, with the mode read back.
                var mode = (ushort) modeCombo2.SelectedIndex;
                // Anything other than Yes, including closing the box, cancels the save without a
                // message.
                if (MessageBox.Show(StringTable.LookupString(9622), StringTable.LookupString(9428), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) !=
                    DialogResult.Yes)
                {
                    return;
                }

                // A checked lock ends the save silently, after the user has already confirmed.
                if (lockButton.Checked)
                {
                    return;
                }

                // newId is the ParseIndex form of the IdNumeric text. It is what gets written to
                // each device and stored as channelCount afterwards.
                var newId = MultichannelDevice.ParseIndex(IdNumeric.Text);
                // Produces the address and secondary values from the same IdNumeric text. When
                // this returns false the save stops here, before the cursor changes.
                var success = CryptoHelper.TryCreateSessionKey(IdNumeric.Text, out var newAddress, out var newSecondary);
                if (!success)
                {
                    return;
                }

                // The generated values are shown first and then read back from the text boxes, so
                // address and secondary hold exactly the displayed text.
                addressOutput.Text = newAddress;
                secondaryBox.Text = newSecondary;
                var address = addressOutput.Text;
                var secondary = secondaryBox.Text;
                // The empty-text check comes after ParseIndex and TryCreateSessionKey have already
                // been called with that text. On an empty id, the earlier return on a failed key
                // creation would end the method before this message.
                if (IdNumeric.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(9439), StringTable.LookupString(9744), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // From here on, every exit has to reset both cursor settings. The early returns
                // and the catch block below each do so before showing their message.
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                // All 32 slots are prefilled with an empty label and the default setting text.
                // Slots past the last grid row are therefore written as defaults rather than left
                // null.
                for (var i = 0; i < 32; i++)
                {
                    labels[i] = "";
                    settings[i] = StringTable.LookupString(9457);
                }

                // Grid row i maps to slot i. Rows are read in order, so the first invalid label
                // stops the save and names that label.
                for (var i = 0; i < GridView.Rows.Count; i++)
                {
                    if (GridView.Rows[i].Cells[5].Value != null)
                    {
                        labels[i] = GridView.Rows[i].Cells[5].Value.ToString();
                        // Only non-empty cell values reach IsValidName. A rejected label resets
                        // the cursor before the warning so the dialog is not shown under a busy
                        // cursor.
                        if (!AppUtils.IsValidName(labels[i]))
                        {
                            Cursor.Current = Cursors.Default;
                            Application.UseWaitCursor = false;
                            MessageBox.Show(StringTable.LookupString(9346) + labels[i], StringTable.LookupString(9744),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    else
                    {
                        labels[i] = "";
                    }

                    // A row without a setting in column 2 falls back to the same default text as
                    // the empty slots.
                    if (GridView.Rows[i].Cells[2].Value != null)
                    {
                        settings[i] = GridView.Rows[i].Cells[2].Value.ToString();
                    }
                    else
                    {
                        settings[i] = StringTable.LookupString(9457);
                    }
                }

                // The flag is reset before the loop; inside the loop it is reassigned on each
                // block, so the check after the loop sees the result of the last block processed.
                success = true;
                // Steps through block starts 0, 4, 8 and so on. A 12-row grid gives rows 0, 4 and
                // 8, meaning three devices. Each device is written with the full 32-slot arrays,
                // not only its own four rows.
                for (var row = 0; row < GridView.Rows.Count; row += 4)
                {
                    if (GridView.Rows[row].Cells[1].Value != null)
                    {
                        // The device id comes from the first row of the block. The other three
                        // rows of the block are not consulted for it.
                        deviceId = GridView.Rows[row].Cells[1].Value.ToString();
                        // Only the first block looks the device up. If the registry holds it as a
                        // multichannel or stationary device, its stored name and channel index
                        // replace address and secondary. Those variables are not reset afterwards,
                        // so later blocks are written with the same replaced values.
                        if (row == 0 && deviceRegistry.TryGetDevice(deviceId, out var device) &&
                            device != null)
                        {
                            if (device.Kind == Devices.DeviceType.Multichannel ||
                                device.Kind ==
                                Devices.DeviceType.Stationary)
                            {
                                // The cast assumes both device kinds are MultichannelDevice
                                // instances. Any other runtime type throws and ends in the catch
                                // block.
                                var multichannel =
                                    (MultichannelDevice) device;
                                // The stored values are also shown in CodeBox and NameBox, so the
                                // boxes match what is about to be written.
                                CodeBox.Text = multichannel.selectedName;
                                address = multichannel.selectedName;
                                NameBox.Text = multichannel.lastChannelIndex.ToString();
                                secondary = multichannel.lastChannelIndex.ToString();
                                // The Count guard keeps a row with too few cells from indexing
                                // column 5. PathBox then shows that row's label.
                                if (GridView.Rows[row].Cells.Count > 5)
                                {
                                    PathBox.Text = GridView.Rows[row]
                                        .Cells[5].Value.ToString();
                                }
                            }
                        }

                        // Convert.ToString returns an empty string for a null cell, so both null
                        // and empty column 6 give flag 0 and any other text gives 1. Rows with six
                        // or fewer cells keep 0.
                        var flag = (ushort) 0;
                        if (GridView.Rows[row].Cells.Count > 6)
                        {
                            if (Convert.ToString(GridView.Rows[row]
                                    .Cells[6].Value) == "")
                            {
                                flag = 0;
                            }
                            else
                            {
                                flag = 1;
                            }
                        }

                        // A failed write shows a warning naming the device and moves on to the
                        // next block. It neither stops the loop nor touches the registry.
                        success = WriteDeviceConfig(deviceId, labels, settings, flag, mode, newId,
                            address, secondary);
                        if (!success)
                        {
                            MessageBox.Show(StringTable.LookupString(9297) + deviceId, StringTable.LookupString(9744),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            // Reads back every field written so the next step can compare written
                            // and returned values side by side.
                            success = ReadFullConfig(deviceId, out var readSettings, out var readId,
                                out var readLabels,
                                out var readAddress, out var readSecondary,
                                out var readSolo,
                                out var readMode);
                            if (success)
                            {
                                // Each written value is passed next to its read-back twin. The
                                // flag and mode are turned into strings to match the read values,
                                // and the prefix names the device.
                                success = ValidateRecord(StringTable.LookupString(9341) + deviceId, newId, readId, labels,
                                    readLabels, address,
                                    readAddress,
                                    secondary, readSecondary, settings, readSettings, flag.ToString(),
                                    readSolo,
                                    mode.ToString(), readMode);
                                // A mismatch only shows a message. The registry and list updates
                                // below still run for this device.
                                if (!success)
                                {
                                    MessageBox.Show(StringTable.LookupString(9216));
                                }

                                // Refreshes the registry's cached copy so the lists redrawn below
                                // show the new configuration without another device read.
                                if (deviceRegistry.TryGetMultichannel(deviceId, out var target))
                                {
                                    target.channelCount = Convert.ToUInt16(newId);
                                    // Solo comes from the value the device returned, not from the
                                    // flag that was written.
                                    target.Solo = Convert.ToUInt16(readSolo);
                                    // The index walks the 32 slots in group-major order: slot =
                                    // (group − 1) × 4 + (channel − 1). For example, group 3
                                    // channel 2 uses slot 9.
                                    var index = 0;
                                    for (ushort group = 1; group <= 8; group++)
                                    for (ushort channel = 1; channel <= 4; channel++)
                                    {
                                        target.Matrix[group - 1, channel - 1].Label =
                                            labels
                                                [index];
                                        target.Matrix[group - 1, channel - 1].Group =
                                            settings
                                                [index];
                                        // A slot with no label gets its Group replaced by five
                                        // copies of 255, each formatted with a looked-up format
                                        // string and joined by a looked-up separator. This happens
                                        // whatever setting the grid held for that slot.
                                        if (target.Matrix[group - 1, channel - 1]
                                                .Label == "")
                                        {
                                            target.Matrix[group - 1, channel - 1]
                                                    .Group =
                                                255
                                                    .ToString(
                                                        StringTable.LookupString(9238)) +
                                                StringTable.LookupString(9243) +
                                                255
                                                    .ToString(
                                                        StringTable.LookupString(9238)) +
                                                StringTable.LookupString(9243) +
                                                255
                                                    .ToString(
                                                        StringTable.LookupString(9238)) +
                                                StringTable.LookupString(9243) +
                                                255
                                                    .ToString(
                                                        StringTable.LookupString(9238)) +
                                                StringTable.LookupString(9243) +
                                                255
                                                    .ToString(
                                                        StringTable.LookupString(9238));
                                        }

                                        index += 1;
                                    }

                                    // Convert.ToUInt16 throws for non-numeric text or values
                                    // outside 0 to 65535, and that exception lands in the catch
                                    // block. An empty secondary keeps the previous index.
                                    target.selectedName = address;
                                    if (secondary != "")
                                    {
                                        target.lastChannelIndex =
                                            Convert.ToUInt16(secondary);
                                    }
                                }

                                // Redraws the stationary list from the registry, then patches the
                                // visible columns of each checked source-list entry that has more
                                // than five sub-items.
                                RefreshStationaryList();
                                foreach (
                                    ListViewItem item in sourceList.Items)
                                {
                                    if (item.Checked)
                                    {
                                        if (item.SubItems.Count > 5)
                                        {
                                            // Sub-item 2 holds the device id used for the registry
                                            // lookup. Entries not found as MultichannelDevice are
                                            // left as they are.
                                            var itemId = item.SubItems[2].Text;
                                            if (deviceRegistry.TryGetDevice(
                                                    itemId,
                                                    out var listDevice) &&
                                                listDevice is MultichannelDevice)
                                            {
                                                // Solo equal to 1 shows a looked-up marker in column
                                                // 4. Any other value blanks the column.
                                                if ((listDevice as MultichannelDevice)
                                                    .Solo == 1)
                                                {
                                                    item.SubItems[4]
                                                            .Text =
                                                        StringTable.LookupString(9241);
                                                }
                                                else
                                                {
                                                    item.SubItems[4]
                                                        .Text = "";
                                                }

                                                // Column 5 shows the device's ChannelCount after the
                                                // update above.
                                                item.SubItems[5].Text =
                                                    (listDevice as MultichannelDevice)
                                                    .ChannelCount.ToString();
                                            }
                                        }
                                    }
                                }

                                // Clears the per-device editor fields so no stale values stay on
                                // screen after a save.
                                commentBox2.Text = "";
                                enabledCheck.Text = "";
                                enabledCheck.Checked = false;
                                Code1Box.Text = "";
                                Code2Box.Text = "";
                                Code3Box.Text = "";
                                Code4Box.Text = "";
                                CountUpDown.Text = "";
                                SecondValueTextBox.Text = "";
                                FirstValueTextBox.Text = "";
                                // Clearing and reselecting the first selected item makes the
                                // ListView raise its selection-change events again. Whatever
                                // handles them then runs with the updated data.
                                if (deviceList2.SelectedIndices.Count > 0)
                                {
                                    var selected = deviceList2.SelectedIndices[0];
                                    deviceList2.SelectedIndices.Clear();
                                    deviceList2.Items[selected].Selected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A block whose first row has no device id stops all remaining blocks.
                        // success is forced false so no success message appears.
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        MessageBox.Show(StringTable.LookupString(9250), StringTable.LookupString(9744),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        success = false;
                        break;
                    }
                }

                // The success message depends on the success value left by the last block
                // processed.
                if (success)
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(StringTable.LookupString(9262), StringTable.LookupString(9428), MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                // Resets the cursor on the paths that skip the success message.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Resets the cursor before the error box. deviceId names the last device reached,
                // or is empty if the failure came before the device loop.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(StringTable.LookupString(11227) + deviceId + StringTable.LookupString(11143) + ex.Message,
                    StringTable.LookupString(11140),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the value in newValueBox, plus address and secondary taken from primaryBox and
        /// keyCheckTextBox, to every device block through SetDeviceConfig. There is no read-back.
        /// It needs a non-empty grid, a checked confirmCheck and a non-empty value. Successful
        /// writes are mirrored into the registry's multichannel objects.
        /// </summary>
        private void ApplyNewValue(object sender, EventArgs e)
        {
            // Kept outside the try so the catch message can name the device being written.
            var deviceId = "";
            try
            {
                if (GridView.Rows.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(11150),
                        StringTable.LookupString(11166), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // The unchecked confirmation box and the empty value below show the same looked-up
                // message.
                if (!confirmCheck.Checked)
                {
                    MessageBox.Show(StringTable.LookupString(11174),
                        StringTable.LookupString(11166), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                if (newValueBox.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(11174),
                        StringTable.LookupString(11166), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                if (MessageBox.Show(StringTable.LookupString(11194),
                        StringTable.LookupString(11011), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) !=
                    DialogResult.Yes)
                {
                    return;
                }

                // A checked lock returns silently after the user has already confirmed.
                if (lockButton.Checked)
                {
                    return;
                }

                // The wait cursor starts before parsing, so the parse-failure branch has to reset
                // it.
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                // Unlike SaveConfig, the address and secondary here are taken as typed, not
                // generated.
                var newId = MultichannelDevice.ParseIndex(newValueBox.Text);
                var address = primaryBox.Text;
                var secondary = keyCheckTextBox.Text;
                // The ParseIndex result must be an integer string. Only the check is used;
                // parsedId is not read afterwards and newId goes on as text.
                if (!int.TryParse(newId, out var parsedId))
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(StringTable.LookupString(11014) + newId,
                        StringTable.LookupString(11166), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                var success = true;
                // Steps over block starts 0, 4, 8 and so on. If a block's column 1 is null,
                // deviceId keeps the previous block's id, or stays empty for the first block, and
                // SetDeviceConfig is called with that.
                for (var row = 0; row < GridView.Rows.Count; row += 4)
                {
                    if (GridView.Rows[row].Cells[1].Value != null)
                    {
                        deviceId = GridView.Rows[row].Cells[1].Value.ToString();
                    }

                    var written = SetDeviceConfig(deviceId, newId, address, secondary);
                    // The &= makes any single failed block turn the overall result false, while
                    // the loop still continues with the remaining blocks.
                    success &= written;
                    if (!written)
                    {
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        MessageBox.Show(
                            StringTable.LookupString(11037) + deviceId,
                            StringTable.LookupString(11166), MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }

                    // Only devices that accepted the write and are registered as multichannel get
                    // their cached values updated.
                    if (written && deviceRegistry.TryGetMultichannel(deviceId, out var target))
                    {
                        // newId already parsed as an int, but values outside 0 to 65535 still
                        // throw here and end in the catch block.
                        target.channelCount = Convert.ToUInt16(newId);
                        target.selectedName = address;
                        // An empty secondary leaves lastChannelIndex unchanged instead of failing
                        // the conversion.
                        if (secondary != "")
                        {
                            target.lastChannelIndex = Convert.ToUInt16(secondary);
                        }
                    }
                }

                // The refresh, reselect and list patch run only when every block succeeded.
                if (success)
                {
                    MessageBox.Show(StringTable.LookupString(10946),
                        StringTable.LookupString(11011), MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    RefreshStationaryList();
                    if (deviceList2.SelectedIndices.Count > 0)
                    {
                        var selected = deviceList2.SelectedIndices[0];
                        deviceList2.SelectedIndices.Clear();
                        deviceList2.Items[selected].Selected = true;
                    }

                    // Checked source-list entries show the raw newValueBox text in column 5, not
                    // the ParseIndex form.
                    foreach (var item in sourceList.CheckedItems)
                    {
                        ((ListViewItem) item).SubItems[5].Text = newValueBox.Text;
                    }
                }

                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Resets both cursor settings so a failure does not leave the form looking busy.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(StringTable.LookupString(10977) + deviceId + StringTable.LookupString(10897) + ex.Message,
                    StringTable.LookupString(10902),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Changes the id of every device block to IdNumeric, writing with SetDeviceConfig. The
        /// address and secondary come from TryCreateSessionKey and are shown in addressOutput and
        /// secondaryBox. Both the raw IdNumeric text and its ParseIndex form must parse as
        /// integers. After each successful write, the registry object and CodeBox/NameBox are
        /// updated.
        /// </summary>
        private void ChangeIdOfSelected(object sender, EventArgs e)
        {
            var deviceId = "";
            try
            {
                if (GridView.Rows.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(10904),
                        StringTable.LookupString(10920),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // An empty id is rejected before any parsing or confirmation.
                if (IdNumeric.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(10928),
                        StringTable.LookupString(10920),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The raw text is checked here and its ParseIndex form again further down. Both
                // have to be integers.
                if (!int.TryParse(IdNumeric.Text, out var parsedId))
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(StringTable.LookupString(10823) + IdNumeric.Text,
                        StringTable.LookupString(10920),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The confirmation comes after the input checks, so the user is only asked once
                // the input is usable.
                if (MessageBox.Show(StringTable.LookupString(10846),
                        StringTable.LookupString(10791), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) !=
                    DialogResult.Yes)
                {
                    return;
                }

                if (lockButton.Checked)
                {
                    return;
                }

                // Key generation runs only after confirmation and the lock check. A false result
                // ends the method silently with the cursor still normal.
                var success = CryptoHelper.TryCreateSessionKey(IdNumeric.Text, out var newAddress, out var newSecondary);
                if (!success)
                {
                    return;
                }

                var newId = MultichannelDevice.ParseIndex(IdNumeric.Text);
                // Reuses parsedId as the out target. Only the success of the parse matters here.
                if (!int.TryParse(newId, out parsedId))
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(StringTable.LookupString(10823) + newId,
                        StringTable.LookupString(10920),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Generated values are shown first and then read back from the boxes, so what is
                // written matches what is displayed.
                addressOutput.Text = newAddress;
                secondaryBox.Text = newSecondary;
                var address = addressOutput.Text;
                var secondary = secondaryBox.Text;

                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                success = true;
                // Same block walk as ApplyNewValue. A null column 1 reuses the previous block's
                // device id.
                for (var row = 0; row < GridView.Rows.Count; row += 4)
                {
                    if (GridView.Rows[row].Cells[1].Value != null)
                    {
                        deviceId = GridView.Rows[row].Cells[1].Value.ToString();
                    }

                    var written = SetDeviceConfig(deviceId, newId, address, secondary);
                    // Any failed block makes the overall result false. The loop still tries the
                    // remaining blocks.
                    success &= written;
                    if (!written)
                    {
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        MessageBox.Show(
                            StringTable.LookupString(10794) + deviceId,
                            StringTable.LookupString(10920),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    // Cached registry values change only for devices that accepted the write.
                    if (written && deviceRegistry.TryGetMultichannel(deviceId, out var target))
                    {
                        target.channelCount = Convert.ToUInt16(newId);
                        target.selectedName = address;
                        if (secondary != "")
                        {
                            target.lastChannelIndex = Convert.ToUInt16(secondary);
                        }

                        // CodeBox and NameBox end up showing the last registry device updated.
                        // With an empty secondary, NameBox shows the index the device already had.
                        CodeBox.Text = target.selectedName;
                        NameBox.Text = target.lastChannelIndex.ToString();
                    }
                }

                // The success message, list refresh and reselect happen only when every block
                // succeeded.
                if (success)
                {
                    MessageBox.Show(StringTable.LookupString(10703),
                        StringTable.LookupString(10791), MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    RefreshStationaryList();
                    if (deviceList2.SelectedIndices.Count > 0)
                    {
                        var selected = deviceList2.SelectedIndices[0];
                        deviceList2.SelectedIndices.Clear();
                        deviceList2.Items[selected].Selected = true;
                    }

                    // Checked source-list entries show newValueBox's text in column 5, the same
                    // text ApplyNewValue writes there.
                    foreach (var item in sourceList.CheckedItems)
                    {
                        ((ListViewItem) item).SubItems[5].Text = newValueBox.Text;
                    }
                }

                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Resets the cursor before reporting which device was in progress when the
                // exception occurred.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                    StringTable.LookupString(10734) + deviceId + StringTable.LookupString(10657) + ex.Message,
                    StringTable.LookupString(10662),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes a new value to each checked channel-list entry, choosing the target by
        /// modeCombo2. Index 0 treats the entry as a charger and uses ApplyChargerSettings. Index 1
        /// treats ids containing a looked-up marker as device channels and uses
        /// SetChannelParameters. Any other index writes nothing. After each write it updates the
        /// registry object, patches the checked list rows and redraws the lists. The first failure
        /// stops the remaining entries.
        /// </summary>
        private void UpdateCheckedChannels(object sender, EventArgs e)
        {
            var deviceId = "";
            try
            {
                // At least one entry must be checked, otherwise there is nothing to write.
                if (channelList.CheckedItems.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(10664),
                        StringTable.LookupString(10565), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                if (!confirmCheck.Checked)
                {
                    MessageBox.Show(StringTable.LookupString(10573),
                        StringTable.LookupString(10565), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                if (newValueBox.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(10573),
                        StringTable.LookupString(10565), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                if (MessageBox.Show(StringTable.LookupString(10593),
                        StringTable.LookupString(10551), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) !=
                    DialogResult.Yes)
                {
                    return;
                }

                if (lockButton.Checked)
                {
                    return;
                }

                // The wait cursor is set before parsing, so every early return below resets it.
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                var newId = MultichannelDevice.ParseIndex(newValueBox.Text);
                var address = primaryBox.Text;
                var secondary = keyCheckTextBox.Text;
                // The parsed number is not used further. The check only ensures the ParseIndex
                // output is an integer string.
                if (!int.TryParse(newId, out var parsedId))
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(StringTable.LookupString(10554) + newId,
                        StringTable.LookupString(10565), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // found records whether the last registry lookup succeeded. The final message
                // needs both success and found.
                var success = true;
                var found = false;
                // Items are visited in list order. Unchecked items and items with three or fewer
                // sub-items are skipped.
                for (var i = 0; i < channelList.Items.Count; i++)
                {
                    if (channelList.Items[i].Checked &&
                        channelList.Items[i].SubItems.Count > 3)
                    {
                        deviceId = channelList.Items[i].SubItems[2].Text;
                        // PadRight pads short labels to five characters, so "AB" becomes "AB"
                        // followed by three spaces. Longer labels are left unchanged. The padded
                        // form is what gets validated, written and stored.
                        var label = channelList.Items[i].SubItems[4].Text.PadRight(5);
                        var channelLabel = label;
                        // An invalid label stops the whole run before this entry is written.
                        // Entries earlier in the list may already have been written by then.
                        if (!AppUtils.IsValidName(label))
                        {
                            MessageBox.Show(
                                StringTable.LookupString(10449) + label, StringTable.LookupString(10565),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            Cursor.Current = Cursors.Default;
                            Application.UseWaitCursor = false;
                            return;
                        }

                        // Mode index 0 handles the entry as a charger. The level is fixed at 1,
                        // and that same value is written and then stored in the registry.
                        if (modeCombo2.SelectedIndex == 0)
                        {
                            var level = (ushort) 1;
                            // If the write fails, break leaves success false, so the remaining
                            // checked entries are not attempted.
                            success &= ApplyChargerSettings(deviceId, newId, label, address, secondary,
                                level);
                            if (!success)
                            {
                                Cursor.Current = Cursors.Default;
                                Application.UseWaitCursor = false;
                                MessageBox.Show(StringTable.LookupString(10400) + deviceId,
                                    StringTable.LookupString(10565),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                break;
                            }

                            // found is overwritten for every charger processed. Only the lookup
                            // for the last entry decides whether the final message appears.
                            found = deviceRegistry.TryGetCharger(deviceId, out var charger);
                            if (found)
                            {
                                charger.Comment = label;
                                charger.Index = Convert.ToUInt16(newId);
                                charger.Tag2 = address;
                                if (secondary != "")
                                {
                                    // An empty secondary keeps the charger's previous Flags value.
                                    charger.Flags = Convert.ToUInt16(secondary);
                                }

                                charger.Level = level;
                            }

                            // The sub-item's Tag keeps the padded label as well as its display
                            // text.
                            channelList.Items[i].SubItems[4].Tag = label;
                            var firstIndex =
                                -1;
                            // Patches every checked row, not just the current one, so with several
                            // checked entries this runs once per entry. firstIndex remembers the
                            // first checked row so it can be reselected afterwards.
                            foreach (ListViewItem item in channelList.Items)
                            {
                                if (item.Checked)
                                {
                                    if (firstIndex == -1)
                                    {
                                        firstIndex = item.Index;
                                    }

                                    if (item.SubItems.Count > 6)
                                    {
                                        // Column 5 shows the IdNumeric text, plus a looked-up
                                        // suffix when newId + 1 is below 150. For example, "148"
                                        // gives 149 and gets the suffix, while "149" gives 150 and
                                        // does not. Convert.ToUInt16 throws for values outside 0
                                        // to 65535.
                                        if (Convert.ToUInt16(newId) + 1 <
                                            150)
                                        {
                                            item.SubItems[5].Text =
                                                IdNumeric.Text +
                                                StringTable.LookupString(10309);
                                        }
                                        else
                                        {
                                            item.SubItems[5].Text =
                                                IdNumeric.Text;
                                        }

                                        item.SubItems[6].Text =
                                            StringTable.LookupString(10322);
                                    }
                                }
                            }

                            // The current entry is checked, so firstIndex is at least 0 here.
                            // Toggling Selected off and on raises the selection events again for
                            // that row.
                            if (firstIndex < channelList.Items.Count)
                            {
                                channelList.Items[firstIndex].Selected = false;
                                channelList.Items[firstIndex].Selected = true;
                            }

                            // Reselecting the device list reloads the view that depends on it with
                            // the new values.
                            if (deviceList2.SelectedIndices.Count > 0)
                            {
                                var selected = deviceList2.SelectedIndices[0];
                                deviceList2.SelectedIndices.Clear();
                                deviceList2.Items[selected].Selected = true;
                            }

                            // All seven lists are redrawn after each charger entry, so a run over
                            // many entries repeats the full refresh each time.
                            RefreshDeviceLists3();
                            RefreshDeviceLists2();
                            RefreshDeviceLists();
                            RefreshChargerList();
                            RefreshChargerDetailList();
                            RefreshStationaryList();
                            RefreshTransmitterList();
                        }
                        else if (modeCombo2.SelectedIndex == 1 &&
                                 deviceId.Contains(StringTable.LookupString(10331)))
                        {
                            // Every occurrence of the looked-up text is removed from deviceId
                            // before it is used as the device key for the write and the registry
                            // lookup.
                            deviceId = deviceId.Replace(StringTable.LookupString(10335), "");
                            // Entries with seven or fewer sub-items have no channel index. They
                            // are skipped without changing success or found.
                            if (channelList.Items[i].SubItems.Count > 7)
                            {
                                // The channel index is read from sub-item 7. Text that is not a
                                // number from 0 to 65535 throws into the catch block.
                                var channelIndex = Convert.ToUInt16(channelList.Items[i]
                                    .SubItems[7].Text);
                                // A failed write reports both the device and the channel, then the
                                // break stops the rest of the checked entries.
                                success &= SetChannelParameters(deviceId, channelIndex, newId, channelLabel, address,
                                    secondary);
                                if (!success)
                                {
                                    Cursor.Current = Cursors.Default;
                                    Application.UseWaitCursor = false;
                                    MessageBox.Show(
                                        StringTable.LookupString(10400) + deviceId +
                                        StringTable.LookupString(10338) +
                                        channelIndex.ToString(),
                                        StringTable.LookupString(10565),
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    break;
                                }

                                // success is always true at this point, because the failure branch
                                // above breaks out of the loop.
                                if (success)
                                {
                                    found = deviceRegistry.TryGetChannel(
                                        deviceId, channelIndex,
                                        out var channel);
                                    if (found)
                                    {
                                        // Only the first label and ordinal slots of the channel
                                        // are replaced. Checksum is set to 1 on every update.
                                        channel.Labels[0] = channelLabel;
                                        channel.Ordinals[0] = Convert.ToUInt16(newId);
                                        channel.Tag = address;
                                        if (secondary != "")
                                        {
                                            channel.Version = Convert.ToUInt16(
                                                secondary);
                                        }

                                        var checksum = (ushort) 1;
                                        channel.Checksum = checksum;
                                    }

                                    // Keeps the padded label on the sub-item Tag, the same way the
                                    // charger path does.
                                    channelList.Items[i].SubItems[4].Tag = channelLabel;
                                    var firstIndex = -1;
                                    foreach (ListViewItem item in channelList.Items)
                                    {
                                        if (item.Checked)
                                        {
                                            if (firstIndex == -1)
                                            {
                                                firstIndex = item.Index;
                                            }

                                            if (item.SubItems.Count > 6)
                                            {
                                                // Same suffix rule as the charger path: IdNumeric
                                                // text plus the suffix when newId + 1 is below 150,
                                                // otherwise the plain text.
                                                if (Convert.ToUInt16(newId) +
                                                    1 < 150)
                                                {
                                                    item.SubItems[5]
                                                            .Text =
                                                        IdNumeric.Text +
                                                        StringTable.LookupString(10309);
                                                }
                                                else
                                                {
                                                    item.SubItems[5]
                                                            .Text =
                                                        IdNumeric.Text;
                                                }

                                                item.SubItems[6]
                                                        .Text =
                                                    StringTable.LookupString(10322);
                                            }
                                        }
                                    }

                                    // Toggling the first checked row's selection raises its
                                    // selection events again so the detail view shows the new
                                    // values.
                                    if (firstIndex < channelList.Items.Count)
                                    {
                                        channelList.Items[firstIndex].Selected = false;
                                        channelList.Items[firstIndex].Selected = true;
                                    }

                                    if (deviceList2.SelectedIndices.Count > 0)
                                    {
                                        var selected = deviceList2.SelectedIndices[0];
                                        deviceList2.SelectedIndices.Clear();
                                        deviceList2.Items[selected].Selected = true;
                                    }

                                    // The channel path redraws only four of the lists that the
                                    // charger path redraws.
                                    RefreshDeviceLists2();
                                    RefreshDeviceLists();
                                    RefreshStationaryList();
                                    RefreshTransmitterList();
                                }
                            }
                        }
                    }
                }

                // The non-short-circuit & evaluates both flags. If no entry reached a registry
                // lookup, found stays false and no success message appears even though nothing
                // failed.
                if (success & found)
                {
                    // The message depends on the mode that was active for the writes.
                    if (modeCombo2.SelectedIndex == 1)
                    {
                        MessageBox.Show(StringTable.LookupString(10349),
                            StringTable.LookupString(10551), MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(StringTable.LookupString(10253),
                            StringTable.LookupString(10551), MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }

                // Resets the cursor on every normal exit, including a loop that ended with break.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Resets the cursor before the error box. deviceId shows the entry in progress,
                // possibly with the marker already removed.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(StringTable.LookupString(10288) + deviceId + StringTable.LookupString(12271) + ex.Message,
                    StringTable.LookupString(12268),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
