/*
 * Handles a grid whose rows are handled in groups of four, with column 1 holding an id on each
 * group's first row, column 2 a group value, column 5 a serial that must be unique, and column 7 a
 * 1-based row number. SaveConfiguration checks the grid and collects up to 32 serial/group pairs.
 * For each group it writes them with WriteKeyedTable, reads the layout back for ValidateLines, and
 * copies them into the registry device's 8 by 4 Matrix. The move handlers shift whole groups of
 * four, FormatRowStyle colours and numbers the rows, and ValidateCell with IsValueUnique and
 * RenameTargetItems guards edits to column 5 and carries renames into channelList. Other handlers
 * show a level threshold on IdNumeric, preview and apply a mode chosen in modeCombo2 to checked
 * sourceList items, and sort sourceList by a clicked column.
 */
using System;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Click handler. It runs its checks in order and stops quietly at the first one that
        /// fails: every column 5 cell filled, no duplicate serials, a non-empty grid, a Yes answer,
        /// lockButton not checked, and every serial passing InputValidator. Only then does it write
        /// anything.
        /// </summary>
        private void SaveConfiguration(object sender, EventArgs e)
        {
            // Holds the id of the group being written, so the catch block can name it, or an empty
            // string if the failure came before the write loop.
            string txt = "";

            // Fixed at 32 entries so they fill the 8 by 4 Matrix below. A grid with more than 32
            // rows makes the fill loop index past the end; that exception lands in the catch
            // block.
            string[] barcode = new string[32];
            string[] serials = new string[32];
            try
            {
                ExtendedDevice bankFile;
                MultichannelDevice bankDevice;
                string modelStr, layoutStr;

                // The null check has to run before the duplicate scan, because that scan calls
                // ToString on every column 5 value.
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    if (GridView.Rows[i].Cells[5].Value == null)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(12278), ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;

                    }
                }
                // First check for duplicate numbers...
                //
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    for (int j = i + 1; j < GridView.Rows.Count; j++)
                    {
                        // Each pair is compared once, ignoring trailing spaces but not case. For
                        // example, "A1" and "A1 " count as duplicates, while "a1" and "A1" do not.
                        if (GridView.Rows[i].Cells[5].Value.ToString().TrimEnd() == GridView.Rows[j].Cells[5].Value.ToString().TrimEnd())
                        {
                            MessageBox.Show(ResourceStrings.LookupString(12176) + GridView.Rows[i].Cells[5].Value.ToString() + ResourceStrings.LookupString(12206), ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }

                // On an empty grid the two loops above do nothing, so this check is the first to
                // catch that case.
                if (GridView.Rows.Count == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(12134), ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (MessageBox.Show(ResourceStrings.LookupString(12150), ResourceStrings.LookupString(11971), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                {
                    return;
                }
                // The lock is checked only after the user has confirmed, and it returns without
                // any message.
                if (lockButton.Checked)
                {
                    return;
                }

                // From here on, every exit resets both cursor settings before it shows a message
                // or returns.
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;

                // Slots beyond the last grid row keep an empty serial and the default group
                // string. For example, a grid of 8 rows leaves slots 8 to 31 at these defaults.
                for (int i = 0; i < 32; i++)
                {
                    barcode[i] = "";
                    serials[i] = ResourceStrings.LookupString(11974);
                }
                // Get the data for this bank..
                //
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    if (GridView.Rows[i].Cells[5].Value != null)
                    {
                        barcode[i] = GridView.Rows[i].Cells[5].Value.ToString();
                        // The first invalid serial aborts the whole save before any group is
                        // written.
                        if (!InputValidator.IsValidSerial(barcode[i]))
                        {
                            Cursor.Current = Cursors.Default;
                            Application.UseWaitCursor = false;
                            MessageBox.Show(ResourceStrings.LookupString(11991) + barcode[i], ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        barcode[i] = "";
                    }
                    // Column 2 may be empty; such rows fall back to the same default group string
                    // used for unused slots.
                    if (GridView.Rows[i].Cells[2].Value != null)
                    {
                        serials[i] = GridView.Rows[i].Cells[2].Value.ToString();
                    }
                    else
                    {
                        serials[i] = ResourceStrings.LookupString(11974);
                    }
                }

                // Get the id for this bank...
                //
                bool retStatus = true;

                // Steps by four, so only the first row of each group supplies the id from column
                // 1. With 8 rows, rows 0 and 4 are read.
                for (int i = 0; i < GridView.Rows.Count; i = i + 4)
                {
                    if (GridView.Rows[i].Cells[1].Value != null)
                    {
                        txt = GridView.Rows[i].Cells[1].Value.ToString();
                        // Only the first group is looked up here. If its device is Multichannel or
                        // Stationary, PathBox shows that row's serial.
                        if ((i == 0) && deviceRegistry.TryGetDevice(txt, out bankFile))
                        {
                            if (bankFile != null)
                            {
                                if ((bankFile.Kind == Devices.DeviceType.Multichannel) || (bankFile.Kind == Devices.DeviceType.Stationary))
                                {
                                    bankDevice = (MultichannelDevice)bankFile;
                                    if (GridView.Rows[i].Cells.Count > 5)
                                    {
                                        PathBox.Text = GridView.Rows[i].Cells[5].Value.ToString();
                                    }
                                }
                            }
                        }
                        // Each group is passed the same two full 32-entry arrays, not only its own
                        // four rows. A failed write shows a message and moves on to the next
                        // group.
                        retStatus = WriteKeyedTable(txt, barcode, serials);
                        if (!retStatus)
                        {

                            MessageBox.Show(ResourceStrings.LookupString(11942) + txt, ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            continue;
                        }

                        // Now check the stored layout of the bank....
                        //
                        retStatus = ReadSummaryConfig(txt, out modelStr, out layoutStr);
                        if (retStatus)
                        {
                            retStatus = ValidateLines(ResourceStrings.LookupString(11858) + txt, barcode, layoutStr, serials, modelStr);
                            if (!retStatus)
                            {
                                MessageBox.Show(ResourceStrings.LookupString(11861));
                            }
                            // Copies the arrays into the in-memory Matrix row by row, so slot =
                            // (row-1)*4 + (col-1). For example, row 2, column 3 takes slot 6.
                            if (deviceRegistry.TryGetMultichannel(txt, out bankDevice))
                            {
                                int stringIdx = 0;
                                for (ushort row = (ushort)(1); row <= 8; row++)
                                {
                                    for (ushort col = (ushort)(1); col <= 4; col++)
                                    {
                                        bankDevice.Matrix[row - 1, col - 1].Label = barcode[stringIdx];
                                        bankDevice.Matrix[row - 1, col - 1].Group = serials[stringIdx];
                                        // A cell with no label gets a Group made of five byte
                                        // values of 255, each formatted with a resource format and
                                        // joined with a resource separator, instead of the value
                                        // taken from column 2.
                                        if (bankDevice.Matrix[row - 1, col - 1].Label == "")
                                        {
                                            bankDevice.Matrix[row - 1, col - 1].Group = ((byte)(255)).ToString(ResourceStrings.LookupString(11883)) + ResourceStrings.LookupString(11880) +
                                                ((byte)(255)).ToString(ResourceStrings.LookupString(11883)) + ResourceStrings.LookupString(11880) +
                                                ((byte)(255)).ToString(ResourceStrings.LookupString(11883)) + ResourceStrings.LookupString(11880) +
                                                ((byte)(255)).ToString(ResourceStrings.LookupString(11883)) + ResourceStrings.LookupString(11880) +
                                                ((byte)(255)).ToString(ResourceStrings.LookupString(11883));
                                        }
                                        stringIdx++;
                                    }
                                }
                            }
                            // After a successful readback the lists are refreshed and the edit
                            // fields below are blanked, so no stale values remain on screen.
                            RefreshStationaryList();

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

                            // Clearing the selection and selecting the same item again makes the
                            // ListView raise its selection-change events, so that item's details
                            // are loaded again.
                            if (deviceList2.SelectedIndices.Count > 0)
                            {
                                int index = deviceList2.SelectedIndices[0];
                                deviceList2.SelectedIndices.Clear();
                                deviceList2.Items[index].Selected = true;
                            }
                        }// end retStatus
                    }
                    else
                    {
                        // A group with no id in its first row stops the whole loop, and retStatus
                        // is set to false so no success message appears.
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        MessageBox.Show(ResourceStrings.LookupString(11886), ResourceStrings.LookupString(12168), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        retStatus = false;
                        break;
                    }
                }// end for

                // retStatus is overwritten for each group, so this reflects only the last group
                // processed. For example, if the first write fails and the second succeeds, the
                // success message still shows.
                if (retStatus)
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(ResourceStrings.LookupString(11898), ResourceStrings.LookupString(11971), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Reset again here because the success branch above is skipped when the last group
                // failed.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Any exception, including one from more than 32 rows or a null cell, ends here
                // with the cursor restored.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(ResourceStrings.LookupString(11796) + txt + ResourceStrings.LookupString(11727) + ex.Message, ResourceStrings.LookupString(11724), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Key handler that pulls IdNumeric back within its Minimum and Maximum. Any exception is
        /// reported in a message box.
        /// </summary>
        private void ClampLevel(object sender, KeyEventArgs e)
        {
            try
            {
                if (IdNumeric.Value > IdNumeric.Maximum)
                {
                    IdNumeric.Value = IdNumeric.Maximum;
                }
                else if (IdNumeric.Value < IdNumeric.Minimum)
                {
                    IdNumeric.Value = IdNumeric.Minimum;
                }

            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(11734) + err.Message, ResourceStrings.LookupString(11648),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Changing IdNumeric runs this handler. It clamps the value to its range, then colours the
        /// status according to a threshold of 150, and finally resets the confirmation if the value
        /// no longer matches newValueBox.
        /// </summary>
        private void UpdateLevelStatus(object sender, EventArgs e)
        {

            try
            {
                if (IdNumeric.Value > IdNumeric.Maximum)
                {
                    IdNumeric.Value = IdNumeric.Maximum;

                }
                else if (IdNumeric.Value < IdNumeric.Minimum)
                {
                    IdNumeric.Value = IdNumeric.Minimum;

                }
                // now change the text...
                if (IdNumeric.Value >= 150)
                {
                    // At 150 or more the status turns green. extraActionButton is enabled only
                    // while confirmCheck is unchecked. For example, 150 counts as green and 149 as
                    // salmon.
                    statusLabel2.BackColor = System.Drawing.Color.LightGreen;
                    statusLabel2.Text = ResourceStrings.LookupString(11658);
                    if (!confirmCheck.Checked)
                    {
                        extraActionButton.Enabled = true;
                    }
                    IdNumeric.BackColor = System.Drawing.Color.LightGreen;
                }
                else
                {
                    statusLabel2.BackColor = System.Drawing.Color.LightSalmon;
                    // Only the lower branch forces the label visible; the green branch leaves its
                    // visibility as it was.
                    statusLabel2.Visible = true;
                    statusLabel2.Text = ResourceStrings.LookupString(11667);
                    extraActionButton.Enabled = false;
                    IdNumeric.BackColor = System.Drawing.Color.LightSalmon;
                }

                // Compares the decimal's text with newValueBox. Any difference unchecks
                // confirmCheck and clears the file fields through ClearFileFields.
                if (IdNumeric.Value.ToString() != newValueBox.Text)
                {
                    confirmCheck.Checked = false;
                    ClearFileFields();
                }

            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(11675) + err.Message, ResourceStrings.LookupString(11598), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves the group of four containing the current row up by one group. It uses the first
        /// selected row, or else the row of the first selected cell, and does nothing if neither
        /// exists.
        /// </summary>
        private void MoveRowsUp(object sender, EventArgs e)
        {
            try
            {
                int index = 0;
                if (GridView.SelectedRows.Count != 0)
                {
                    index = GridView.SelectedRows[0].Index;
                }
                else if (GridView.SelectedCells.Count != 0)
                {
                    index = GridView.SelectedCells[0].RowIndex;
                }
                else
                {
                    return;
                }

                // IF we are some where in the middle of a group of 4
                // then adjust this index to be the first of the 4 .
                //
                int tIndex = index / 4;
                // Integer division rounds down to the group's start. For example, row 6 gives 6/4
                // = 1, and 1*4 = 4.
                index = tIndex;

                index *= 4;

                // The first group is already at the top.
                if (index == 0)
                {
                    return;
                }// end if

                // Assumes a full group of four; if the last group is short, reading index+3 throws
                // and the catch reports it.
                DataGridViewRow row0 = GridView.Rows[index];
                DataGridViewRow row1 = GridView.Rows[index + 1];
                DataGridViewRow row2 = GridView.Rows[index + 2];
                DataGridViewRow row3 = GridView.Rows[index + 3];

                // Removes at the same index four times, because each removal shifts the following
                // row into that position.
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);

                // Inserting at index-4 to index-1 puts the group ahead of the previous group,
                // which shifts that group down by four. For example, with index 4, rows 4-7 become
                // rows 0-3 and the old rows 0-3 become rows 4-7.
                GridView.Rows.Insert(index - 4, row0);
                GridView.Rows.Insert(index - 3, row1);
                GridView.Rows.Insert(index - 2, row2);
                GridView.Rows.Insert(index - 1, row3);

                // All four moved rows are selected again so the group can be moved repeatedly.
                GridView.ClearSelection();
                GridView.Rows[index - 4].Selected = true;
                GridView.Rows[index - 3].Selected = true;
                GridView.Rows[index - 2].Selected = true;
                GridView.Rows[index - 1].Selected = true;
                GridView.Rows[index - 4].Selected = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(11600) + err.Message, ResourceStrings.LookupString(11522), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Bring the seleted item down one step in the config order.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveRowsDown(object sender, EventArgs e)
        {
            try
            {
                // Picks the row the same way as MoveRowsUp: first selected row, else first
                // selected cell, else nothing.
                int index = 0;
                if (GridView.SelectedRows.Count != 0)
                {
                    index = GridView.SelectedRows[0].Index;
                }
                else if (GridView.SelectedCells.Count != 0)
                {
                    index = GridView.SelectedCells[0].RowIndex;
                }
                else
                {
                    return;
                }

                // IF we are some where in the middle of a group of 4
                // then adjust this index to be the first of the 4 .
                //
                int tIndex = index / 4;
                index = tIndex;

                // Check the last group...
                //
                index *= 4;

                // Stops only when this group ends exactly at the last row. With a row count that
                // is not a multiple of four, a later index throws and the catch reports it. For
                // example, with 10 rows and row 9 selected, index is 8 and row 10 does not exist.
                if ((index + 4) == GridView.Rows.Count)
                {
                    return;
                }// end if

                DataGridViewRow row0 = GridView.Rows[index];
                DataGridViewRow row1 = GridView.Rows[index + 1];
                DataGridViewRow row2 = GridView.Rows[index + 2];
                DataGridViewRow row3 = GridView.Rows[index + 3];

                // After these four removals the next group moves up to rows index to index+3.
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);
                GridView.Rows.RemoveAt(index);

                // So inserting at index+4 places this group just after that next group. For
                // example, with index 0 and 8 rows, rows 0-3 become rows 4-7.
                GridView.Rows.Insert(index + 4, row0);
                GridView.Rows.Insert(index + 5, row1);
                GridView.Rows.Insert(index + 6, row2);
                GridView.Rows.Insert(index + 7, row3);

                GridView.ClearSelection();
                GridView.Rows[index + 4].Selected = true;
                GridView.Rows[index + 5].Selected = true;
                GridView.Rows[index + 6].Selected = true;
                GridView.Rows[index + 7].Selected = true;
                GridView.Rows[index + 4].Selected = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(11524) + err.Message, ResourceStrings.LookupString(11581), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Runs when modeCombo2 changes. Checked sourceList items preview the chosen mode in
        /// sub-item 7 with its highlight colour. Unchecked items that have a Tag show the stored
        /// mode again with the normal background. The device list is refreshed at the end.
        /// </summary>
        private void ComboTypeChanged(object sender, EventArgs e)
        {
            try
            {
                string line = modeCombo2.Text;
                ushort id;
                foreach (ListViewItem item in sourceList.Items)
                {
                    if (item.Checked)
                    {
                        if (item.SubItems.Count > 7)
                        {
                            // Indexes 0 to 2 map to fixed resource texts. Any other index,
                            // including -1, ends up showing the combo's own text.
                            if (modeCombo2.SelectedIndex == 0)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11463);
                            }
                            else if (modeCombo2.SelectedIndex == 1)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11469);
                            }
                            else if (modeCombo2.SelectedIndex == 2)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11481);
                            }
                            else
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11505);
                                item.SubItems[7].Text = line;
                            }
                            // Sub-item colours take effect only when the item's style no longer
                            // applies to all its sub-items, so this must be set before
                            // SetSubItemColor.
                            item.UseItemStyleForSubItems = false;
                            SetSubItemColor(item.SubItems[7], modeCombo2.SelectedIndex);
                        }
                    }
                    else if (item.Tag != null)
                    {
                        // Unboxing means Tag must hold a ushort; any other type throws and is
                        // reported by the catch. ApplyTypeToChecked stores this Tag.
                        id = (ushort)item.Tag;
                        if (item.SubItems.Count > 7)
                        {
                            if (id == 0)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11463);
                            }
                            else if (id == 1)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11469);
                            }
                            else if (id == 2)
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11481);

                            }
                            else
                            {
                                item.SubItems[7].Text = ResourceStrings.LookupString(11505);
                            }

                            item.UseItemStyleForSubItems = false;
                            // Passing -1 gives the plain window background, which marks the item
                            // as not changed.
                            SetSubItemColor(item.SubItems[7], -1);
                        }
                    }
                }
                RefreshDeviceListView();
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(11519) + err.Message, ResourceStrings.LookupString(11335), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Click handler that writes the mode chosen in modeCombo2 to each checked sourceList item,
        /// reads it back, and updates the registry device and the item's Tag.
        /// </summary>
        private void ApplyTypeToChecked(object sender, EventArgs e)
        {
            string txt = "";
            try
            {
                // The guards run in this order: at least one checked item, a Yes answer,
                // lockButton not checked, and a mode index from 0 to 2.
                if (sourceList.CheckedItems.Count == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(11337), ResourceStrings.LookupString(11352), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (MessageBox.Show(ResourceStrings.LookupString(11360), ResourceStrings.LookupString(11308), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                {
                    return;
                }
                if (lockButton.Checked)
                {
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                ushort power = 0;

                if (modeCombo2.SelectedIndex != -1)
                {
                    // Only indexes 0, 1 and 2 are written; any higher index is refused with a
                    // message before any device is touched.
                    if (modeCombo2.SelectedIndex <= 2)
                    {
                        power = (ushort)modeCombo2.SelectedIndex;
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        Application.UseWaitCursor = false;
                        MessageBox.Show(ResourceStrings.LookupString(11319) +
                            modeCombo2.SelectedIndex.ToString() + ResourceStrings.LookupString(21447));
                        return;
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(ResourceStrings.LookupString(21459));
                    return;
                }
                bool retPower = true;
                ushort pwr;
                MultichannelDevice bankDevice;
                foreach (ListViewItem item in sourceList.CheckedItems)
                {
                    // Sub-item 2 holds the id used for the write, the readback and the registry
                    // lookup.
                    txt = item.SubItems[2].Text;
                    retPower = SetMenuLock(txt, power);
                    if (!retPower)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(21485) + txt, ResourceStrings.LookupString(11352), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        continue;
                    }
                    else
                    {
                        // Reads the value back. A mismatch shows two messages, but the registry
                        // and Tag are still updated with the requested value.
                        retPower = ReadLockState(txt, out pwr);
                        if (retPower && (power != pwr))
                        {
                            MessageBox.Show(ResourceStrings.LookupString(21397) + pwr.ToString() + ResourceStrings.LookupString(21316) + power.ToString() +
                                ResourceStrings.LookupString(21332), ResourceStrings.LookupString(11352), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            MessageBox.Show(ResourceStrings.LookupString(21338));
                        }

                        // Tag is set from Level so that ComboTypeChanged can later show the stored
                        // mode for unchecked items.
                        if (deviceRegistry.TryGetMultichannel(txt, out bankDevice))
                        {
                            bankDevice.Level = power;
                            item.Tag = bankDevice.Level;
                        }
                    }
                }// end for

                // Re-selecting the same deviceList2 item makes its details load again, as in
                // SaveConfiguration.
                if (deviceList2.SelectedIndices.Count > 0)
                {
                    int index = deviceList2.SelectedIndices[0];
                    deviceList2.SelectedIndices.Clear();
                    deviceList2.Items[index].Selected = true;
                }
                // retPower reflects only the last checked item, so an earlier failure does not
                // suppress this success message.
                if (retPower)
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                    MessageBox.Show(ResourceStrings.LookupString(21352), ResourceStrings.LookupString(11308), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }
            catch (Exception err)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(ResourceStrings.LookupString(21257) + err.Message, ResourceStrings.LookupString(21188), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Color code the groups of four rows of the table for easier reading, and easier configuration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormatRowStyle(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // CellFormatting fires once per cell, so each row's colours and number are set
            // repeatedly as it is drawn.
            try
            {
                if (GridView.Rows.Count == 0)
                {
                    return;
                }
                if (e.RowIndex == -1)
                {
                    return;
                }
                if (e.Value == null)
                {
                    return;
                }
                // Groups of four alternate colours: rows 0-3 are cyan, 4-7 yellow, 8-11 cyan
                // again.
                int rowNumber = e.RowIndex / 4;

                int odd = (rowNumber % 2);

                if (odd == 0)
                {
                    GridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
                }
                else
                {
                    GridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightYellow;
                }

                // The serial column is always white so it stands out inside the coloured group.
                GridView.Rows[e.RowIndex].Cells[5].Style.BackColor = System.Drawing.Color.White;
                // Keeps column 7 at the 1-based row number, which stays current after groups move.
                // Writing only when the value differs avoids setting the cell on every formatting
                // pass.
                if (!object.Equals(GridView.Rows[e.RowIndex].Cells[7].Value, (e.RowIndex + 1).ToString()))
                {
                    GridView.Rows[e.RowIndex].Cells[7].Value = (e.RowIndex + 1).ToString();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(21198) + err.Message, ResourceStrings.LookupString(21240),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Change a bank serial number in the add bank section....
        /// </summary>
        /// <param name="oldSerial"></param>
        /// <param name="newSerial"></param>
        private void RenameTargetItems(string oldSerial, string newSerial)
        {
            // Only checked channelList items with more than four sub-items are changed, and the
            // match on sub-item 4 is exact, with no trimming.
            try
            {
                foreach (ListViewItem item in channelList.Items)
                {
                    if (!item.Checked)
                    {
                        continue;
                    }
                    if (item.SubItems.Count <= 4)
                    {
                        continue;
                    }
                    if (item.SubItems[4].Text == oldSerial)
                    {
                        item.SubItems[4].Text = newSerial;
                    }
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(ResourceStrings.LookupString(21122) + error.Message,
                    ResourceStrings.LookupString(21177), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Check the serial number to see if it is not already in the list...
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        private bool IsValueUnique(string serial)
        {
            // Convert.ToString turns a null cell into an empty string, so empty rows are compared
            // without throwing.
            try
            {
                // Check for duplicate numbers...
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    // Trailing spaces are ignored, and the row being edited is also compared. For
                    // example, changing "A1" to "A1 " is rejected as a duplicate of itself.
                    if (serial.TrimEnd() == Convert.ToString(GridView.Rows[i].Cells[5].Value).TrimEnd())
                    {
                        DialogResult mResult = MessageBox.Show(ResourceStrings.LookupString(21059) + serial +
                            ResourceStrings.LookupString(21086), ResourceStrings.LookupString(21038),
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return (false);
                    }
                }
                return (true);
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(21046) + err.Message, ResourceStrings.LookupString(20968),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Any exception counts as not unique, so the caller cancels the edit.
                return (false);
            }
        }

        /// <summary>
        /// new serial number, erase old serials on the bank list being setup...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidateCell(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Validating handler for grid edits; only column 5 is checked.
            string currentSerial = "";
            string newSerial = "";
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (e.ColumnIndex < 0)
                {
                    return;
                }
                int bankIndex = e.ColumnIndex;

                if (bankIndex == 5)
                {

                    // Setting Cancel keeps the user in the cell until a non-empty serial is
                    // entered.
                    if (string.IsNullOrEmpty(e.FormattedValue.ToString()))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(20978), ResourceStrings.LookupString(20808), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        e.Cancel = true;
                        return;
                    }

                    currentSerial = GridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    newSerial = e.FormattedValue.ToString();
                    // A value left unchanged skips both the uniqueness check and the rename.
                    if (currentSerial != newSerial)
                    {
                        if (!IsValueUnique(newSerial))
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Renames matching checked channelList entries before the grid commits the
                        // new value, while the old serial is still known.
                        RenameTargetItems(currentSerial, newSerial);
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(20816) + err.Message, ResourceStrings.LookupString(20736),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void SortByColumn(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // The sender must be a ListView, but the sort always applies to sourceList with
                // columnSorter2.
                if (!(sender is ListView))
                {
                    return;
                }

                if (e == null)
                {
                    return;
                }

                if (e.Column < 0)
                {
                    return;
                }

                ListView listView = sourceList;

                ListViewColumnSorter sorter = columnSorter2;

                listView.ListViewItemSorter = sorter;

                // Determine if clicked column is already the column that is being sorted.
                if (e.Column == columnSorter2.SortColumn)
                {
                    // Reverse the current sort direction for this column.
                    if (columnSorter2.Order == SortOrder.Ascending)
                    {
                        columnSorter2.Order = SortOrder.Descending;
                    }
                    else
                    {
                        columnSorter2.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    columnSorter2.SortColumn = e.Column;
                    columnSorter2.Order = SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                sourceList.Sort();

                // remove the sort
                sourceList.ListViewItemSorter = null;
            }
            catch (Exception error)
            {
                MessageBox.Show(ResourceStrings.LookupString(20746) + error.Message,
                    ResourceStrings.LookupString(20791), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Refills inlineEditor: the trimmed value comes first, then each distinct non-empty serial
        /// from column 5 in grid order. A null column 5 cell throws and is reported.
        /// </summary>
        private void RefreshValueItems(string value)
        {
            try
            {
                inlineEditor.Items.Clear();
                value = value.Trim();
                inlineEditor.Items.Add(value);
                inlineEditor.Text = value;

                string serial;
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    serial = GridView.Rows[i].Cells[5].Value.ToString();
                    // IndexOf compares strings exactly, so serials that differ only by spaces are
                    // listed separately.
                    if ((serial != "") && (inlineEditor.Items.IndexOf(serial) == -1))
                    {
                        inlineEditor.Items.Add(serial);
                    }
                }

                // channelTextBox2's text is offered only when the grid is empty and
                // actionTwoButton is enabled.
                if (actionTwoButton.Enabled && (GridView.Rows.Count == 0))
                {
                    serial = channelTextBox2.Text;
                    if ((serial != "") && (inlineEditor.Items.IndexOf(serial) == -1))
                    {
                        inlineEditor.Items.Add(serial);
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(20793) + err.Message, ResourceStrings.LookupString(20715),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// For every grid row whose column 1 equals id, it unchecks the checked channelList items
        /// whose sub-item 4 matches that row's serial, ignoring trailing spaces.
        /// </summary>
        private void UncheckMatchingItems(string id)
        {
            try
            {
                string serial;
                for (int i = 0; i < GridView.Rows.Count; i++)
                {
                    if (GridView.Rows[i].Cells[1].Value.ToString() != id)
                    {
                        continue;
                    }

                    serial = GridView.Rows[i].Cells[5].Value.ToString();
                    foreach (ListViewItem item in channelList.CheckedItems)
                    {
                        if ((item.SubItems.Count > 4) && (item.SubItems[4].Text.TrimEnd() == serial.TrimEnd()))
                        {
                            item.Checked = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(20717) + err.Message, ResourceStrings.LookupString(20652),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps a mode index to a background colour: 0 is Wheat, 1 is Khaki, and -1 or any other
        /// index is the window colour. For example, index 2 gets the window colour.
        /// </summary>
        private void SetSubItemColor(ListViewItem.ListViewSubItem subItem, int index)
        {
            try
            {
                if (subItem == null)
                {
                    return;
                }
                int sp = index;
                int windoNow = -1;

                if (sp == windoNow)
                {
                    subItem.BackColor = System.Drawing.SystemColors.Window;
                }
                else
                {
                    if (index == 0)
                    {
                        subItem.BackColor = System.Drawing.Color.Wheat;
                    }
                    else if (index == 1)
                    {
                        subItem.BackColor = System.Drawing.Color.Khaki;
                    }
                    else
                    {
                        subItem.BackColor = System.Drawing.SystemColors.Window;
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(ResourceStrings.LookupString(20662) + err.Message, ResourceStrings.LookupString(20588),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
    }
}
