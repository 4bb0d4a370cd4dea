/*
 * Saves a multichannel configuration from the form in two stages, then runs the handlers for an
 * inline text editor and for track bars. Stage one checks the grid and the checked channel list,
 * gets a primary and secondary value pair, and writes the grid to each device in blocks of four
 * rows. Each block is read back, compared, and copied into the registry objects and list views.
 * Stage two writes the per-channel or charger settings of every checked channel item the same way,
 * then can append a password-protected log entry to a chosen file. The addressOutput and
 * secondaryBox text boxes carry the value pair from stage one into stage two and the backup. The
 * inline editor opens over column 4 of channelList when that cell is clicked and closes on Enter,
 * Escape, any key release, focus loss or a column change.
 */
namespace BoltConfig
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using BoltConfig.Devices;
    using BoltConfig.Forms;

    using nsoftware.IPWorksSNMP;
    using nsoftware.IPWorksZip;
    using nsoftware.IPWorksEncrypt;
    using ChannelDevice = Device;
    using Channel = DeviceRecord;
    using ConfiguredDevice = ExtendedDevice;
    using StringTable = ResourceStrings;

    public partial class BoltConfigForm : System.Windows.Forms.Form
    {
        //-----------------------------------------------------------------------------------
        private void SaveConfiguration2(object e, System.EventArgs m)
        {
            // Declared outside the try block so the catch message can name the device of the most
            // recent stage-one block; it stays empty if the failure happens before the first
            // block.
            string deviceName = "";
            // The 32 slots match the 8 by 4 matrix filled at the registry update, and grid row N
            // maps to slot N. A grid with more than 32 rows throws when it is copied into these
            // arrays, and the catch block handles it.
            string[] labels = new string[32];
            string[] groups = new string[32];
            try
            {
                string warningTitle = StringTable.LookupString(23202);
                string infoTitle = StringTable.LookupString(24394);
                bool ok;

                // At least one checked channel is required before anything else is checked. Stage
                // two checks this again before it writes channels.
                if (channelList.CheckedItems.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(23183), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Every grid row must have a value in column 5, so the ToString calls in the
                // duplicate check below never see null.
                for (int row = 0; row < GridView.Rows.Count; row++)
                {
                    if (GridView.Rows[row].Cells[5].Value == null)
                    {
                        MessageBox.Show(StringTable.LookupString(23210), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                // Looks only at the first checked item whose column 4 is blank or whitespace,
                // because both branches leave the loop. If ConfirmAddressEntry returns false the
                // save goes on; if it returns true the save ends.
                for (int i = 0; i < channelList.Items.Count; i++)
                {
                    ListViewItem item = channelList.Items[i];
                    if (item.Checked && item.SubItems.Count > 3)
                    {
                        string comment = item.SubItems[4].Text;
                        if (comment.Trim() == "")
                        {
                            if (!ConfirmAddressEntry(comment))
                            {
                                break;
                            }
                            return;
                        }
                    }
                }
                // Every label in the grid must be unique
                for (int first = 0; first < GridView.Rows.Count; first++)
                {
                    // Compares every pair of rows once. Only trailing spaces are ignored, so "A"
                    // and "A " count as duplicates but " A" does not. The == comparison is ordinal
                    // and case-sensitive.
                    for (int second = first + 1; second < GridView.Rows.Count; second++)
                    {
                        string firstLabel = GridView.Rows[first].Cells[5].Value.ToString().TrimEnd();
                        string secondLabel = GridView.Rows[second].Cells[5].Value.ToString().TrimEnd();
                        if (firstLabel == secondLabel)
                        {
                            // The message shows the untrimmed label of the earlier row of the
                            // duplicate pair.
                            MessageBox.Show(StringTable.LookupString(23228) + GridView.Rows[first].Cells[5].Value.ToString() + StringTable.LookupString(23130), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }
                // An index of -1 means nothing is selected. Otherwise the index itself becomes the
                // mode value written to every device, so index 2 is sent as mode 2.
                if (modeCombo2.SelectedIndex == -1)
                {
                    MessageBox.Show(StringTable.LookupString(23058), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                ushort mode = (ushort)modeCombo2.SelectedIndex;
                // When the lock button is checked, the save ends here with no message.
                if (lockButton.Checked)
                {
                    return;
                }
                if (GridView.Rows.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(23082), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The index is taken from the ID text and sent to each device. It must later
                // convert to UInt16 when the registry object is updated.
                string index = MultichannelDevice.ParseIndex(IdNumeric.Text);
                string primary;
                string secondary;
                // There are two sources for the value pair. With confirmCheck set, the pair is
                // read from two text boxes after the file info label, the ID and the secondary
                // value are checked. Without it, TryCreateSessionKey builds the pair from the ID
                // text, and a false result ends the save without a message here.
                if (confirmCheck.Checked)
                {
                    if (fileOneInfoLabel.Text == "")
                    {
                        MessageBox.Show(StringTable.LookupString(23098), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    primary = primaryBox.Text;
                    secondary = keyCheckTextBox.Text;
                    if (IdNumeric.Text == "")
                    {
                        MessageBox.Show(StringTable.LookupString(22996), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (secondary == "")
                    {
                        MessageBox.Show(StringTable.LookupString(23019), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (primary == "" && secondary == "")
                    {
                        MessageBox.Show(StringTable.LookupString(22920), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                else
                {
                    ok = CryptoHelper.TryCreateSessionKey(IdNumeric.Text, out primary, out secondary);
                    if (!ok)
                    {
                        return;
                    }
                }
                // The pair is stored in these two boxes and then read back. Stage two and the
                // backup read the same boxes, so these boxes are what hands the pair on.
                addressOutput.Text = primary;
                secondaryBox.Text = secondary;
                string address = addressOutput.Text;
                string secondaryValue = secondaryBox.Text;
                // On the generated-pair path this is the first check of the ID text; on the
                // confirm path it repeats an earlier check.
                if (IdNumeric.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(22851), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Collect the labels and groups from the grid
                for (int i = 0; i < 32; i++)
                {
                    // Sets the defaults: slots with no grid row keep an empty label and the
                    // default group string.
                    labels[i] = "";
                    groups[i] = StringTable.LookupString(22869);
                }
                for (int row = 0; row < GridView.Rows.Count; row++)
                {
                    DataGridViewRow gridRow = GridView.Rows[row];
                    if (gridRow.Cells[5].Value != null)
                    {
                        // A label that fails IsValidText ends the save before any device is
                        // contacted.
                        labels[row] = gridRow.Cells[5].Value.ToString();
                        if (!AppUtils.IsValidText(labels[row]))
                        {
                            MessageBox.Show(StringTable.LookupString(22886) + labels[row], warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        labels[row] = "";
                    }
                    // Column 2 supplies the group, and a null cell falls back to the same default
                    // group as an unused slot.
                    if (gridRow.Cells[2].Value != null)
                    {
                        groups[row] = gridRow.Cells[2].Value.ToString();
                    }
                    else
                    {
                        groups[row] = StringTable.LookupString(22869);
                    }
                }

                DialogResult answer;
                // Mode index 1 gets its own confirmation text. Any answer other than Yes cancels
                // before any device is written.
                if (modeCombo2.SelectedIndex != 1)
                {
                    answer = MessageBox.Show(StringTable.LookupString(22837), infoTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                }
                else
                {
                    answer = MessageBox.Show(StringTable.LookupString(24397), infoTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                }
                if (answer != DialogResult.Yes)
                {
                    return;
                }

                // Both the application-wide wait cursor and the current cursor are set, and later
                // exit paths restore both.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                // Write the grid to each device, four rows per device
                ok = true;
                // Each device owns four consecutive grid rows, and only the first row of each
                // block supplies the device name and solo flag. For example, 10 rows give rows 0,
                // 4 and 8, so three devices are written. Every device receives the full 32-entry
                // label and group arrays.
                for (int row = 0; row < GridView.Rows.Count; row += 4)
                {
                    DataGridViewRow gridRow = GridView.Rows[row];
                    // A missing device name stops all remaining blocks and sets ok to false, which
                    // suppresses the stage-one success message.
                    if (gridRow.Cells[1].Value == null)
                    {
                        MessageBox.Show(StringTable.LookupString(23958), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        ok = false;
                        break;
                    }

                    deviceName = gridRow.Cells[1].Value.ToString();
                    ConfiguredDevice device;
                    MultichannelDevice multi;
                    // Only for the first block, the code, name and path boxes are filled from the
                    // device's registry values before the write. The path box takes row 0's label
                    // from column 5.
                    if (row == 0 && deviceRegistry.TryGetDevice(deviceName, out device) && device != null)
                    {
                        if (device.Kind == DeviceType.Multichannel || device.Kind == DeviceType.Stationary)
                        {
                            multi = (MultichannelDevice)device;
                            CodeBox.Text = multi.selectedName;
                            NameBox.Text = multi.lastChannelIndex.ToString();
                            if (gridRow.Cells.Count > 5)
                            {
                                PathBox.Text = gridRow.Cells[5].Value.ToString();
                            }
                        }
                    }

                    // The solo flag is 1 when column 6 holds any non-empty text. It is 0 when the
                    // cell is empty or null, since Convert.ToString(null) gives an empty string,
                    // and also when the row has six or fewer cells.
                    ushort solo = 0;
                    if (gridRow.Cells.Count > 6)
                    {
                        if (Convert.ToString(gridRow.Cells[6].Value) == "")
                        {
                            solo = 0;
                        }
                        else
                        {
                            solo = 1;
                        }
                    }

                    // Each block is written, read back and compared. A failed write shows a
                    // message and moves on to the next block without a read-back or registry
                    // update.
                    ok = WriteDeviceConfig(deviceName, labels, groups, solo, mode, index, address, secondaryValue);
                    if (!ok)
                    {
                        MessageBox.Show(StringTable.LookupString(24077) + deviceName, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        continue;
                    }

                    string readGroups, readIndex, readLabels, readAddress, readSecondary, readSolo, readMode;
                    // A failed read-back skips this block without a message here.
                    ok = ReadFullConfig(deviceName, out readGroups, out readIndex, out readLabels, out readAddress, out readSecondary, out readSolo, out readMode);
                    if (!ok)
                    {
                        continue;
                    }

                    // ValidateRecord receives a caption followed by each written value and the
                    // value read back. On a mismatch a message is shown and the cursors are reset,
                    // but the loop still goes on to the registry update below.
                    ok = ValidateRecord(StringTable.LookupString(24121) + deviceName, index, readIndex, labels, readLabels, address, readAddress, secondaryValue, readSecondary, groups, readGroups, solo.ToString(), readSolo, mode.ToString(), readMode);
                    if (!ok)
                    {
                        MessageBox.Show(StringTable.LookupString(24124));
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                    }

                    // Updates the registry object. Solo comes from the device's read-back value,
                    // while count, level, labels and groups come from the values that were sent.
                    if (deviceRegistry.TryGetMultichannel(deviceName, out multi))
                    {
                        multi.channelCount = Convert.ToUInt16(index);
                        multi.Solo = Convert.ToUInt16(readSolo);
                        multi.Level = mode;
                        // Cells with an empty label get a group made of five copies of 255, each
                        // formatted with a table format string and joined by a table separator.
                        string fullValue = 255.ToString(StringTable.LookupString(24018));
                        string separator = StringTable.LookupString(24023);
                        int cell = 0;
                        // The matrix is filled row by row, so cell = (matrixRow - 1) * 4 +
                        // (matrixCol - 1). For example, row 3, column 2 gives cell 9 and takes
                        // labels[9].
                        for (ushort matrixRow = 1; matrixRow <= 8; matrixRow++)
                        {
                            for (ushort matrixCol = 1; matrixCol <= 4; matrixCol++)
                            {
                                multi.Matrix[matrixRow - 1, matrixCol - 1].Label = labels[cell];
                                multi.Matrix[matrixRow - 1, matrixCol - 1].Group = groups[cell];
                                if (multi.Matrix[matrixRow - 1, matrixCol - 1].Label == "")
                                {
                                    multi.Matrix[matrixRow - 1, matrixCol - 1].Group = string.Concat(fullValue, separator, fullValue, separator, fullValue, separator, fullValue, separator, fullValue);
                                }
                                cell++;
                            }
                        }
                        multi.selectedName = address;
                        // An empty secondary value leaves lastChannelIndex unchanged. Any other
                        // value must convert to UInt16, or the exception reaches the catch block.
                        if (secondaryValue != "")
                        {
                            multi.lastChannelIndex = Convert.ToUInt16(secondaryValue);
                        }
                        CodeBox.Text = multi.selectedName;
                        NameBox.Text = multi.lastChannelIndex.ToString();
                    }

                    RefreshStationaryList();

                    // Updates checked sourceList rows for this device: column 4 gets the solo
                    // marker, column 5 the channel count and column 7 the level text. The Tag
                    // keeps the numeric level.
                    foreach (ListViewItem sourceItem in sourceList.Items)
                    {
                        if (!sourceItem.Checked || sourceItem.SubItems.Count <= 5)
                        {
                            continue;
                        }
                        string itemName = sourceItem.SubItems[2].Text;
                        if (itemName == deviceName && deviceRegistry.TryGetDevice(itemName, out device) && device is MultichannelDevice)
                        {
                            MultichannelDevice found = (MultichannelDevice)device;
                            if (found.Solo == 1)
                            {
                                sourceItem.SubItems[4].Text = StringTable.LookupString(24021);
                            }
                            else
                            {
                                sourceItem.SubItems[4].Text = "";
                            }
                            sourceItem.SubItems[5].Text = found.ChannelCount.ToString();
                            // Levels 0, 1 and 2 have their own text, and any other level gets a
                            // fallback string.
                            if (found.Level == 0)
                            {
                                sourceItem.SubItems[7].Text = StringTable.LookupString(24030);
                            }
                            else if (found.Level == 1)
                            {
                                sourceItem.SubItems[7].Text = StringTable.LookupString(24036);
                            }
                            else if (found.Level == 2)
                            {
                                sourceItem.SubItems[7].Text = StringTable.LookupString(24048);
                            }
                            else
                            {
                                sourceItem.SubItems[7].Text = StringTable.LookupString(23944);
                            }
                            sourceItem.Tag = found.Level;
                        }
                    }

                    // Clears the detail fields after each block so they do not show values from
                    // the previous device.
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
                    // Clears the selection and then selects the same index again, which raises the
                    // list's selection-change events so dependent views reload.
                    if (deviceList2.SelectedIndices.Count > 0)
                    {
                        int selected = deviceList2.SelectedIndices[0];
                        deviceList2.SelectedIndices.Clear();
                        deviceList2.Items[selected].Selected = true;
                    }
                }
                // Each block overwrites ok, so ok here reflects the last block processed, or false
                // after a missing device name.
                if (ok)
                {
                    MessageBox.Show(StringTable.LookupString(23970), infoTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                // Second stage: write the settings of the checked channels
                if (channelList.CheckedItems.Count == 0)
                {
                    MessageBox.Show(StringTable.LookupString(23183), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (IdNumeric.Text == "")
                {
                    MessageBox.Show(StringTable.LookupString(22996), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Stage two runs even when stage one reported a failed block. Only the checks just
                // above can stop it.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                // The channel number comes from DecrementNumber applied to the ID text. It must
                // parse as an int, and it is later converted with Convert.ToUInt16.
                string number = ChannelDevice.DecrementNumber(IdNumeric.Text);
                string channelAddress = addressOutput.Text;
                string channelSecondary = secondaryBox.Text;
                int parsedNumber;
                if (!int.TryParse(number, out parsedNumber))
                {
                    MessageBox.Show(StringTable.LookupString(23887) + number, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    return;
                }
                // Every channel and charger written in stage two gets the fixed level 1.
                ushort level = 1;

                ok = true;
                // Each checked item takes one of two paths: the channel path, which goes on past
                // failures, or the charger path, where a failed write stops the whole loop.
                for (int i = 0; i < channelList.Items.Count; i++)
                {
                    ListViewItem item = channelList.Items[i];
                    if (!item.Checked)
                    {
                        continue;
                    }
                    // Items with three or fewer sub-items are reported and skipped, and ok is set
                    // to false.
                    if (item.SubItems.Count <= 3)
                    {
                        ok = false;
                        MessageBox.Show(StringTable.LookupString(23818) + item.Text, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        continue;
                    }

                    string target = item.SubItems[2].Text;
                    // Pads the comment with spaces to at least five characters, so "AB" becomes
                    // "AB   " and longer comments are unchanged. That padded text is what gets
                    // written, read back and stored. An invalid comment ends the whole stage.
                    string comment = item.SubItems[4].Text.PadRight(5);
                    if (!AppUtils.IsValidText(comment))
                    {
                        MessageBox.Show(StringTable.LookupString(22886) + comment, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        return;
                    }

                    // The channel path is taken only for mode index 1 and a target containing a
                    // table string. A second table string is removed from the target before it is
                    // used.
                    if (modeCombo2.SelectedIndex == 1 && target.Contains(StringTable.LookupString(23910)))
                    {
                        target = target.Replace(StringTable.LookupString(23914), "");
                        // The channel index comes from column 7, so items without it are skipped
                        // without a message.
                        if (item.SubItems.Count <= 7)
                        {
                            continue;
                        }
                        ushort channelIndex = Convert.ToUInt16(item.SubItems[7].Text);
                        string firstText = item.SubItems[0].Text;
                        string secondText = item.SubItems[1].Text;
                        // Write, read back and compare run in sequence, and each step runs only if
                        // the one before succeeded. The validation caption is columns 0 and 1
                        // joined by the table separator.
                        ok = SetChannelParameters(target, channelIndex, number, comment, channelAddress, channelSecondary);
                        if (ok)
                        {
                            string readNumber, readComment, readChannelAddress, readChannelSecondary;
                            ok = ReadChannelInfo(target, channelIndex, out readNumber, out readComment, out readChannelAddress, out readChannelSecondary);
                            if (ok)
                            {
                                ok = ValidateEntry(firstText + StringTable.LookupString(24023) + secondText, number, readNumber, comment, readComment, channelAddress, readChannelAddress, channelSecondary, readChannelSecondary);
                            }
                        }
                        // Any failure on this path skips the registry and list updates for this
                        // item only. Later items are still processed.
                        if (!ok)
                        {
                            continue;
                        }

                        Channel channel;
                        // The registry record gets the padded comment, the number as UInt16, the
                        // address pair and the fixed level in its Checksum field.
                        if (deviceRegistry.TryGetChannel(target, channelIndex, out channel))
                        {
                            channel.Labels[0] = comment;
                            channel.Ordinals[0] = Convert.ToUInt16(number);
                            channel.Tag = channelAddress;
                            if (channelSecondary != "")
                            {
                                channel.Version = Convert.ToUInt16(channelSecondary);
                            }
                            channel.Checksum = level;
                        }
                        // The written comment is kept in the cell's Tag, alongside the displayed
                        // text.
                        item.SubItems[4].Tag = comment;

                        int firstChecked = -1;
                        // Updates every checked item, not only the current one. Column 5 gets the
                        // ID text plus a suffix when number + 1 < 150: number 148 gives 149 and
                        // adds the suffix, while 149 gives 150 and shows the ID alone.
                        foreach (ListViewItem checkedItem in channelList.Items)
                        {
                            if (!checkedItem.Checked)
                            {
                                continue;
                            }
                            if (firstChecked == -1)
                            {
                                firstChecked = checkedItem.Index;
                            }
                            if (checkedItem.SubItems.Count > 6)
                            {
                                if (Convert.ToUInt16(number) + 1 < 150)
                                {
                                    checkedItem.SubItems[5].Text = IdNumeric.Text + StringTable.LookupString(23917);
                                }
                                else
                                {
                                    checkedItem.SubItems[5].Text = IdNumeric.Text;
                                }
                                checkedItem.SubItems[6].Text = StringTable.LookupString(23930);
                            }
                        }
                        // Deselecting and then selecting the first checked item raises its
                        // selection-change events again.
                        if (firstChecked < channelList.Items.Count)
                        {
                            channelList.Items[firstChecked].Selected = false;
                            channelList.Items[firstChecked].Selected = true;
                        }
                        if (deviceList2.SelectedIndices.Count > 0)
                        {
                            int selected = deviceList2.SelectedIndices[0];
                            deviceList2.SelectedIndices.Clear();
                            deviceList2.Items[selected].Selected = true;
                        }
                        // Refreshes the dependent device lists so they show the updated registry
                        // record.
                        RefreshDeviceLists2();
                        RefreshDeviceLists();
                        RefreshStationaryList();
                        RefreshTransmitterList();
                    }
                    else
                    {
                        // Charger path: a failed write breaks out of the whole loop, so later
                        // checked items are not written and ok stays false.
                        ok = ApplyChargerSettings(target, number, comment, channelAddress, channelSecondary, level);
                        if (!ok)
                        {
                            break;
                        }
                        string readNumber, readComment, readChargerAddress, readChargerSecondary;
                        ushort readLevel;
                        // If the read-back fails, the registry is not updated, but the list
                        // columns are still rewritten and all lists refreshed.
                        ok = ReadChargerSettings(target, out readNumber, out readComment, out readChargerAddress, out readChargerSecondary, out readLevel);
                        if (ok)
                        {
                            // The registry charger is updated whenever the read-back succeeded,
                            // whatever ValidateDevice returned.
                            ok = ValidateDevice(StringTable.LookupString(23811) + target, number, readNumber, comment, readComment, channelAddress, readChargerAddress, channelSecondary, readChargerSecondary, level, readLevel);
                            ChannelDevice charger;
                            if (deviceRegistry.TryGetCharger(target, out charger))
                            {
                                charger.Comment = comment;
                                charger.Index = Convert.ToUInt16(number);
                                charger.Tag2 = channelAddress;
                                if (channelSecondary != "")
                                {
                                    charger.Flags = Convert.ToUInt16(channelSecondary);
                                }
                                charger.Level = level;
                            }
                        }
                        // The comment Tag and list updates below run for every charger that was
                        // written, whether or not its read-back or validation succeeded.
                        item.SubItems[4].Tag = comment;

                        int firstChecked = -1;
                        foreach (ListViewItem checkedItem in channelList.Items)
                        {
                            if (!checkedItem.Checked)
                            {
                                continue;
                            }
                            if (firstChecked == -1)
                            {
                                firstChecked = checkedItem.Index;
                            }
                            if (checkedItem.SubItems.Count > 6)
                            {
                                if (Convert.ToUInt16(number) + 1 < 150)
                                {
                                    checkedItem.SubItems[5].Text = IdNumeric.Text + StringTable.LookupString(23917);
                                }
                                else
                                {
                                    checkedItem.SubItems[5].Text = IdNumeric.Text;
                                }
                                checkedItem.SubItems[6].Text = StringTable.LookupString(23930);
                            }
                        }
                        if (firstChecked < channelList.Items.Count)
                        {
                            channelList.Items[firstChecked].Selected = false;
                            channelList.Items[firstChecked].Selected = true;
                        }
                        if (deviceList2.SelectedIndices.Count > 0)
                        {
                            int selected = deviceList2.SelectedIndices[0];
                            deviceList2.SelectedIndices.Clear();
                            deviceList2.Items[selected].Selected = true;
                        }
                        // The charger path also refreshes the charger lists, which the channel
                        // path does not.
                        RefreshDeviceLists3();
                        RefreshDeviceLists2();
                        RefreshDeviceLists();
                        RefreshChargerList();
                        RefreshChargerDetailList();
                        RefreshStationaryList();
                        RefreshTransmitterList();
                    }
                }

                // ok reflects only the last checked item processed, and mode index 1 gets its own
                // success text.
                if (ok)
                {
                    if (modeCombo2.SelectedIndex == 1)
                    {
                        MessageBox.Show(StringTable.LookupString(23837), infoTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(StringTable.LookupString(23771), infoTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Optional protected backup of the written settings
                    if (backupCheck.Checked && !confirmCheck.Checked)
                    {
                        // The backup is offered only when the pair was generated, not confirmed.
                        // The cursors are reset first because dialogs follow.
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;

                        string password;
                        PwdDialogSave pwdDialog = new PwdDialogSave();
                        // Cancelling the password dialog shows a message and ends the save. The
                        // dialog is disposed on both paths.
                        if (pwdDialog.ShowDialog() == DialogResult.OK)
                        {
                            password = pwdDialog.GetPwd();
                        }
                        else
                        {
                            password = "";
                            MessageBox.Show(StringTable.LookupString(23635), StringTable.LookupString(23649), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            pwdDialog.Dispose();
                            return;
                        }
                        pwdDialog.Dispose();

                        string modeName;
                        // The mode name goes into the backup file name, and any index other than
                        // 0, 1 or 2 gives an empty name.
                        if (modeCombo2.SelectedIndex == 0)
                        {
                            modeName = StringTable.LookupString(24030);
                        }
                        else if (modeCombo2.SelectedIndex == 1)
                        {
                            modeName = StringTable.LookupString(23656);
                        }
                        else if (modeCombo2.SelectedIndex == 2)
                        {
                            modeName = StringTable.LookupString(23669);
                        }
                        else
                        {
                            modeName = "";
                        }

                        // The default file name is the current time formatted with a table format
                        // string, followed by table text, the mode name and an ending string.
                        string fileName = DateTime.Now.ToString(StringTable.LookupString(23555)) + StringTable.LookupString(23564) + modeName + StringTable.LookupString(23574);
                        saveFileDialog.FileName = fileName;
                        saveFileDialog.InitialDirectory = ExportDirectory;
                        saveFileDialog.Filter = StringTable.LookupString(23577);
                        saveFileDialog.DefaultExt = StringTable.LookupString(23609);
                        // Cancelling the save dialog ends without writing a log entry and without
                        // another message.
                        if (saveFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                        fileName = saveFileDialog.FileName;

                        // The path box is filled only when the first block's device was found in
                        // the registry. The ID uses the numeric Value rather than the text. The
                        // code box holds the address stored on the last matching multichannel
                        // device.
                        string path = PathBox.Text;
                        string id = IdNumeric.Value.ToString();
                        string code = CodeBox.Text;
                        string backupSecondary = secondaryBox.Text;
                        string entryKind = StringTable.LookupString(23613);
                        // The entry is refused only when both the code and the secondary value are
                        // empty.
                        if (code == "" && backupSecondary == "")
                        {
                            MessageBox.Show(StringTable.LookupString(17347), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        // A failed append shows a warning, and the device writes already done are
                        // kept.
                        ok = CryptoHelper.AppendLogEntry(fileName, password, path, id, code, backupSecondary, entryKind, true);
                        if (!ok)
                        {
                            MessageBox.Show(StringTable.LookupString(17397), warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                // Any exception in either stage ends up here. The cursors are restored and the
                // message includes the last stage-one device name.
                MessageBox.Show(StringTable.LookupString(17293) + deviceName + StringTable.LookupString(17216) + ex.Message, StringTable.LookupString(17221), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnInlineEditorKeyUp(object e, System.EventArgs m)
        {
            // On every key release while the editor is visible, its text is committed to column 4
            // of the first selected item and the editor closes. In practice the first key released
            // ends the edit.
            try
            {
                if (inlineEditor.Visible == false)
                {
                    return;
                }
                if (channelList.SelectedItems.Count > 0)
                {
                    channelList.SelectedItems[0].SubItems[4].Text = inlineEditor.Text;
                    inlineEditor.Hide();
                    channelList.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17231) + ex.Message, StringTable.LookupString(17167), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnSelectionNoOp(object e, System.EventArgs m)
        {
        }

        //-----------------------------------------------------------------------------------
        private void OnRowNoOp(object e, System.EventArgs m)
        {
        }

        //-----------------------------------------------------------------------------------
        private void OnInlineEditorLostFocus(object e, System.EventArgs m)
        {
            // Losing focus hides the editor without committing, so text not already committed by a
            // key release or Enter is dropped.
            try
            {
                inlineEditor.Hide();
                channelList.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17169) + ex.Message, StringTable.LookupString(17088), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnInlineEditorKeyPress(object e, System.Windows.Forms.KeyPressEventArgs m)
        {
            try
            {
                if (inlineEditor.Visible == false)
                {
                    return;
                }
                // The key char is compared with the numeric values of Keys.Return (13) and
                // Keys.Escape (27), which equal the carriage-return and escape character codes.
                // Enter commits the text, and Escape hides the editor without committing.
                char KeyAscii = m.KeyChar;
                char xx = KeyAscii;
                int yx = (int)Keys.Return;
                if ((int)xx == yx)
                {   // Enter key 
                    if (channelList.SelectedItems.Count > 0)
                    {
                        channelList.SelectedItems[0].SubItems[4].Text = inlineEditor.Text;
                        inlineEditor.Hide();
                        channelList.Focus();
                    }
                }
                else
                {
                    xx = KeyAscii;
                    yx = (int)Keys.Escape;
                    if ((int)xx == yx)
                    {   // Esc key
                        inlineEditor.Hide();
                        channelList.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17098) + ex.Message, StringTable.LookupString(17150), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnFormEditorFocus(object e, System.EventArgs m)
        {
            // Focus on the form hides the editor without committing and moves focus to the form.
            try
            {
                inlineEditor.Hide();
                this.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17024) + ex.Message, StringTable.LookupString(17082), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnChannelListMouseDown(object e, System.Windows.Forms.MouseEventArgs m)
        {
            try
            {
                // The editor opens only for checked items and only for a click strictly inside the
                // column-4 cell, so its edge pixels do not count.
                System.Windows.Forms.ListViewItem itemHit = channelList.GetItemAt(m.X, m.Y);
                if (itemHit == null)
                {
                    return;
                }
                if (!itemHit.Checked)
                {
                    return;
                }
                Rectangle rctHit = itemHit.SubItems[4].Bounds;
                if (m.X > rctHit.Left && m.X < rctHit.Right && m.Y > rctHit.Top && m.Y < rctHit.Bottom)
                {
                    // The editor is moved onto the list's parent, so the cell position is shifted
                    // by the list's Left and Top to turn list coordinates into parent coordinates.
                    // Setting Location after Bounds keeps the cell's size but moves the editor.
                    inlineEditor.Parent = channelList.Parent;
                    inlineEditor.Bounds = rctHit;
                    inlineEditor.Location = new Point(channelList.Left + rctHit.X, channelList.Top + rctHit.Y);
                    // RefreshValueItems receives the cell's current text before the editor is
                    // shown.
                    RefreshValueItems(itemHit.SubItems[4].Text);
                    inlineEditor.Show();
                    inlineEditor.BringToFront();
                    inlineEditor.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17084) + ex.Message, StringTable.LookupString(17006), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------------------------------------
        private void OnColumnReordered(object e, System.Windows.Forms.ColumnReorderedEventArgs m)
        {
            try
            {
                // Reordering columns moves the cell under the editor, so the editor is hidden
                // without committing.
                inlineEditor.Hide();
                channelList.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(17008) + ex.Message, StringTable.LookupString(16938), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //----------------------------------------------------------------------------------- 
        private void OnColumnWidthChanging2(object e, System.Windows.Forms.ColumnWidthChangingEventArgs m)
        {
            try
            {
                // Column 0 cannot be dragged narrower than 30 pixels; such a change is cancelled.
                // Every width change also hides the editor.
                int ColIdx = m.ColumnIndex;
                if (ColIdx == 0)
                {
                    int NewWidth = m.NewWidth;
                    if (NewWidth < 30)
                    {
                        m.Cancel = true;
                        m.NewWidth = 30;
                    }
                }
                inlineEditor.Hide();
                channelList.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(16940) + ex.Message, StringTable.LookupString(16874), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //----------------------------------------------------------------------------------- 
        void OnTrackBarValueChanged(object e, EventArgs m)
        {
            try
            {
                // Only TrackBar senders are handled; any other sender is ignored.
                TrackBar trackBar = e as TrackBar;
                if (trackBar != null)
                {
                    // Round off to multiples of 3
                    trackBar.Value = (trackBar.Value / 3) * 3;
                    // Find the textbox that belongs to this track bar
                    string name = trackBar.Name;
                    // The text box name is a table prefix followed by the track bar's name with
                    // its first four characters removed. valuesTab is searched recursively, and
                    // the box is updated only when exactly one control matches. A name shorter
                    // than four characters throws, and the catch block handles it.
                    string findName = StringTable.LookupString(16876) + name.Substring(4);
                    Control[] tboxes = valuesTab.Controls.Find(findName, true);
                    if (tboxes.Length == 1)
                    {
                        tboxes[0].Text = trackBar.Value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(StringTable.LookupString(16881) + ex.Message, StringTable.LookupString(16790), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
