/*
 * Validates pairing values typed into three groups of form controls and exports them to a
 * password-protected file, and loads such files back into the same controls. Each export handler
 * checks an id in 1..256, an address of at most five characters, a key and a port, then calls
 * ExportPairingFile. ExportPairingFile asks for a password and a target path and writes the five
 * values through CryptoHelper. The load handlers receive the same five values from
 * LoadPairingInfoFile in the same order, so a saved file fills the controls it came from. The
 * remaining handlers derive keys from ids, push fixed values to a named device, and exercise the
 * settings grid, an owner-drawn combo box and task timeouts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BoltConfig.Forms;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// 保存当前系统配置，至配置文件，成功返回true，否则返回false
        /// </summary>
        bool ExportPairingFile(string currentWifiBase, string currentWifiMesh, string currentWifiSsid, string currentWifiPwd, string currentWifiMode,string fileNamePrefix="")
        {
            // Runs three user steps in a fixed order: the password dialog, the save-file dialog,
            // then the WiFi-field check and the write through CryptoHelper.AppendLogEntry. It
            // returns true only when that write reports success. Every cancel, empty-field case or
            // exception returns false. Callers in this file ignore the result, so this method
            // gives all feedback to the user through message boxes. Any exception, including one
            // raised by a dialog, ends in the catch below with the exception message appended.
            try
            {
                var dialog = new PwdDialogSave();
                DialogResult dlgRst = dialog.ShowDialog();
                string pwd = "";
                // Cancelling the password dialog shows a message, while cancelling the save dialog
                // further down returns false silently. The dialog is disposed on this path and on
                // the success path because a form shown with ShowDialog is not disposed when it
                // closes.
                if(dlgRst != System.Windows.Forms.DialogResult.OK)
                {
                    MessageBox.Show(ResourceStrings.LookupString(31379), ResourceStrings.LookupString(31393), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    dialog.Dispose();
                    return false;
                }
                // The password is read before Dispose because the dialog instance is released on
                // the next line.
                pwd = dialog.GetPwd();
                dialog.Dispose();
                string subFileName = "";
                // With no prefix, the suffix comes from the mode: "0" gives "3nmDevice", "2" gives
                // "3nmRouter", and any other mode gives nothing. These names are joined to the
                // timestamp with no separator. A given prefix gets a leading underscore instead,
                // so prefix "X" yields the suffix "_X".
                if(fileNamePrefix=="")
                {
                    if(currentWifiMode == "0")
                    {
                        subFileName = "3nmDevice";
                    }else if(currentWifiMode == "2")
                    {
                        subFileName = "3nmRouter";
                    }
                    else
                    {
                        subFileName = "";
                    }
                }
                else
                {
                    subFileName = "_" + fileNamePrefix;
                }
               
                // The timestamp uses dashes and an underscore instead of colons and spaces, so the
                // name is valid on Windows file systems. For mode "0" with no prefix, the
                // suggested name is the timestamp followed by "3nmDevice_Completed".
                string fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + subFileName + "_Completed";
               
                // saveFileDialog is a form field, so the same instance is used on every call and
                // each setting is reassigned each time. DefaultExt makes the dialog add .3nm when
                // the user types a name without an extension.
                saveFileDialog.FileName = fileName;
                saveFileDialog.InitialDirectory = ExportDirectory;
                saveFileDialog.Filter = "Bolt Secure config file(*.3nm)|*.3nm";
                saveFileDialog.DefaultExt = ".3nm";
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
  
                // The path the user chose replaces the suggested name, because the folder or the
                // name may have been changed in the dialog.
                fileName = saveFileDialog.FileName;

                // The export stops only when both the SSID and the password are empty; one empty
                // field alone passes. The check runs after both dialogs, so the user learns of it
                // only after picking a file.
                if (currentWifiSsid == "" && currentWifiPwd=="")
                {
                    //there is no wifi configurations
                    MessageBox.Show("WiFi info does not exist. Please configure WiFi first.", "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // The argument order (base, mesh, ssid, pwd, mode) is the order in which
                // LoadPairingInfoFile returns the values in the load handlers below.
                if (!CryptoHelper.AppendLogEntry(fileName, pwd, currentWifiBase, currentWifiMesh, currentWifiSsid, currentWifiPwd, currentWifiMode, true))
                {
                    MessageBox.Show("Fail to save configuration to file." , "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fail to save configuration to file. " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        /// <summary>
        /// test event handler
        /// </summary>
        private void ShowFirstCellValue(object sender, EventArgs e)
        {
            // Reads column 2 of the first row. The grid needs at least one row, or Rows[0] throws,
            // and nothing here catches that. The null check covers a cell with no value, which is
            // shown as an empty string.
            object obj = settingsGrid.Rows[0].Cells[2].Value;
            string val;
            if (obj != null)
            {
                val = settingsGrid.Rows[0].Cells[2].Value.ToString();
            }
            else
            {
                val = "";
            }

            MessageBox.Show("comb 1 value = " + val);
        }

        /// <summary>
        /// test event handler
        /// </summary>
        private void ResetComboCellItems(object sender, EventArgs e)
        {
            // Sets the value through the base cell type, which works for any column type. The
            // steps after it run only when the cell is really a combo cell.
            DataGridViewCell cell1 = this.settingsGrid.Rows[0].Cells[2];
            cell1.Value = "item 2 123";
            DataGridViewComboBoxCell newcell2 = this.settingsGrid.Rows[0].Cells[2] as DataGridViewComboBoxCell;
            // Inside this block the cell is fetched and cast again for each step. The steps append
            // "ABC" to item 0, which needs at least one item in the list, and add "SSS" at the
            // end.
            if (newcell2 != null)
            {
                string item = "item 1 456";
                // IndexOf returns -1 when the text is not in the item list, and that number is
                // then shown on its own.
                int index = ((DataGridViewComboBoxCell)this.settingsGrid.Rows[0].Cells[2]).Items.IndexOf(item);
                if (index == -1)
                {
                    MessageBox.Show(index.ToString());
                }
                else
                {
                    MessageBox.Show(index.ToString() + ",  content = " + ((DataGridViewComboBoxCell)this.settingsGrid.Rows[0].Cells[2]).Items[index].ToString());
                }

                ((DataGridViewComboBoxCell)this.settingsGrid.Rows[0].Cells[2]).Items[0] = ((DataGridViewComboBoxCell)this.settingsGrid.Rows[0].Cells[2]).Items[0]?.ToString() + "ABC";
                ((DataGridViewComboBoxCell)this.settingsGrid.Rows[0].Cells[2]).Items.Add("SSS");
            }
        }


        /// <summary>
        /// test event handler
        /// </summary>
        private void PopulateGridRows(object sender, EventArgs e)
        {

            // Rows.Add takes one value per column: the text, the check state, and null for the
            // combo column, whose item list is filled next. The cast assumes column 2 holds combo
            // cells. Each row gets channel labels built from a different resource string.
            int rowIndex = this.settingsGrid.Rows.Add("item 1 123", true, null);
            //add comb data
            ((DataGridViewComboBoxCell)this.settingsGrid.Rows[rowIndex].Cells[2]).Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(31135)));
            rowIndex = this.settingsGrid.Rows.Add("item 1 456", false, null);
            ((DataGridViewComboBoxCell)this.settingsGrid.Rows[rowIndex].Cells[2]).Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(31152)));
            rowIndex = this.settingsGrid.Rows.Add("item 1 789", true, null);
            ((DataGridViewComboBoxCell)this.settingsGrid.Rows[rowIndex].Cells[2]).Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(31050)));
        }

        /// <summary>
        /// test event handler
        /// </summary>
        private void DrawComboItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, for example in the edit area of an empty
            // combo box. Going on would index Items with -1.
            if (e == null || e.Index == -1)
            {
                return;
            }

            // DrawBackground paints the selection highlight, so the text color below is the only
            // difference between items.
            e.DrawBackground();
            // Items 1 and 3 are drawn in light gray so they look disabled. ResetComboSelection
            // completes this by clearing the selection whenever one of them is picked.
            if (e.Index == 1 || e.Index == 3)
            {
                e.Graphics.DrawString(optionComboBox.Items[e.Index].ToString(), optionComboBox.Font,
                    Brushes.LightGray, e.Bounds);
            }
            else
            {
                e.Graphics.DrawString(optionComboBox.Items[e.Index].ToString(), optionComboBox.Font,
                    Brushes.Black, e.Bounds);
            }
            
            // The focus rectangle is drawn last so it sits on top of the text.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// test event handler
        /// </summary>
        private void ResetComboSelection(object sender, EventArgs e)
        {
            int index = optionComboBox.SelectedIndex;
            if (index == 1 || index == 3)
            {
                // SelectedIndex -1 leaves the box with no selection, so a grayed item never stays
                // selected.
                optionComboBox.SelectedIndex = -1;
            }
        }

        private void HandleEmptyClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 获取运行数据
        /// </summary>
        private async Task<string> FetchFirstStringAsync()
        {
            // Simulates a slow fetch: it waits five seconds, then returns the fixed text "0".
            await Task.Delay(5000);
            return "0";
        }

        /// <summary>
        /// 获取dump文件数据
        /// </summary>
        private async Task<string> FetchSecondStringAsync()
        {
            // Simulates a fast fetch that yields no data: it waits half a second, then returns
            // null, which drives the null branch in RunAsyncRefresh.
            await Task.Delay(500);
            return null;
        }

        /// <summary>
        /// 按钮单机测试事件
        /// </summary>
        private async void RunAsyncRefresh(object sender, EventArgs e)
        {
            try
            {
                // The task is created unstarted and started explicitly below. Its body waits on
                // the async method's Result on a pool thread until the 0.5 s delay ends.
                Func<string> getRuningDumpData = () => this.FetchSecondStringAsync().Result;
                Task<string> task = new Task<string>(getRuningDumpData);
                Task<string> newTask = task;
                DateTime time1 = DateTime.Now;
                newTask.Start();
                // Each pass waits up to 3 s; on completion it reports the result and leaves the
                // loop. Otherwise it waits another 3 s and shows the timeout message if the task
                // is still running, then loops. When the second wait succeeds, the next pass's
                // first wait returns at once and reports the result. The loop therefore ends only
                // when the task ends, with a timeout message every 6 s until then.
                while (true)
                {
                    String ss = "正在执行异步请求";
                    Console.WriteLine(ss);

                    //判断异步请求是否执行完成
                    if (Task.WaitAll(new Task[] { task }, 3000))
                    {
                        // A null result, which FetchSecondStringAsync always returns, gets its own
                        // message.
                        if (task.Result != null)
                        {
                            MessageBox.Show("执行成功了");
                            MessageBox.Show(task.Result);
                        }
                        else
                        {
                            MessageBox.Show("执行null");
                        }
                        break;
                    }
                    else
                    {
                        if (!Task.WaitAll(new Task[] { task }, 3000))
                        {
                            MessageBox.Show("请求超时");

                            // 请求超时
                        }
                    }

                }


                // The elapsed time covers the whole loop, including the time message boxes stayed
                // open.
                DateTime time2 = DateTime.Now;
                TimeSpan del = time2 - time1;
                MessageBox.Show("获取Dump数据耗时" + del.ToString());
            }
            catch (Exception ex)
            {
                // Task.WaitAll wraps a fault from the task in an AggregateException, so ex.Message
                // here is the outer exception's message.
                MessageBox.Show("获取Dump数据耗时出错" + ex.Message);

            }

        }

        /// <summary>
        /// 获取正在运行数据
        /// </summary>
        private void RunTimedStringTask(object sender, EventArgs e)
        {
            try
            {
                // DownloadText is a parameterless method returning a string, used as the task
                // body.
                Func<string> getRuningDumpData = DownloadText;
                Task<string> task = new Task<string>(getRuningDumpData);
                Task<string> newTask = task;
                newTask.Start();

                String ss = "正在执行异步请求";
                Console.WriteLine(ss);

                // time1 is taken after Start and time2 right after the single 3 s wait, so the
                // span shown stays near 3 s at most even when the task runs longer.
                DateTime time1 = DateTime.Now;
                bool completed = Task.WaitAll(new Task[] { task }, 3000);
                DateTime time2 = DateTime.Now;
                // On a timeout the task is not cancelled. It keeps running in the background, and
                // its result is never read.
                if (completed)
                {
                    if (task.Result == null)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(30981));
                    }
                    else
                    {
                        MessageBox.Show("执行成功了");
                        MessageBox.Show(task.Result);
                    }
                }
                else
                {
                    MessageBox.Show("请求超时");
                }

                // These two messages appear on every path that does not throw, after the result or
                // timeout message.
                MessageBox.Show(ResourceStrings.LookupString(30973));
                TimeSpan del = time2 - time1;
                MessageBox.Show(del.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show("获取运行中的数据耗时出现错误" + ex.Message);
            }
        }

        private void ValidateFirstCode(object sender, EventArgs e)
        {
            try
            {
                // The device name is the label text with a resource-defined part removed. Replace
                // removes every occurrence of that part, not only a leading one.
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(30886), "");
                // A message appears only when ApplyValueToTransmitters returns true. A false
                // return shows nothing here.
                if (ApplyValueToTransmitters(deviceName, 255))
                {
                    MessageBox.Show(ResourceStrings.LookupString(30889), ResourceStrings.LookupString(32726),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(32729) + ex.Message, ResourceStrings.LookupString(32651),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ValidateSecondCode(object sender, EventArgs e)
        {
            try
            {
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(32653), "");
                // Same flow as ValidateFirstCode, but it sends the value 0 and uses its own
                // resource strings.
                if (ApplyValueToTransmitters(deviceName, 0))
                {
                    MessageBox.Show(ResourceStrings.LookupString(32656), ResourceStrings.LookupString(32573),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(32448) + ex.Message, ResourceStrings.LookupString(32503),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ValidateThirdCode(object sender, EventArgs e)
        {
            try
            {
                string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(32505), "");
                // Same flow as ValidateFirstCode, but it sends the value 1 and uses its own
                // resource strings.
                if (ApplyValueToTransmitters(deviceName, 1))
                {
                    MessageBox.Show(ResourceStrings.LookupString(32508), ResourceStrings.LookupString(32297),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(32300) + ex.Message, ResourceStrings.LookupString(32224),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ValidateAltCode(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    string deviceName = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(32234), "");
                    // Calls ApplyValueToChannels instead of the transmitter variant, with the
                    // value 11.
                    if (ApplyValueToChannels(deviceName, 11))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(32237), ResourceStrings.LookupString(32026),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ResourceStrings.LookupString(32029) + ex.Message, ResourceStrings.LookupString(31946),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex2)
            {
                // The outer handler is reached only if the inner catch itself throws. It resets
                // both the application wait cursor and the current cursor before reporting.
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(31948) + ex2.Message, ResourceStrings.LookupString(31946),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// test event handler
        /// </summary>
        private void LoadFirstPairing(object sender, EventArgs e)
        {
            try
            {
                string currentWifiBase, currentWifiMesh, currentWifiSsid, currentWifiPwd, currentWifiMode;
                // LoadPairingInfoFile fills all five outputs, and on false no control changes.
                // Mesh goes to the id box and base to the address box, the reverse of
                // ExportFirstPairing, so a saved file loads back into the same controls.
                bool rst = LoadPairingInfoFile(out currentWifiBase, out currentWifiMesh, out currentWifiSsid, out currentWifiPwd, out currentWifiMode);
                if (rst)
                {
                    ChannelIdBox.Text = currentWifiMesh;
                    ChannelAddressBox.Text = currentWifiBase;
                    ChannelNameBox.Text = currentWifiSsid;
                    ChannelExtraBox.Text = currentWifiPwd;
                    // The mode is compared with two resource strings. An unknown mode leaves both
                    // radio buttons as they were and only shows a warning, although the text boxes
                    // are already filled by then.
                    if (currentWifiMode == ResourceStrings.LookupString(31988))
                    {
                        ChannelOffRadio.Checked = true;
                    }
                    else if (currentWifiMode == ResourceStrings.LookupString(31994))
                    {
                        ChannelOnRadio.Checked = true;
                    }
                    else
                    {
                        MessageBox.Show("Unknown WiFi mode: " + currentWifiMode, "Warning",
                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fail parse config file. " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadAltPairing(object sender, EventArgs e)
        {
            try
            {
                string currentWifiBase, currentWifiMesh, currentWifiSsid, currentWifiPwd, currentWifiMode;
                // Same mapping as LoadFirstPairing for the unit group. Base goes to
                // channelNameBox, which ExportAltPairing reads as its address.
                bool rst = LoadPairingInfoFile(out currentWifiBase, out currentWifiMesh, out currentWifiSsid, out currentWifiPwd, out currentWifiMode);
                if (rst)
                {
                    groupIdBox.Text = currentWifiMesh;
                    channelNameBox.Text = currentWifiBase;
                    UnitNameBox.Text = currentWifiSsid;
                    UnitExtraBox.Text = currentWifiPwd;
                    if (currentWifiMode == ResourceStrings.LookupString(31827))
                    {
                        UnitOffRadio.Checked = true;
                    }
                    else if (currentWifiMode == ResourceStrings.LookupString(31825))
                    {
                        UnitOnRadio.Checked = true;
                    }
                    else
                    {
                        MessageBox.Show("Unknown WiFi mode: " + currentWifiMode, "Warning",
                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fail parse config file. " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadPairingValues(object sender, EventArgs e)
        {
            try
            {
                string currentWifiBase, currentWifiMesh, currentWifiSsid, currentWifiPwd, currentWifiMode;
                // Only mesh, SSID and password are shown; the file's base and mode are dropped.
                // ExportCombinedPairing takes its address from combinedCodeBox and uses a fixed
                // mode.
                bool rst = LoadPairingInfoFile(out currentWifiBase, out currentWifiMesh, out currentWifiSsid, out currentWifiPwd, out currentWifiMode);
                if (rst)
                {
                    secondNameBox.Text = currentWifiMesh;
                    secondFourthBox.Text = currentWifiSsid;
                    secondValueBox.Text = currentWifiPwd;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fail parse config file. " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExportFirstPairing(object sender, EventArgs e)
        {
            try
            {
                int id;
                // Validation runs top to bottom and stops at the first failure with a warning. All
                // of these warnings share one caption resource.
                if (!int.TryParse(ChannelIdBox.Text, out id))
                {
                    MessageBox.Show(ResourceStrings.LookupString(25575) + ChannelIdBox.Text, ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // The id must lie in 1..256 inclusive: 0 and 257 are rejected, 1 and 256 are
                // accepted.
                if (id < 1 || id > 256)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25476) + id.ToString(), ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string address = ChannelAddressBox.Text;
                // Addresses longer than five characters are rejected. Shorter ones are padded on
                // the right with spaces, so "AB" becomes "AB" plus three spaces, and that padded
                // copy is what gets exported.
                if (address.Length > 5)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25518) + address, ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (address.Length < 5)
                {
                    address = address.PadRight(5);
                }
                if (!InputValidator.IsValidBase32(ChannelAddressBox.Text))
                {
                    MessageBox.Show(ResourceStrings.LookupString(25431) + ChannelAddressBox.Text, ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (!ChannelOffRadio.Checked && !ChannelOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25382), ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Neither check shows a message here when it fails. The parsed port is only a
                // gate; the exported value is the box text itself.
                if (!CryptoHelper.IsValidKey(ChannelNameBox.Text))
                {
                    return;
                }
                int port;
                if (!CryptoHelper.TryParsePort(ChannelExtraBox.Text, out port))
                {
                    return;
                }

                string channelId = ChannelIdBox.Text;
                string name = ChannelNameBox.Text;
                string extra = ChannelExtraBox.Text;
                string mode;
                // The radio check above already requires one button to be checked, so the current
                // checks never reach the else branches here or in the prefix choice below.
                if (ChannelOffRadio.Checked)
                {
                    mode = ResourceStrings.LookupString(25309);
                }
                else if (ChannelOnRadio.Checked)
                {
                    mode = ResourceStrings.LookupString(25315);
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(25313), ResourceStrings.LookupString(25596),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string filePrefix;
                if (ChannelOffRadio.Checked)
                {
                    filePrefix = ResourceStrings.LookupString(25333);
                }
                else if (ChannelOnRadio.Checked)
                {
                    filePrefix = ResourceStrings.LookupString(25341);
                }
                else
                {
                    filePrefix = "";
                }
                // The address is passed as base and the id as mesh. The returned flag is not used,
                // since ExportPairingFile reports to the user itself.
                ExportPairingFile(address, channelId, name, extra, mode, filePrefix);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(25222) + ex.Message, ResourceStrings.LookupString(25268),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExportAltPairing(object sender, EventArgs e)
        {
            try
            {
                int id;
                // Same checks and flow as ExportFirstPairing, applied to the unit group's boxes
                // and radio buttons with their own resource strings.
                if (!int.TryParse(groupIdBox.Text, out id))
                {
                    MessageBox.Show(ResourceStrings.LookupString(25278) + groupIdBox.Text, ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (id < 1 || id > 256)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25187) + id.ToString(), ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string address = channelNameBox.Text;
                if (address.Length > 5)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25093) + address, ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (address.Length < 5)
                {
                    address = address.PadRight(5);
                }
                if (!InputValidator.IsValidBase32(channelNameBox.Text))
                {
                    MessageBox.Show(ResourceStrings.LookupString(25134) + channelNameBox.Text, ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (!UnitOffRadio.Checked && !UnitOnRadio.Checked)
                {
                    MessageBox.Show(ResourceStrings.LookupString(25085), ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (!CryptoHelper.IsValidKey(UnitNameBox.Text))
                {
                    return;
                }
                int port;
                if (!CryptoHelper.TryParsePort(UnitExtraBox.Text, out port))
                {
                    return;
                }

                string groupId = groupIdBox.Text;
                string name = UnitNameBox.Text;
                string extra = UnitExtraBox.Text;
                string mode;
                if (UnitOffRadio.Checked)
                {
                    mode = ResourceStrings.LookupString(25012);
                }
                else if (UnitOnRadio.Checked)
                {
                    mode = ResourceStrings.LookupString(25018);
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(25016), ResourceStrings.LookupString(25179),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string filePrefix;
                if (UnitOffRadio.Checked)
                {
                    filePrefix = ResourceStrings.LookupString(24908);
                }
                else if (UnitOnRadio.Checked)
                {
                    filePrefix = ResourceStrings.LookupString(24916);
                }
                else
                {
                    filePrefix = "";
                }
                ExportPairingFile(address, groupId, name, extra, mode, filePrefix);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(24925) + ex.Message, ResourceStrings.LookupString(24848),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExportCombinedPairing(object sender, EventArgs e)
        {
            try
            {
                int id;
                if (!int.TryParse(secondNameBox.Text, out id))
                {
                    MessageBox.Show(ResourceStrings.LookupString(24858) + secondNameBox.Text, ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (id < 1 || id > 256)
                {
                    MessageBox.Show(ResourceStrings.LookupString(24895) + id.ToString(), ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // With the separators removed, the whole code must be Base32 before it is split.
                // The separator is itself a resource string.
                if (!InputValidator.IsValidBase32(combinedCodeBox.Text.Replace(ResourceStrings.LookupString(24801), "")))
                {
                    MessageBox.Show(ResourceStrings.LookupString(24806) + combinedCodeBox.Text, ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string address = "";
                // Exactly four parts are required, which means exactly three separators.
                // StringSplitOptions.None keeps empty parts. With a separator s, "AAAsBBBsCCCsDDD"
                // gives four parts, and the address "AAA" is then padded to "AAA" plus two spaces.
                string[] parts = combinedCodeBox.Text.Split(new string[] { ResourceStrings.LookupString(24801) }, StringSplitOptions.None);
                if (parts.Length == 4)
                {
                    address = parts[0];
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(24763) + combinedCodeBox.Text, ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (address.Length > 5)
                {
                    MessageBox.Show(ResourceStrings.LookupString(24667) + address, ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (address.Length < 5)
                {
                    address = address.PadRight(5);
                }
                if (!InputValidator.IsValidBase32(address))
                {
                    MessageBox.Show(ResourceStrings.LookupString(24700) + address, ResourceStrings.LookupString(24887),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (!CryptoHelper.IsValidKey(secondFourthBox.Text))
                {
                    return;
                }
                int port;
                if (!CryptoHelper.TryParsePort(secondValueBox.Text, out port))
                {
                    return;
                }

                string secondId = secondNameBox.Text;
                string name = secondFourthBox.Text;
                string extra = secondValueBox.Text;
                // The mode is always the same resource string on this path. The file-name prefix
                // depends on which marker text StatusLabel2 contains; the markers are checked in
                // order, so the first match wins. No match gives an empty prefix, which lets
                // ExportPairingFile choose the name suffix from the mode.
                string mode = ResourceStrings.LookupString(26579);
                string filePrefix;
                if (StatusLabel2.Text.Contains(ResourceStrings.LookupString(26577)))
                {
                    filePrefix = ResourceStrings.LookupString(26591);
                }
                else if (StatusLabel2.Text.Contains(ResourceStrings.LookupString(26601)))
                {
                    filePrefix = ResourceStrings.LookupString(26613);
                }
                else
                {
                    filePrefix = "";
                }
                ExportPairingFile(address, secondId, name, extra, mode, filePrefix);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(26502) + ex.Message, ResourceStrings.LookupString(26553),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SplitFirstPairing(object sender, EventArgs e)
        {
            try
            {
                string key, port;
                // TryCreateSessionKey derives a key and a port from the id box text. On false, the
                // key and port boxes keep their contents.
                if (CryptoHelper.TryCreateSessionKey(ChannelIdBox.Text, out key, out port))
                {
                    ChannelNameBox.Text = key;
                    ChannelExtraBox.Text = port;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(26435) + ex.Message, ResourceStrings.LookupString(26485),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SplitSecondPairing(object sender, EventArgs e)
        {
            try
            {
                string key, port;
                // Same as SplitFirstPairing for the combined group: it derives from secondNameBox
                // and fills the key and port boxes of that group.
                if (CryptoHelper.TryCreateSessionKey(secondNameBox.Text, out key, out port))
                {
                    secondFourthBox.Text = key;
                    secondValueBox.Text = port;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(26495) + ex.Message, ResourceStrings.LookupString(26417),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SplitAltPairing(object sender, EventArgs e)
        {
            try
            {
                string key, port;
                // Same as SplitFirstPairing for the unit group: it derives from groupIdBox and
                // fills UnitNameBox and UnitExtraBox.
                if (CryptoHelper.TryCreateSessionKey(groupIdBox.Text, out key, out port))
                {
                    UnitNameBox.Text = key;
                    UnitExtraBox.Text = port;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(26427) + ex.Message, ResourceStrings.LookupString(26354),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the components the designer created. They are disposed only on an
            // explicit Dispose, not from a finalizer, and base.Dispose runs in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
