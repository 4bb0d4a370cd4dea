/*
 * Runs the slot scan shown in PrimaryColumnList and handles the context menus of three list views
 * on the form. StartScanning and StopScanning disable the controls that change scan settings and
 * call ScanDevices. ScanDevices reads each slot from 1 to Globals.maxSlots_Charger over SNMP,
 * builds one row per occupied slot, can append the rows to a timestamped log, and replaces the
 * list contents in one step. isStopped is the flag these methods share: StartScanning clears it,
 * and ResetScanControls, switching to detailTab, a list selection change and a failed scan set it
 * and re-enable the controls. The column menus hide a column by setting its width to zero and keep
 * the earlier width in the header's Tag so it can be restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        //HELPERS
        private void DrawScanResultSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Owner-draw handler for the results list. Only the column whose header is
            // firstColumnHeader is painted here, as a status icon followed by the subitem text;
            // every other column gets default drawing. Any exception is shown in a message box
            // instead of leaving the paint event.
            try
            {
                if (e.Header == this.firstColumnHeader)
                {
                    e.DrawBackground();
                    Rectangle b = e.Bounds;
                    b = new
                    Rectangle(b.X, b.Y, b.Height, b.Height);

                    // Subitem colours follow three states. A selected row in the focused list gets
                    // the highlight background with text in the list's back colour. A selected row
                    // without focus gets control grey with the list's fore colour. An unselected
                    // row gets the list's own colours. Each colour is assigned only when it
                    // differs from the current one.
                    if (e.Item.Selected && e.Item.ListView.Focused)
                    {
                        if (e.SubItem.BackColor != SystemColors.Highlight) e.SubItem.BackColor = SystemColors.Highlight;
                        if (e.SubItem.ForeColor != e.Item.ListView.BackColor) e.SubItem.ForeColor = e.Item.ListView.BackColor;
                    }
                    else if (e.Item.Selected && !e.Item.ListView.Focused)
                    {
                        if (e.SubItem.BackColor != SystemColors.Control) e.SubItem.BackColor = SystemColors.Control;
                        if (e.SubItem.ForeColor != e.Item.ListView.ForeColor) e.SubItem.ForeColor = e.Item.ListView.ForeColor;
                    }
                    else
                    {
                        if (e.SubItem.BackColor != e.Item.ListView.BackColor) e.SubItem.BackColor = e.Item.ListView.BackColor;
                        if (e.SubItem.ForeColor != e.Item.ListView.ForeColor) e.SubItem.ForeColor = e.Item.ListView.ForeColor;
                    }

                    // imagePos indexes statusIcons.Images. MapPercentToLevel gets this cell's text
                    // and, when the row passes the count check, the text at index 5, which
                    // ScanDevices fills with the formatted time value; otherwise it gets an empty
                    // string.
                    int imagePos = 0;
                    if (PrimaryColumnList.Items[e.ItemIndex].SubItems.Count >=5 && PrimaryColumnList.Items[e.ItemIndex].SubItems[5] != null)
                    {
                        imagePos = MapPercentToLevel(e.SubItem.Text, PrimaryColumnList.Items[e.ItemIndex].SubItems[5].Text);
                    }
                    else
                    {
                        imagePos = MapPercentToLevel(e.SubItem.Text, "");
                    }
                    // The icon goes at the subitem's top-left corner. The red fill and the text
                    // below start to its right, offset by the width of the system information icon
                    // plus 2 pixels.
                    e.Graphics.DrawImage(statusIcons.Images[imagePos], e.SubItem.Bounds.Location);

                    // Level 0 is marked by filling the text area, right of the icon space, with
                    // red before the text is drawn on top.
                    if (imagePos == 0)
                    {
                        SizeF MyStringSize = e.Graphics.MeasureString(e.SubItem.Text, e.SubItem.Font);
                        RectangleF RectImg = new RectangleF(e.Bounds.X + SystemIcons.Information.ToBitmap().Size.Width + 2,
                        e.Bounds.Y, e.Bounds.Width - SystemIcons.Information.ToBitmap().Size.Width - 2, e.Bounds.Height);
                        e.Graphics.FillRectangle(System.Drawing.Brushes.Red, RectImg);
                    }
                    // White text is used only for a selected row in the focused list, to stand out
                    // on the highlight background set above; every other case uses black.
                    Brush stringTextColor;
                    if (e.Item.Selected)
                    {
                        if (e.Item.ListView.Focused)
                            stringTextColor = Brushes.White;
                        else
                            stringTextColor = Brushes.Black;
                    }
                    else
                    {
                        stringTextColor = Brushes.Black;
                    }
                    // The text is drawn with ReceiverList's font rather than the subitem's font, 2
                    // pixels below the top of the cell.
                    e.Graphics.DrawString(e.SubItem.Text,
                    ReceiverList.Font, stringTextColor,
                    e.Bounds.X + SystemIcons.Information.ToBitmap().Size.Width + 2, e.Bounds.Y + 2);

                }
                else
                {
                    // Every other column is left to the ListView's own rendering.
                    e.DrawDefault = true;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Error on Validation:" + ex.Message, "UMA", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void StopScanning(object sender, EventArgs e)
        {
            // In lock mode nothing is scanned. The results list and both counters are cleared and
            // the secondary device list is filled instead.
            try
            {
                if (lockButton.Checked)
                {
                    PrimaryColumnList.Items.Clear();
                    resultCountTextBox.Text = "0";
                    scanCountTextBox.Text = "0";
                    PopulateSecondaryDeviceList(sender, e);
                    return;
                }

                // Outside lock mode, one scan runs straight away. The setting controls are
                // disabled first so autoCheck2 cannot change mid-scan: ScanDevices reads
                // autoCheck2.Checked several times and expects it to match the state it had when
                // the log file was opened.
                scanButton2.Enabled = false;
                toolStrip.Enabled = false;
                mainMenu.Enabled = false;
                applyButton.Enabled = false;
                intervalTextBox.Enabled = false;
                autoCheck2.Enabled = false;

                // Passing false skips the isStopped check, so this single scan runs even while
                // periodic scanning is stopped.
                ScanDevices(false);

                scanButton2.Enabled = true;
                toolStrip.Enabled = true;
                mainMenu.Enabled = true;
                applyButton.Enabled = true;
                intervalTextBox.Enabled = true;
                autoCheck2.Enabled = true;
            }
            catch (Exception ex)
            {
                // Re-enables the same controls that were disabled above, so a failure does not
                // leave the form unusable.
                scanButton2.Enabled = true;
                toolStrip.Enabled = true;
                mainMenu.Enabled = true;
                applyButton.Enabled = true;
                intervalTextBox.Enabled = true;
                autoCheck2.Enabled = true;
                MessageBox.Show(
                    ResourceStrings.LookupString(60932) + ex.Message, ResourceStrings.LookupString(60867), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void ScanDevices(bool checkStopped = true)
        {
            // host and logWriter are declared outside the try so the catch block can name the host
            // in its message and close the log.
            StreamWriter logWriter = null;
            string host = "";
            string walkOid = ResourceStrings.LookupString(60869);
            try
            {
                // With logging on, the log file name is built from cachePath and the current time
                // in a looked-up format. If its folder does not exist, the user is told and the
                // method returns before touching the SNMP session or the timer.
                if (autoCheck2.Checked)
                {
                    string timeStamp = DateTime.Now.ToString(ResourceStrings.LookupString(60899));
                    string logFile = cachePath + ResourceStrings.LookupString(60906) + timeStamp + ResourceStrings.LookupString(60922);
                    string logFolder = Path.GetDirectoryName(logFile);
                    if (!Directory.Exists(logFolder))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(60925) + logFolder + ResourceStrings.LookupString(60849), ResourceStrings.LookupString(60737), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // AppendText creates the file or appends to an existing one. AutoFlush writes
                    // each line to disk as soon as it is written.
                    logWriter = File.AppendText(logFile);
                    logWriter.AutoFlush = true;
                }

                host = deviceNameLabel.Text;
                // The timer is disabled for the length of the scan and is re-enabled at the end
                // only if isStopped is still false. The two early returns below leave it disabled.
                refreshTimer.Enabled = false;
                // A call with checkStopped true, as from StartScanning, does nothing once scanning
                // is stopped. An empty channelNames also ends the scan with no change to the list.
                if (checkStopped && isStopped)
                    return;
                if (channelNames.Count == 0)
                    return;

                int found = 0;
                int maxSlots = Globals.maxSlots_Charger;
                List<ListViewItem> items = new List<ListViewItem>();

                snmpManager.RemoteHost = host;
                snmpManager.Timeout = 5;
                // When DiscoverDevices reports failure, the form returns to its idle state:
                // controls re-enabled, isStopped set, timer stopped and log file closed. No
                // message is shown on this path.
                if (!DiscoverDevices())
                {
                    applyButton.Enabled = true;
                    connectButton2.Enabled = true;
                    scanButton2.Enabled = true;
                    toolStrip.Enabled = true;
                    mainMenu.Enabled = true;
                    intervalTextBox.Enabled = true;
                    autoCheck2.Enabled = true;
                    isStopped = true;
                    refreshTimer.Stop();
                    if (logWriter != null)
                    {
                        logWriter.Close();
                        logWriter = null;
                    }
                    return;
                }

                // Objects from any earlier walk are cleared, and the subtree under walkOid is
                // walked once with the read community before the per-slot reads below.
                snmpManager.Objects.Clear();
                snmpManager.Community = Globals.SNMPCommunity_Read;
                snmpManager.Walk(walkOid);

                string deviceName = deviceNameBox.Text;
                // Slots are numbered from 1 to maxSlots inclusive. Each value's OID is a looked-up
                // prefix with the slot number appended; for slot 3, "3" is appended.
                for (ushort slot = 1; slot <= maxSlots; slot++)
                {
                    string deviceId = GetSnmpValue(ResourceStrings.LookupString(60747) + slot.ToString());
                    deviceId = deviceId.Trim();
                    // An empty or whitespace-only device ID marks an empty slot. It gets no row,
                    // no log line and does not count toward found.
                    if (deviceId == "")
                        continue;

                    found++;
                    string typeCode = GetSnmpValue(ResourceStrings.LookupString(60774) + slot.ToString());
                    string levelText = GetSnmpValue(ResourceStrings.LookupString(60673) + slot.ToString());
                    string stateText = GetSnmpValue(ResourceStrings.LookupString(60700) + slot.ToString());
                    string timeText = GetSnmpValue(ResourceStrings.LookupString(60734) + slot.ToString());

                    ListViewItem item;
                    // The type code must be numeric text. Non-numeric text makes Convert.ToUInt16
                    // throw, and the catch block then ends the whole scan. Codes 4 to 8 map to
                    // named device types, each with its own image key; any other number gets a
                    // generic looked-up name and image.
                    switch (Convert.ToUInt16(typeCode))
                    {
                        case 5:
                            item = new ListViewItem(DeviceTypeName.PocketTransmitter);
                            item.ImageKey = ResourceStrings.LookupString(60632);
                            break;
                        case 4:
                            item = new ListViewItem(DeviceTypeName.PocketReceiver);
                            item.ImageKey = ResourceStrings.LookupString(60648);
                            break;
                        case 6:
                            item = new ListViewItem(DeviceTypeName.Handheld);
                            item.ImageKey = ResourceStrings.LookupString(60667);
                            break;
                        case 7:
                            item = new ListViewItem(DeviceTypeName.MicrophoneUnit);
                            item.ImageKey = ResourceStrings.LookupString(60550);
                            break;
                        case 8:
                            item = new ListViewItem(DeviceTypeName.Boundary);
                            item.ImageKey = ResourceStrings.LookupString(60567);
                            break;
                        default:
                            item = new ListViewItem(ResourceStrings.LookupString(60578));
                            item.ImageKey = ResourceStrings.LookupString(60584);
                            break;
                    }

                    // Other code relies on this subitem order: 1 is the device ID (also used as
                    // the subitem's Name), 2 the host, 3 the slot, 4 the level with a suffix, 5
                    // the formatted time and 6 the state. DrawScanResultSubItem reads index 5.
                    item.SubItems.Add(deviceId).Name = deviceId;
                    item.SubItems.Add(host);
                    item.SubItems.Add(slot.ToString());
                    item.SubItems.Add(levelText + ResourceStrings.LookupString(60596));
                    item.SubItems.Add(DeviceRecord.ParseAndFormat(timeText));
                    item.SubItems.Add(stateText);
                    items.Add(item);

                    // Writes one log line per occupied slot, with fields joined by a looked-up
                    // separator. Level and formatted time are joined by a different looked-up
                    // string.
                    if (autoCheck2.Checked)
                    {
                        string separator = ResourceStrings.LookupString(60493);
                        string logTime = DateTime.Now.ToString(ResourceStrings.LookupString(60601));
                        string logLine = logTime + separator + item.Text + separator + deviceId + separator + host + separator + deviceName + separator + slot.ToString() + separator + levelText + ResourceStrings.LookupString(60499) + DeviceRecord.ParseAndFormat(timeText) + separator + stateText;
                        logWriter.WriteLine(logLine);
                    }
                }

                // A closing marker line ends each scan's block in the log.
                if (autoCheck2.Checked)
                {
                    logWriter.WriteLine(ResourceStrings.LookupString(60503));
                }

                // The list is replaced only after every slot has been read. Earlier results stay
                // visible during the scan, and a scan that fails partway leaves them unchanged.
                PrimaryColumnList.Items.Clear();
                PrimaryColumnList.Items.AddRange(items.ToArray());
                resultCountTextBox.Text = found.ToString();
                // scanCount counts completed scans since StartScanning last reset it, while found
                // counts only this scan's rows.
                scanCount++;
                scanCountTextBox.Text = scanCount.ToString();
                // The timer resumes only while scanning is active, so the single scan from
                // StopScanning, run while isStopped may be true, does not restart it.
                if (!isStopped)
                {
                    refreshTimer.Enabled = true;
                }
                if (autoCheck2.Checked)
                {
                    logWriter.Close();
                    logWriter = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the scan is reported with the host name and puts the form into
                // the stopped, idle state, closing the log if it is open.
                MessageBox.Show(ResourceStrings.LookupString(60511) + host + ResourceStrings.LookupString(60427) + ex.Message, ResourceStrings.LookupString(60737), MessageBoxButtons.OK, MessageBoxIcon.Error);
                applyButton.Enabled = true;
                connectButton2.Enabled = true;
                scanButton2.Enabled = true;
                toolStrip.Enabled = true;
                mainMenu.Enabled = true;
                intervalTextBox.Enabled = true;
                autoCheck2.Enabled = true;
                isStopped = true;
                refreshTimer.Stop();
                if (logWriter != null)
                {
                    logWriter.Close();
                    logWriter = null;
                }
            }
        }

        private void StartScanning(object sender, EventArgs e)
        {
            try
            {
                // Lock mode behaves as in StopScanning: no scan, cleared results and counters, and
                // the secondary list is filled.
                if (lockButton.Checked)
                {
                    PrimaryColumnList.Items.Clear();
                    resultCountTextBox.Text = "0";
                    scanCountTextBox.Text = "0";
                    PopulateSecondaryDeviceList(sender, e);
                    return;
                }

                // Starting clears the stop flag and resets both counters before the first scan.
                isStopped = false;
                scanCount = 0;
                scanCountTextBox.Text = "0";
                resultCountTextBox.Text = "0";

                int seconds;
                // intervalTextBox holds the interval in seconds: "5" gives 5000 ms, while "0" or
                // non-numeric text falls back to 1000 ms. A negative number gives a negative
                // interval, which Timer rejects with an exception that the catch below reports.
                if (int.TryParse(intervalTextBox.Text, out seconds))
                {
                    if (seconds != 0)
                        refreshTimer.Interval = 1000 * seconds;
                    else
                        refreshTimer.Interval = 1000;
                }
                else
                {
                    refreshTimer.Interval = 1000;
                }

                // These controls stay disabled while periodic scanning runs. ResetScanControls,
                // OnTabSelecting, OnItemSelectionChanged or a failed scan re-enable them.
                applyButton.Enabled = false;
                scanButton2.Enabled = false;
                toolStrip.Enabled = false;
                mainMenu.Enabled = false;
                intervalTextBox.Enabled = false;
                autoCheck2.Enabled = false;

                // The first scan runs at once instead of after one interval, and the timer starts
                // after it.
                ScanDevices(true);
                refreshTimer.Start();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(
                    "Error on start: " + ex.Message, "SNMP Form", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void ResetScanControls(object sender, EventArgs e)
        {
            try
            {
                // Stops periodic scanning and re-enables every control that StartScanning
                // disabled. The results list and counters are left as they are.
                isStopped = true;
                refreshTimer.Stop();
                applyButton.Enabled = true;
                scanButton2.Enabled = true;
                toolStrip.Enabled = true;
                mainMenu.Enabled = true;
                intervalTextBox.Enabled = true;
                autoCheck2.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(5071) + ex.Message, ResourceStrings.LookupString(4996), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnTabSelecting(object sender, TabControlCancelEventArgs e)
        {
            try
            {
                // A missing event argument or target tab leaves scanning untouched.
                if (e == null)
                    return;
                if (e.TabPage == null)
                    return;

                // Tabs are compared by Name. Moving to detailTab stops scanning the same way
                // ResetScanControls does; any other tab leaves it running.
                if (e.TabPage.Name == detailTab.Name)
                {
                    refreshTimer.Stop();
                    isStopped = true;
                    applyButton.Enabled = true;
                    scanButton2.Enabled = true;
                    toolStrip.Enabled = true;
                    mainMenu.Enabled = true;
                    intervalTextBox.Enabled = true;
                    autoCheck2.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(5006) + ex.Message, ResourceStrings.LookupString(5044), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // Any selection change in the list this handler serves stops scanning and restores
                // the controls.
                refreshTimer.Stop();
                isStopped = true;
                applyButton.Enabled = true;
                scanButton2.Enabled = true;
                toolStrip.Enabled = true;
                mainMenu.Enabled = true;
                intervalTextBox.Enabled = true;
                autoCheck2.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(5054) + ex.Message, ResourceStrings.LookupString(4970), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CheckDownloadUrl(object sender, EventArgs e)
        {
            string localPath;
            // Passes the base download URL and the text of downloadUrlTextBox to UpdateManager,
            // with true as the last argument.
            UpdateManager.DownloadFileToLocal(Globals.bdDownloadURL, downloadUrlTextBox.Text, out localPath, true);
        }

        private void DownloadFile(object sender, EventArgs e)
        {
            // Hands the same base URL and text box value to UpdateManager.ShowRemoteText.
            UpdateManager.ShowRemoteText(Globals.bdDownloadURL, downloadUrlTextBox.Text);
        }

        private void BrowseForFile(object sender, EventArgs e)
        {
            try
            {
                // At least one local network address is required. With none, a warning is shown
                // and the update dialog never opens.
                if (NetworkHelper.GetLocalAddresses().Length == 0)
                {
                    MessageBox.Show(ResourceStrings.LookupString(4972), ResourceStrings.LookupString(4882), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The dialog is modal, and nothing changes unless the user accepts it. Once
                // accepted, the category selection is reset to its first entry before the file is
                // checked. A path that does not exist on disk changes nothing else.
                UpdateForm updateForm = new UpdateForm();
                updateForm.ShowDialog();
                if (!updateForm.IsUpdateAccepted())
                    return;

                if (categoryComboBox.Items.Count > 0)
                {
                    categoryComboBox.SelectedIndex = 0;
                }
                string filePath = updateForm.GetUpdateFilePath();
                if (!File.Exists(filePath))
                    return;

                // Shows the chosen firmware path in firmwarePathBox and brings browseTab to the
                // front.
                firmwarePathBox.Text = filePath;
                mainTabs.SelectedTab = browseTab;
                updateForm.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(4890) + ex.Message, ResourceStrings.LookupString(4809), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnColumnsMenuOpening(object sender, CancelEventArgs e)
        {
            // The header height is taken as the top of the first visible item, or 24 pixels when
            // the list has no items. The menu opens only when the right-click is above that line,
            // that is, on the column headers.
            int listViewHeaderHeigth = deviceList2.TopItem != null ? deviceList2.TopItem.Bounds.Top : 24;
            try
            {
                if (deviceList2.PointToClient(MousePosition).Y < listViewHeaderHeigth)
                    e.Cancel = false;
                else
                    e.Cancel = true;

                // The menu is rebuilt on every opening, even a cancelled one, so its check marks
                // match the current column widths.
                BuildColumnsMenu();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                "Error on Columns rightclick: " + ex.Message, "Bonjour Form", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }
        private void BuildColumnsMenu()
        {
            try
            {
                // Entries from earlier openings are removed first, and each new entry gets its own
                // handler subscription.
                columnsMenu.Items.Clear();

                for (int i = 0; i < deviceList2.Columns.Count; i++)
                {
                    // Adds one checkable entry per column, titled with the header text; checked
                    // means the column is visible, with a non-zero width.
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(deviceList2.Columns[i].Text);
                    //first item can´t be hidden
                    if (i == 0)
                    {
                        menuItem.Enabled = false;
                    }
                    if (deviceList2.Columns[i].Width == 0)
                    {
                        menuItem.CheckOnClick = true;
                        menuItem.Checked = false;
                    }
                    else
                    {
                        menuItem.CheckOnClick = true;
                        menuItem.Checked = true;
                    }
                    menuItem.CheckedChanged += new System.EventHandler(OnColumnToggled);
                    columnsMenu.Items.Add(menuItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                "Error on Columns context menu: " + ex.Message, "SNMP Form", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }
        private void OnColumnToggled(object sender, EventArgs e)
        {
            try
            {
                //hide or show the column of the clicked item
                ToolStripMenuItem thePropertyColum = (ToolStripMenuItem)sender;

                // Columns are matched by header text, so when two headers share a text only the
                // first is affected. Unchecking hides the column and saves its width in Tag unless
                // the width is already zero; hiding an already hidden column therefore keeps the
                // earlier saved width. For example, width 120 becomes Tag 120 and width 0.
                if (!thePropertyColum.Checked)
                {
                    for (int i = 0; i < deviceList2.Columns.Count; i++)
                    {
                        if (deviceList2.Columns[i].Text == thePropertyColum.Text)
                        {
                            if (deviceList2.Columns[i].Width != 0)
                            {
                                deviceList2.Columns[i].Tag = deviceList2.Columns[i].Width;
                            }
                            deviceList2.Columns[i].Width = 0;
                            thePropertyColum.Checked = false;
                            return;

                        }
                    }
                }
                else
                {
                    // Checking restores the width saved in Tag (120 in the example), or sizes the
                    // column to its header text when nothing was saved. The cast needs Tag to hold
                    // an int.
                    for (int i = 0; i < deviceList2.Columns.Count; i++)
                    {
                        if (deviceList2.Columns[i].Text == thePropertyColum.Text)
                        {
                            if (deviceList2.Columns[i].Tag != null)
                            {
                                deviceList2.Columns[i].Width = (int)deviceList2.Columns[i].Tag;
                                return;
                            }
                            else
                            {
                                deviceList2.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                                return;
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error on context menu callback: " + ex.Message, "SNMP Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void OnDevicesMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Uses the same header test as the other lists, applied to deviceList.
            // BuildDeviceColumnsMenu fills devicesMenu with column entries on every opening.
            int listViewHeaderHeigth = deviceList.TopItem != null ? deviceList.TopItem.Bounds.Top : 24;
            try
            {
                if (deviceList.PointToClient(MousePosition).Y < listViewHeaderHeigth)
                    e.Cancel = false;
                else
                    e.Cancel = true;

                BuildDeviceColumnsMenu();


                #region Pertinent only to Devices Column selection
                // A right-click below the header offers the device entry instead. It opens only
                // while scanning is stopped, dataLoaded is false and a row is selected.
                // BuildDeviceMenu clears devicesMenu, so the column entries just built are
                // replaced.
                if (deviceList.PointToClient(MousePosition).Y >= listViewHeaderHeigth)
                {
                    if (isStopped && !dataLoaded)
                    {
                        if (deviceList.SelectedItems.Count > 0)
                        {
                            e.Cancel = false;
                            BuildDeviceMenu();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                #endregion
            }
            catch (System.Exception ex)
            {

                MessageBox.Show(
                "Error on Columns rightclick: " + ex.Message, "SNMP Form", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }

        private void BuildDeviceMenu()
        {
            try
            {
                // Only the first selected row is used, and only when it has more than three
                // subitems. Subitem 1 is the device ID, 2 the IP address and 3 the port; all three
                // go into the entry's text.
                devicesMenu.Items.Clear();

                int countSelectedRows = deviceList.SelectedItems.Count;
                if (countSelectedRows > 0)
                {
                    int count = deviceList.SelectedItems[0].SubItems.Count;
                    if (count > 3)
                    {
                        string ipAddress = deviceList.SelectedItems[0].SubItems[2].Text;
                        string dantePort = deviceList.SelectedItems[0].SubItems[3].Text;
                        string deviceId = deviceList.SelectedItems[0].SubItems[1].Text;

                        ToolStripMenuItem menuItem = new ToolStripMenuItem("Open Web Interface on: " + ipAddress + ":" + dantePort + " Device ID: " + deviceId);
                        
                        menuItem.Image = menuIcons.Images[0];

                        menuItem.Click += new System.EventHandler(OnDeviceMenuClick);
                        devicesMenu.Items.Add(menuItem);
                        
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error on Rclick Selected items: " + ex.Message, "Bonjour Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnDeviceMenuClick(object sender, EventArgs e)
        {
            try
            {
                // Lock mode ignores the click. The row is read from the current selection rather
                // than from the menu entry.
                if (lockButton.Checked) return;
                ToolStripMenuItem selected = (ToolStripMenuItem)sender;

                if (deviceList.SelectedItems.Count > 0)
                {
                    int count = deviceList.SelectedItems[0].SubItems.Count;
                    if (count <= 3) return;

                    string ipAddress = deviceList.SelectedItems[0].SubItems[2].Text;
                    string dantePort = deviceList.SelectedItems[0].SubItems[3].Text;
                    string deviceId = deviceList.SelectedItems[0].SubItems[1].Text;

                    ushort port;
                    // The port must parse as an unsigned 16-bit number: "4440" passes, while "" or
                    // "70000" shows the warning. With a valid port, RestartKnownDevice runs first
                    // and a false result ends the method. Otherwise SetSlotCount runs with the
                    // same address and port, and a true result shows the success message.
                    if (UInt16.TryParse(dantePort,out port))
                    {
                        // The wait cursor covers both device calls and is cleared on each normal
                        // exit from this block.
                        Application.UseWaitCursor = true;
                        Cursor.Current = Cursors.WaitCursor;
                        if (!RestartKnownDevice(ipAddress))
                        {
                            Application.UseWaitCursor = false;
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                        bool done = SetSlotCount(ipAddress, port);
                        Application.UseWaitCursor = false;
                        Cursor.Current = Cursors.Default;
                        if (done)
                        {
                            string msg = ResourceStrings.LookupString(4480) + ipAddress + ResourceStrings.LookupString(4494) + dantePort + ResourceStrings.LookupString(4501) + deviceId;
                            MessageBox.Show(ResourceStrings.LookupString(4514) + msg, "Renvelia Network", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Can not connect to Device: " + dantePort, "ACE Subnet Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception connecting to remote device: " + ex.Message, "SNMP Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void BuildDeviceColumnsMenu()
        {
            try
            {
                devicesMenu.Items.Clear();

                for (int i = 0; i < deviceList.Columns.Count; i++)
                {
                    // When currentMode differs from a looked-up mode string, two columns, found by
                    // looked-up header text, get no menu entry, so they cannot be toggled from the
                    // menu in that mode.
                    if (currentMode != ResourceStrings.LookupString(4291))
                    {
                        if (deviceList.Columns[i].Text == ResourceStrings.LookupString(4289))
                            continue;
                        if (deviceList.Columns[i].Text == ResourceStrings.LookupString(4306))
                            continue;
                    }

                    ToolStripMenuItem menuItem = new ToolStripMenuItem(deviceList.Columns[i].Text);
                    //first item can´t be hidden
                    if (i == 0)
                    {
                        menuItem.Enabled = false;
                    }
                    if (deviceList.Columns[i].Width == 0)
                    {
                        menuItem.CheckOnClick = true;
                        menuItem.Checked = false;
                    }
                    else
                    {
                        menuItem.CheckOnClick = true;
                        menuItem.Checked = true;
                    }
                    menuItem.CheckedChanged += new System.EventHandler(OnDeviceColumnToggled);
                    devicesMenu.Items.Add(menuItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(4322) + ex.Message, ResourceStrings.LookupString(4241), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnDeviceColumnToggled(object sender, EventArgs e)
        {
            try
            {
                //hide or show the column of the clicked item
                ToolStripMenuItem thePropertyColum = (ToolStripMenuItem)sender;

                // Uses the same hide-and-restore scheme as OnColumnToggled, applied to deviceList:
                // the width is saved in Tag on hiding, and on showing it is restored or auto-sized
                // to the header.
                if (!thePropertyColum.Checked)
                {
                    for (int i = 0; i < deviceList.Columns.Count; i++)
                    {
                        if (deviceList.Columns[i].Text == thePropertyColum.Text)
                        {
                            if (deviceList.Columns[i].Width != 0)
                            {
                                deviceList.Columns[i].Tag = deviceList.Columns[i].Width;
                            }
                            deviceList.Columns[i].Width = 0;
                            thePropertyColum.Checked = false;
                            return;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < deviceList.Columns.Count; i++)
                    {
                        if (deviceList.Columns[i].Text == thePropertyColum.Text)
                        {
                            if (deviceList.Columns[i].Tag != null)
                            {
                                deviceList.Columns[i].Width = (int)deviceList.Columns[i].Tag;
                                return;
                            }
                            else
                            {
                                deviceList.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(4251) + ex.Message, ResourceStrings.LookupString(4167), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnResultsMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Uses the same header test for PrimaryColumnList, calling BuildPrimaryColumnMenu on
            // every opening, whether or not the menu opens.
            int listViewHeaderHeigth = PrimaryColumnList.TopItem != null ? PrimaryColumnList.TopItem.Bounds.Top : 24;
            try
            {
                if (PrimaryColumnList.PointToClient(MousePosition).Y < listViewHeaderHeigth)
                    e.Cancel = false;
                else
                    e.Cancel = true;

                BuildPrimaryColumnMenu();

            }
            catch (Exception ex)
            {
                MessageBox.Show(
                "Error on Columns rightclick: " + ex.Message, "SNMP Form", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }


    }
}
