/*
 * Handles the pairing form's channel selection grid, its owner-drawn search list and the loading
 * of pairing parameter files. Clicks in channelGrid2's check column set the tri-state select-all
 * box, turn the action buttons on or off, and decide whether a row's column 7 can be edited; the
 * validate handler calls ResetDeviceState for the address of each checked row. Two option
 * checkboxes enable their browse buttons and click them at once. Each browse handler, like
 * LoadPairingInfoFile, reads a record with CryptoHelper.TryLoadRecord, asks for the stored
 * password when one is set, and uses the record only if the entered text matches it exactly.
 * SelectMode and ReadSelectedMode translate device mode codes to and from the two entries that
 * PopulateModeItems puts into VersionComboBox.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BoltConfig.Forms;
namespace BoltConfig
{
	/// <summary>
	/// UniTE Manager 设备配对管理工具
	/// </summary>
	public partial class BoltConfigForm : Form
	{
		#region Event Handlers
		// (*****************方法*****************)        
        private void OnSelectionGridCellClick(object sender, DataGridViewCellEventArgs m)
        {
            // Number of checked rows in column 0. countMark counts the unchecked rows; together
            // they pick the select-all box's state.
            int count = 0;
            int countMark = 0;
            try
            {
                int columnIndex = m.ColumnIndex;
                // Column 0 holds the row check boxes. This block runs even for a header click
                // (RowIndex -1), because it scans every row and does not use the clicked row.
                if (columnIndex == 0)
                {
                    // Both buttons start disabled and are enabled again as soon as one checked row
                    // is found, so they stay on only while at least one row is checked.
                    processButton.Enabled = false;
                    secondaryButton.Enabled = false;
                    for (int j = 0; j < channelGrid2.RowCount; j++)
                    {
                        // Unboxes the cell value straight to bool. A null or non-bool value
                        // throws, and the catch below reports it.
                        if ((bool)channelGrid2[m.ColumnIndex, j].Value)
                        {
                            processButton.Enabled = true;
                            secondaryButton.Enabled = true;
                            count++;
                        }
                        else
                        {
                            countMark++;
                        }
                    }

                    // Example with 5 rows: 5 checked gives Checked, 0 checked gives Unchecked, and
                    // 2 checked (countMark 3) gives Indeterminate. With zero rows both counts
                    // equal RowCount, and the first test wins, giving Checked.
                    if (count == channelGrid2.RowCount)
                    {
                        selectAllCheckBox.CheckState = CheckState.Checked;
                    }
                    else if (countMark == channelGrid2.RowCount)
                    {
                        selectAllCheckBox.CheckState = CheckState.Unchecked;
                    }
                    else
                    {
                        selectAllCheckBox.CheckState = CheckState.Indeterminate;
                    }
                }

                // Column 7 is editable only while its row is checked. The Cells.Count test keeps
                // grids with 7 or fewer columns out of this block, and the RowIndex test keeps
                // header clicks out.
                if ((m.ColumnIndex == 0 || m.ColumnIndex == 7) && m.RowIndex != -1 && channelGrid2.Rows[0].Cells.Count > 7)
                {
                    if ((bool)channelGrid2[0, m.RowIndex].Value)
                    {
                        channelGrid2[7, m.RowIndex].ReadOnly = false;
                        channelGrid2.Rows[m.RowIndex].Cells[7].Style.BackColor = Color.White;
                    }
                    else
                    {
                        // An unchecked row makes column 7 read-only and grays it out, as a visible
                        // sign that the cell is locked.
                        channelGrid2[7, m.RowIndex].ReadOnly = true;
                        channelGrid2.Rows[m.RowIndex].Cells[7].Style.BackColor = Color.LightGray;

                        // The cell's Tag holds a value to restore. When the row is unchecked, any
                        // edit in column 7 is replaced by that Tag value. If Tag is null, the
                        // edited value stays.
                        if (channelGrid2.Rows[m.RowIndex].Cells[7].Tag != null)
                        {
                            channelGrid2.Rows[m.RowIndex].Cells[7].Value = channelGrid2.Rows[m.RowIndex].Cells[7].Tag;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The caption and message prefix come from ResourceStrings by numeric key. The
                // exception text is appended so the cause can be seen.
                MessageBox.Show(ResourceStrings.LookupString(29467) + exp.Message, ResourceStrings.LookupString(29378),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnSelectionGridMouseDown(object sender, DataGridViewCellMouseEventArgs m)
        {
            try
            {
                // Header clicks have RowIndex -1 and do not need an edit committed.
                if (m.RowIndex == -1)
                {
                    return;
                }

                // Columns 0 and 7 are the only cells whose pending edits are committed here.
                // EndEdit at mouse-down pushes the edited control's state into the cell's Value,
                // so code that later reads Value during the same click sees the current contents.
                switch (m.ColumnIndex)
                {
                    case 0:
                        channelGrid2.EndEdit();
                        break;
                    case 7:
                        channelGrid2.EndEdit();
                        break;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(ResourceStrings.LookupString(29380) + exp.Message, ResourceStrings.LookupString(29416),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnValidateSelectedClick(object sender, System.EventArgs m)
        {
            // Remembered so the button is put back to its earlier Enabled state on both the
            // success and the exception path.
            bool oldButtonSetting = processButton.Enabled;
            try
            {
                // While lockButton is checked, nothing is queried. The early return comes before
                // any button or cursor change, so no state needs to be restored.
                if (lockButton.Checked)
                {
                    return;
                }

                processButton.Enabled = false;
                // Setting both the application-wide wait cursor and the current cursor shows the
                // busy cursor during the loop, which runs on the UI thread. Both are reset after
                // the loop and in the catch.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                // Starts true and is ANDed with each row's result, so one failed device makes it
                // false. If no row is checked it stays true, and the success message still
                // appears.
                bool getSuccessfully = true;
                for (int i = 0; i < channelGrid2.Rows.Count; i++)
                {
                    // Rows with 3 or fewer cells have no address column and are skipped.
                    if (channelGrid2.Rows[i].Cells.Count > 3)
                    {
                        if ((bool)channelGrid2.Rows[i].Cells[0].Value)
                        {
                            // Column 3 holds the device address passed to ResetDeviceState. A null
                            // Value here throws, and the catch reports it.
                            string commIp = channelGrid2.Rows[i].Cells[3].Value.ToString();
                            // The non-short-circuit &= calls ResetDeviceState for every checked
                            // row, even after an earlier row has failed.
                            getSuccessfully &= ResetDeviceState(commIp);
                        }
                    }
                }

                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                // Only success is reported here. When a call fails, no message is shown from this
                // method.
                if (getSuccessfully)
                {
                    MessageBox.Show("Get status successfully.", "Message", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                processButton.Enabled = oldButtonSetting;
            }
            catch (Exception exp)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Get status error. " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                processButton.Enabled = oldButtonSetting;
            }
        }

		#endregion Event Handlers
        /// <summary>
        /// Looks for ip in column 5 of GridView, ignoring trailing whitespace on both sides.
        /// OnDrawSubItem uses the result to pick the font for checked items.
        /// </summary>
        private bool ExistsInChannelGrid(string ip)
        {
            try
            {
                int ipCount = GridView.Rows.Count;
                // An empty grid counts as a match. So does an exception, through the catch's
                // return value. In both cases OnDrawSubItem keeps the normal font.
                if (ipCount == 0)
                {
                    return true;
                }

                for (int i = 0; i < ipCount; i++)
                {
                    if (GridView.Rows[i].Cells[5].Value.ToString().TrimEnd() == ip.TrimEnd())
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception exp)
            {
                MessageBox.Show("新建设备重名检查时出错。 " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return true;
            }
        }

        /// <summary>
        /// Owner-draw handler for the search list's sub-items. Only the primaryColumnHeader column
        /// is drawn by hand; every other column uses default drawing.
        /// </summary>
        private void OnDrawSubItem(object sender, DrawListViewSubItemEventArgs m)
		{
		    try
		    {
                // Guards against null event data or item parts before anything is drawn.
                if (m == null)
                {
                    return;
                }

                if (m.Item == null)
                {
                    return;
                }

                if (m.SubItem == null)
                {
                    return;
                }

                if (m.Header != primaryColumnHeader)
                {
                    m.DrawDefault = true;
                }
                else
                {
                    DrawListViewSubItemEventArgs e = m;
                    e.DrawBackground();

                    // The back color is assigned only when it differs from LightYellow, so it is
                    // not reassigned on every paint. DrawBackground above runs before this
                    // assignment, so the new color shows on a later paint.
                    if (m.SubItem.BackColor != Color.LightYellow)
                    {
                        m.SubItem.BackColor = Color.LightYellow;
                    }

                    // Index of the image in iconImageList that is drawn next to the text.
                    const int x = 0;

                    SizeF textSizeF = m.Graphics.MeasureString(m.SubItem.Text, m.SubItem.Font);
                    // The icon is drawn only if the text, the icon and a 4-pixel margin all fit.
                    // Example: bounds 120 wide, text 70, icon 16 gives 120 > 90, so the icon's
                    // left edge is at X + 120 - 16 - 4 = X + 100.
                    if (m.Bounds.Width > textSizeF.Width + iconImageList.Images[x].Size.Width + 4)
                    {
                        m.Graphics.DrawImage(iconImageList.Images[x], m.Bounds.X + m.Bounds.Width - iconImageList.Images[x].Size.Width - 4, m.Bounds.Y);
                    }

                    Brush brush = Brushes.Black;

                    // Draws a light blue border just inside the right edge of the cell, since the
                    // width is reduced by 1.
                    m.Graphics.DrawRectangle(Pens.LightBlue, m.Bounds.X, m.Bounds.Y, m.Bounds.Width - 1, m.Bounds.Height);
                    Font font = channelList.Font;
                    // A checked item whose text is not found in GridView is drawn in italics.
                    // Unchecked items, and checked items that are found, use the list's own font.
                    if (m.Item.Checked)
                    {
                        if (!ExistsInChannelGrid(m.SubItem.Text))
                        {
                            font = new Font(channelList.Font, FontStyle.Italic);
                        }
                    }

                    // The text starts at the left edge of the cell, 2 pixels below the top.
                    m.Graphics.DrawString(m.SubItem.Text, font, brush, m.Bounds.X, m.Bounds.Y + 2);
                }
            }
		    catch (Exception exp)
		    {
		        MessageBox.Show("搜索列表文本显示时出现异常。" + exp.Message, "Confirm", MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
		}

		private void OnDrawColumnHeader2(object sender, DrawListViewColumnHeaderEventArgs m)
        {
            try
            {
                // Headers are drawn by the system; this handler does nothing else.
                m.DrawDefault = true;
            }
            catch (Exception exp)
            {
                MessageBox.Show("搜索列表显示时出现异常。" + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void OnBrowseFileOneClick(object sender, System.EventArgs m)
        {
            try
            {
                // The shared openFileDialog is reset on every use. Other browse handlers change
                // its Filter and FileName too, so each one sets them again.
                openFileDialog.Multiselect = false;
                openFileDialog.FileName = "";
                openFileDialog.InitialDirectory = ExportDirectory;
                openFileDialog.Filter = "INI File|*.ini";

                // Clears the old file name and tooltip first, so a cancelled or failed load does
                // not leave a previous file's label on screen.
                fileOneInfoLabel.Text = "";
                toolTip.SetToolTip(fileOneInfoLabel, "");

                // On cancel, confirmCheck is unticked and backupCheck is re-enabled. This reverses
                // what the checked branch of UpdateOptionOneState did before it clicked the open
                // button.
                if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    confirmCheck.Checked = false;
                    backupCheck.Enabled = true;
                    return;
                }

                string fileName = openFileDialog.FileName;
                if (!File.Exists(fileName))
                {
                    confirmCheck.Checked = false;
                    backupCheck.Enabled = true;
                    MessageBox.Show("File " + fileName + " doesn't exists.", "Confirm", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                string encryptionCheck;
                // TryLoadRecord returns the stored password in encryptionCheck along with the
                // pairing fields. When it returns false, loading stops without a message from this
                // method.
                if (!CryptoHelper.TryLoadRecord(fileName, out encryptionCheck,
                    out string channelName, out string groupId, out string encryptionKeyInfo, out string encryptionKeyCheck,
                    out string systemMode))
                {
                    confirmCheck.Checked = false;
                    backupCheck.Enabled = true;
                    return;
                }

                string encryptionConfirm = "";
                // An empty stored password skips the prompt. encryptionConfirm then stays "",
                // matches the empty value, and the load goes ahead.
                if (encryptionCheck != "")
                {
                    // PwdDialogLoad receives the stored password and returns the entered text
                    // through GetPwd. It is disposed on both the cancel path and the OK path.
                    PwdDialogLoad pwdDialogLoad = new PwdDialogLoad(encryptionCheck);
                    if (pwdDialogLoad.ShowDialog() == DialogResult.OK)
                    {
                        encryptionConfirm = pwdDialogLoad.GetPwd();
                    }
                    else
                    {
                        encryptionConfirm = "";
                        MessageBox.Show("密码输入错误，登录取消。", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        pwdDialogLoad.Dispose();
                        confirmCheck.Checked = false;
                        backupCheck.Enabled = true;
                        return;
                    }

                    pwdDialogLoad.Dispose();
                }

                // The loaded fields are applied only if the entered text equals the stored
                // password exactly. Otherwise every field is blanked, the option is turned off,
                // and an error is shown.
                if (encryptionCheck != encryptionConfirm)
                {
                    channelName = "";
                    groupId = "";
                    encryptionKeyInfo = "";
                    encryptionKeyCheck = "";
                    systemMode = "";
                    confirmCheck.Checked = false;
                    backupCheck.Enabled = true;
                    MessageBox.Show("指定的文件加密密码错误，加载错误或加载被取消。", ResourceStrings.LookupString(29108),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string fileNameTitle = Path.GetFileName(fileName);
                string systemModeString;
                // Translates the file's mode value into a display string by comparing it with
                // looked-up resource strings. An unrecognised value is shown as itself with a
                // suffix added.
                if (systemMode == ResourceStrings.LookupString(29051))
                {
                    systemModeString = ResourceStrings.LookupString(29049);
                }
                else if (systemMode == ResourceStrings.LookupString(28929))
                {
                    systemModeString = ResourceStrings.LookupString(28935);
                }
                else
                {
                    systemModeString = systemMode + "错误";
                }

                // 在控件显示上加载配对信息
                newValueBox.Text = groupId;
                // groupId must parse as a decimal within IdNumeric's Minimum and Maximum.
                // Otherwise Convert or the Value setter throws and the catch unticks the option.
                // newValueBox has already been filled at that point, while the other fields have
                // not.
                IdNumeric.Value = Convert.ToDecimal(groupId);

                fileOneInfoLabel.Text = fileNameTitle;

                channelTextBox2.Text = channelName;

                primaryBox.Text = encryptionKeyInfo;
                keyCheckTextBox.Text = encryptionKeyCheck;

                // The tooltip on the file label combines channel name, group id and mode text,
                // joined by looked-up resource labels.
                string toolTipText = ResourceStrings.LookupString(28949) + channelName + ResourceStrings.LookupString(28980) +
                    groupId + ResourceStrings.LookupString(28868) + systemModeString;
                toolTip.SetToolTip(fileOneInfoLabel, toolTipText);
            }
            catch (Exception exp)
            {
                confirmCheck.Checked = false;
                backupCheck.Enabled = true;
                MessageBox.Show("打开配对文件中出现异常。 " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void OnPrimaryFileChanged(object dialog, System.EventArgs e)
        {
            // Forwards the event unchanged to ExportEncryptedConfig, with the same sender and
            // arguments.
            ExportEncryptedConfig(dialog, e);
        }

        private void OnSecondaryFileChanged(object dialog, System.EventArgs e)
        {
            // Forwards the event unchanged to SaveEncryptedConfig.
            SaveEncryptedConfig(dialog, e);
        }

        /// <summary>
        /// Blanks the text fields and the label that OnBrowseFileOneClick fills. IdNumeric is not
        /// touched, so its last value stays.
        /// </summary>
        private void ClearFileFields()
        {
            try
            {
                toolTip.SetToolTip(fileOneInfoLabel, "");
                fileOneInfoLabel.Text = "";
                primaryBox.Text = "";
                keyCheckTextBox.Text = "";
                newValueBox.Text = "";
                channelTextBox2.Text = "";
            }
            catch (Exception exp)
            {
                MessageBox.Show(ResourceStrings.LookupString(28825) + exp.Message, ResourceStrings.LookupString(28861),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void UpdateOptionOneState(object dialog, System.EventArgs e)
        {
            try
            {
                bool isChecked = confirmCheck.Checked;
                // Checking the option enables the file-one controls, turns backupCheck off and
                // locks it so the two options cannot be on together, and then opens the file
                // browser.
                if (isChecked)
                {
                    openOneButton.Enabled = true;
                    backupCheck.Checked = false;
                    backupCheck.Enabled = false;
                    actionOneButton.Enabled = true;
                    extraActionButton.Enabled = false;
                    actionTwoButton.Enabled = true;
                    // PerformClick raises Click only on an enabled button, so openOneButton must
                    // be enabled before this call.
                    openOneButton.PerformClick();
                    return;
                }

                openOneButton.Enabled = false;
                actionOneButton.Enabled = false;
                // extraActionButton is enabled here only when IdNumeric holds a value above 149.
                // For example, 150 enables it and 149 leaves it as it was. This branch never
                // disables it.
                if (IdNumeric.Text != "" && IdNumeric.Value > 149)
                {
                    extraActionButton.Enabled = true;
                }

                actionTwoButton.Enabled = false;
                // Clears what the last loaded file showed. backupCheck becomes available again
                // after that.
                ClearFileFields();
                backupCheck.Enabled = true;
            }
            catch (Exception exp)
            {
                MessageBox.Show("TX 配对文件装载出现异常。 " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void UpdateOptionTwoState(object dialog, System.EventArgs e)
        {
            try
            {
                bool isChecked = ManualEntryCheck.Checked;
                // Mirrors UpdateOptionOneState for the second file: SavePasswordCheck is unticked
                // and locked while ManualEntryCheck is on, and openTwoButton is enabled before
                // PerformClick so the click is raised.
                if (isChecked)
                {
                    openTwoButton.Enabled = true;
                    secondActionButton.Enabled = true;
                    thirdActionButton.Enabled = true;
                    SavePasswordCheck.Checked = false;
                    SavePasswordCheck.Enabled = false;
                    openTwoButton.PerformClick();
                }
                else
                {
                    openTwoButton.Enabled = false;
                    secondActionButton.Enabled = false;
                    thirdActionButton.Enabled = false;
                    // ClearFields resets the fields of the second option when it is turned off.
                    ClearFields();
                    SavePasswordCheck.Enabled = true;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show("RX 配对文件装载出现异常。 " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same password-checked load flow as OnBrowseFileOneClick, but it fills the second
        /// option's controls. On failure it unticks ManualEntryCheck and re-enables
        /// SavePasswordCheck.
        /// </summary>
        private void OnBrowseFileTwoClick(object dialog, System.EventArgs e)
        {
            try
            {
                openFileDialog.Multiselect = false;
                openFileDialog.FileName = "";
                openFileDialog.InitialDirectory = ExportDirectory;
                openFileDialog.Filter = "配对参数文件|*.ini";

                ManualLabel.Text = "";
                toolTip.SetToolTip(ManualLabel, "");

                if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    ManualEntryCheck.Checked = false;
                    SavePasswordCheck.Enabled = true;
                    return;
                }

                string fileName = openFileDialog.FileName;
                if (!File.Exists(fileName))
                {
                    ManualEntryCheck.Checked = false;
                    SavePasswordCheck.Enabled = true;
                    MessageBox.Show("文件 " + fileName + " 不存在。", "Confirm", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                string encryptionCheck;
                string channelName;
                string groupId;
                string encryptionKeyInfo;
                string encryptionKeyCheck;
                string systemMode;
                // A false return stops the load with no message from here; the option is unticked
                // so that the checkbox shows the load did not happen.
                if (!CryptoHelper.TryLoadRecord(fileName, out encryptionCheck, out channelName, out groupId, out encryptionKeyInfo,
                    out encryptionKeyCheck, out systemMode))
                {
                    ManualEntryCheck.Checked = false;
                    SavePasswordCheck.Enabled = true;
                    return;
                }

                string encryptionConfirm = "";
                if (encryptionCheck != "")
                {
                    PwdDialogLoad pwdDialogLoad = new PwdDialogLoad(encryptionCheck);
                    if (pwdDialogLoad.ShowDialog() == DialogResult.OK)
                    {
                        encryptionConfirm = pwdDialogLoad.GetPwd();
                    }
                    else
                    {
                        encryptionConfirm = "";
                        MessageBox.Show("密码输入错误，登录取消。", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        pwdDialogLoad.Dispose();
                        ManualEntryCheck.Checked = false;
                        SavePasswordCheck.Enabled = true;
                        return;
                    }

                    pwdDialogLoad.Dispose();
                }

                // A mismatch between the stored password and the entered text discards the record.
                // This also covers an empty entry against a non-empty stored password.
                if (encryptionCheck != encryptionConfirm)
                {
                    channelName = "";
                    groupId = "";
                    encryptionKeyInfo = "";
                    encryptionKeyCheck = "";
                    systemMode = "";
                    ManualEntryCheck.Checked = false;
                    SavePasswordCheck.Enabled = true;
                    MessageBox.Show("密码输入错误，加载错误或加载被取消。", ResourceStrings.LookupString(30602), MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                string fileNameTitle = Path.GetFileName(fileName);
                string systemModeString;
                if (systemMode == ResourceStrings.LookupString(30537))
                {
                    systemModeString = ResourceStrings.LookupString(30543);
                }
                else if (systemMode == ResourceStrings.LookupString(30551))
                {
                    systemModeString = ResourceStrings.LookupString(30549);
                }
                else
                {
                    systemModeString = systemMode + "错误";
                }

                // Set before any text box is filled, so a groupId that does not parse or is out of
                // range throws before the other fields change. The catch then unticks the option.
                CodeNumeric.Value = Convert.ToDecimal(groupId);

                ManualLabel.Text = fileNameTitle;

                ImportPathText.Text = groupId;
                AddressText.Text = channelName;

                ManualPrimaryText.Text = encryptionKeyInfo;
                ManualSecondaryText.Text = encryptionKeyCheck;

                // Builds the tooltip from channel name, group id and mode text with looked-up
                // labels, in the same layout as the first option.
                string toolTipText = ResourceStrings.LookupString(30571) + channelName + ResourceStrings.LookupString(30474) +
                    groupId + ResourceStrings.LookupString(30490) + systemModeString;

                toolTip.SetToolTip(ManualLabel, toolTipText);
            }
            catch (Exception exp)
            {
                ManualEntryCheck.Checked = false;
                SavePasswordCheck.Enabled = true;
                MessageBox.Show("打开系统配对文件中出现异常。 " + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps codes 0 to 3 to model names. Any other code gives an empty string, which SelectMode
        /// puts inside the parentheses of its warning.
        /// </summary>
        private string GetModeText(ushort type)
        {
            try
            {
                string typeName;
                switch (type)
                {
                    case 0:
                        typeName = "TX460U";
                        break;
                    case 1:
                        typeName = "TX840U";
                        break;
                    case 2:
                        typeName = "RX460U";
                        break;
                    case 3:
                        typeName = "RX840U";
                        break;
                    default:
                        typeName = "";
                        break;
                }

                return typeName;
            }
            catch (Exception exp)
            {
                MessageBox.Show("获取布线盒名称时出现异常。  " + exp.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return "";
            }
        }

        /// <summary>
        /// Fills VersionComboBox for device type 0 or 1, both with the same two entries in
        /// TX-then-RX order. SelectMode and ReadSelectedMode depend on that order.
        /// </summary>
        private bool PopulateModeItems(ushort deviceMode)
        {
            try
            {
                // The list is cleared before the type is checked, so an unknown type leaves the
                // combo box empty and returns false.
                VersionComboBox.Items.Clear();
                ushort x = deviceMode;
                switch (x)
                {
                    case 0:
                        {
                            VersionComboBox.Items.Add("TX模式");
                            VersionComboBox.Items.Add("RX模式");
                            break;
                        }

                    case 1:
                        {
                            VersionComboBox.Items.Add("TX模式");
                            VersionComboBox.Items.Add("RX模式");
                            break;
                        }

                    default:
                        {
                            MessageBox.Show("设备收发明码错误。" + deviceMode.ToString(),
                                "Confirm", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                }

                return true;
            }
            catch (Exception exp)
            {
                MessageBox.Show("刷新设备收发工作模式控件时出现异常。" + exp.Message, "Confirm", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Selects the combo entry that matches deviceMode after repopulating the list for
        /// backGroundType. It returns false, after a warning, when the type or the mode has no
        /// entry.
        /// </summary>
        private bool SelectMode(ushort backGroundType, ushort deviceMode)
        {
            try
            {
                // PopulateModeItems has already rejected every type other than 0 and 1 and shown
                // its own warning.
                if (!PopulateModeItems(backGroundType))
                {
                    return false;
                }

                switch (backGroundType)
                {
                    case 0:
                        {
                            ushort x = deviceMode;
                            switch (x)
                            {
                                // Mode 3 selects entry 0 and mode 1 selects entry 1. Any other
                                // mode, for example 2, produces a warning naming it through
                                // GetModeText ("RX460U") and returns false.
                                case 3:
                                    {
                                        VersionComboBox.SelectedIndex = 0;
                                        break;
                                    }

                                case 1:
                                    {
                                        VersionComboBox.SelectedIndex = 1;
                                        break;
                                    }

                                default:
                                    {
                                        MessageBox.Show("和设备收发工作模式 " + deviceMode.ToString() + "(" +
                                            GetModeText(deviceMode) + ") 不匹配",
                                            "MessageBoxForm", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return false;
                                    }
                            }

                            return true;
                        }

                    case 1:
                        {
                            ushort y = deviceMode;
                            switch (y)
                            {
                                case 3:
                                    {
                                        VersionComboBox.SelectedIndex = 0;
                                        break;
                                    }

                                case 1:
                                    {
                                        VersionComboBox.SelectedIndex = 1;
                                        break;
                                    }

                                default:
                                    {
                                        MessageBox.Show("和设备收发工作模式 " +
                                            deviceMode.ToString() + "(" + GetModeText(deviceMode) +
                                            ")  不匹配", "MessageBoxForm", MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);
                                        return false;
                                    }
                            }

                            return true;
                        }

                    default:
                        {
                            MessageBox.Show("设备收发工作模式错误。" + backGroundType.ToString(),
                                "MessageBoxForm", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show("设备收发工作模式不匹配。" + exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// Inverse of SelectMode: returns 3 for entry 0 and 1 for entry 1, or -1 after a warning.
        /// The int return type lets -1 mark failure apart from any ushort mode. Example:
        /// SelectMode(0, 3) selects entry 0, and ReadSelectedMode(0) then returns 3.
        /// </summary>
        private int ReadSelectedMode(ushort backGroundType)
        {
            ushort deviceMode = 0;
            try
            {
                // -1 means nothing is selected. This can happen if SelectMode failed or the list
                // was never populated.
                int index = VersionComboBox.SelectedIndex;
                if (index == -1)
                {
                    MessageBox.Show("设置前模式错误。\n\n未选择任何模式。", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return -1;
                }

                switch (backGroundType)
                {
                    case 0:
                        {
                            // Expects exactly the two entries that PopulateModeItems adds. Any
                            // other count means the list was not built for this type.
                            if (VersionComboBox.Items.Count != 2)
                            {
                                MessageBox.Show("设备类型名称异常。", "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return -1;
                            }

                            switch (index)
                            {
                                case 0:
                                    deviceMode = 3;
                                    break;
                                case 1:
                                    deviceMode = 1;
                                    break;
                                default:
                                    MessageBox.Show("无法获取该设备模式数据 " + index.ToString() + "。", "Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return -1;
                            }

                            return deviceMode;
                        }
                    case 1:
                        {
                            if (VersionComboBox.Items.Count != 2)
                            {
                                MessageBox.Show("严重错误： 设备类型名称异常。", "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return -1;
                            }

                            switch (index)
                            {
                                case 0:
                                    deviceMode = 3;
                                    break;
                                case 1:
                                    deviceMode = 1;
                                    break;
                                default:
                                    MessageBox.Show("未知设备模式数据 " + index.ToString() + "。", "Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return -1;
                            }

                            return deviceMode;
                        }
                }

                // Reached only when backGroundType is neither 0 nor 1.
                MessageBox.Show("设备类型代码 " + backGroundType.ToString(), "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return -1;
            }
            catch (Exception exp)
            {
                MessageBox.Show("设备类型代码获取异常" + exp.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }
        }

        /// <summary>
        /// Shows its own file dialog and password prompt, then returns the record's fields through
        /// out parameters instead of putting them in controls. Returns true only when a file was
        /// read and the password matched.
        /// </summary>
        public bool LoadPairingInfoFile(out string channelName_Out, out string groupID_Out,
            out string EncryptionKey_Out, out string EncryptionKeyVerification_Out, out string systemMode_Out)
        {
            try
            {
                // Every out parameter must be assigned on every path, so all of them start as
                // empty strings. Each false return therefore hands back empty values.
                channelName_Out = "";
                groupID_Out = "";
                EncryptionKey_Out = "";
                EncryptionKeyVerification_Out = "";
                systemMode_Out = "";

                openFileDialog.Multiselect = false;
                openFileDialog.FileName = "";
                openFileDialog.InitialDirectory = ExportDirectory;
                // Unlike the browse handlers, this dialog also offers *.3nm files.
                openFileDialog.Filter = "配对参数文件|*.ini;*.3nm";

                if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                string fileName = openFileDialog.FileName;
                if (!File.Exists(fileName))
                {
                    MessageBox.Show("配对文件 " + fileName + " 不存在。", "MessageBoxForm",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                string encryptionCheck;
                string channelName;
                string groupId;
                string encryptionKeyInfo;
                string encryptionKeyCheck;
                string systemMode;
                // If TryLoadRecord fails, this method returns false without a message of its own
                // and the outputs stay empty.
                if (!CryptoHelper.TryLoadRecord(fileName, out encryptionCheck, out channelName, out groupId, out encryptionKeyInfo,
                    out encryptionKeyCheck, out systemMode))
                {
                    return false;
                }

                string encryptionConfirm = "";
                if (encryptionCheck != "")
                {
                    PwdDialogLoad pwdDialogLoad = new PwdDialogLoad(encryptionCheck);
                    if (pwdDialogLoad.ShowDialog() == DialogResult.OK)
                    {
                        encryptionConfirm = pwdDialogLoad.GetPwd();
                    }
                    else
                    {
                        encryptionConfirm = "";
                        MessageBox.Show("密码输入错误，登录取消。", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        pwdDialogLoad.Dispose();
                        return false;
                    }

                    pwdDialogLoad.Dispose();
                }

                // The fields are copied to the outputs only when the entered text equals the
                // stored password. groupId is passed on as text and is not checked as a number
                // here.
                if (encryptionCheck != encryptionConfirm)
                {
                    MessageBox.Show("密码输入错误，加载错误或加载被取消。", ResourceStrings.LookupString(31514),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return false;
                }

                channelName_Out = channelName;
                groupID_Out = groupId;
                EncryptionKey_Out = encryptionKeyInfo;
                EncryptionKeyVerification_Out = encryptionKeyCheck;
                systemMode_Out = systemMode;

                return true;
            }
            catch (Exception exp)
            {
                // Assigned again because the exception may come before the assignments at the top
                // or after some of them. The caller gets empty strings either way.
                channelName_Out = "";
                groupID_Out = "";
                EncryptionKey_Out = "";
                EncryptionKeyVerification_Out = "";
                systemMode_Out = "";
                MessageBox.Show("加载系统配置文件异常。 " + exp.Message, "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }
        }
    }
}
