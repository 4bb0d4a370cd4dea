/*
 * Event handlers for the main form that turn button clicks, tab changes, menu items and list
 * events into device operations and view updates. Nine device-action handlers share one shape: an
 * OK/Cancel question on seven of them, a return when lockButton is checked, a wait cursor, one
 * blocking call that takes text from deviceNameLabel, then an information box only when the call
 * returns true. Exceptions are caught in each handler, the cursor is restored and ex.Message is
 * appended to a looked-up error text. The tab handlers coordinate refreshTimer, isStopped,
 * dataLoaded and several pending flags, and the load handler fills every list depending on
 * lockButton.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Properties;
using BoltConfig.Devices;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Sends the deviceNameLabel text unchanged to WriteChargerChannels. The lock check comes
        /// after the question, so a checked lockButton still shows the prompt but then sends
        /// nothing. A false result shows no message here.
        /// </summary>
        private void RunDiagnosticsClick(Object sender, EventArgs args)
        {
            try
            {
                // Cancel returns before any cursor change, so nothing needs restoring on that
                // path.
                if (MessageBox.Show(ResourceStrings.LookupString(57373), ResourceStrings.LookupString(59371), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                // Application.UseWaitCursor sets the cursor for all open forms. Cursor.Current
                // changes it at once, which matters because the call below blocks the UI thread
                // until it returns.
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                string macAddress = deviceNameLabel.Text;
                bool uSuccess = WriteChargerChannels(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (uSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(59382), ResourceStrings.LookupString(59154), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // The exception skipped the cursor reset that follows the call, so the catch
                // repeats it before showing the error.
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(59157) + ex.Message, ResourceStrings.LookupString(59074), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Same flow as the diagnostics handler, but the device text goes to SetChargerMode.
        /// </summary>
        private void RunCalibrationClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(59076), ResourceStrings.LookupString(59019), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                string macAddress = deviceNameLabel.Text;
                bool eSuccess = SetChargerMode(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (eSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(59030), ResourceStrings.LookupString(58887), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(58890) + ex.Message, ResourceStrings.LookupString(58927), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Same flow, calling SendSlotTable. The device text is read before the wait cursor is set,
        /// which makes no difference to the result.
        /// </summary>
        private void SendTextCommandClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(58929), ResourceStrings.LookupString(58771), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                string macAddress = deviceNameLabel.Text;
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                bool cSuccess = SendSlotTable(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (cSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(58782), ResourceStrings.LookupString(58683), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(58686) + ex.Message, ResourceStrings.LookupString(58596), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Sends a device string and a 16-bit number to SetChargerSlotLevel. The device string is
        /// deviceNameLabel.Text with a looked-up substring removed, and the number is parsed from
        /// UnitIdLabel.
        /// </summary>
        private void SetNumericValueClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(58606), ResourceStrings.LookupString(58545), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                // string.Replace removes every occurrence of the looked-up text. If the text does
                // not occur, the label text passes through as is.
                string isDHCP = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(58556), "");
                string periodString = UnitIdLabel.Text;
                // ushort.TryParse accepts only whole numbers from 0 to 65535. "1200" gives 1200,
                // while "70000", "-1" or "12.5" all fail and go to the warning branch.
                if (ushort.TryParse(periodString, out ushort period))
                {
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    bool useSuccess = SetChargerSlotLevel(isDHCP, period);
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                    if (useSuccess)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(58439), ResourceStrings.LookupString(58428), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    // The warning shows the raw label text that failed to parse. The cursor was
                    // never changed on this path, so nothing is reset.
                    MessageBox.Show(ResourceStrings.LookupString(60359) + periodString, ResourceStrings.LookupString(60398), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(60406) + ex.Message, ResourceStrings.LookupString(60312), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Identical to SetNumericValueClick, including the parse rule, except that the result goes
        /// to SetChargerSlotMode.
        /// </summary>
        private void SetNumericValueAltClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(60322), ResourceStrings.LookupString(60240), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                string isDHCP = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(60259), "");
                string periodString = UnitIdLabel.Text;
                if (ushort.TryParse(periodString, out ushort period))
                {
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    bool useSuccess = SetChargerSlotMode(isDHCP, period);
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                    if (useSuccess)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(60262), ResourceStrings.LookupString(60130), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(60133) + periodString, ResourceStrings.LookupString(60044), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(60052) + ex.Message, ResourceStrings.LookupString(60093), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Unlike the two handlers above, this one asks no question and checks the lock first. It
        /// parses UnitIdLabel the same way and calls SetChargerChannel.
        /// </summary>
        private void SetChannelValueClick(Object sender, EventArgs args)
        {
            try
            {
                if (lockButton.Checked) { return; }

                string isDHCP = deviceNameLabel.Text.Replace(ResourceStrings.LookupString(59975), "");
                string periodString = UnitIdLabel.Text;
                if (ushort.TryParse(periodString, out ushort period))
                {
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    bool useSuccess = SetChargerChannel(isDHCP, period);
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                    if (useSuccess)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(59978), ResourceStrings.LookupString(60022), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(60025) + periodString, ResourceStrings.LookupString(59936), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(59944) + ex.Message, ResourceStrings.LookupString(59863), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Runs ResetDeviceState without any confirmation once the lock is off.
        /// </summary>
        private void ResetDeviceClick(Object sender, EventArgs args)
        {
            try
            {
                if (lockButton.Checked) { return; }

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                string macAddress = deviceNameLabel.Text;
                bool rSuccess = ResetDeviceState(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (rSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(59865), ResourceStrings.LookupString(59901), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(59776) + ex.Message, ResourceStrings.LookupString(59818), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Confirms, then passes the deviceNameLabel text to ApplyDockMode.
        /// </summary>
        private void StartSearchClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(59820), ResourceStrings.LookupString(59738), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                string macAddress = deviceNameLabel.Text;
                bool dSuccess = ApplyDockMode(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (dSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(59749), ResourceStrings.LookupString(59597), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(59600) + ex.Message, ResourceStrings.LookupString(59636), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Confirms, then passes the deviceNameLabel text to ApplyStationaryMode.
        /// </summary>
        private void StopSearchClick(Object sender, EventArgs args)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(59646), ResourceStrings.LookupString(59577), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) { return; }
                if (lockButton.Checked) { return; }

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                string macAddress = deviceNameLabel.Text;
                bool rSuccess = ApplyStationaryMode(macAddress);
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                if (rSuccess)
                {
                    MessageBox.Show(ResourceStrings.LookupString(59460), ResourceStrings.LookupString(59437), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(59440) + ex.Message, ResourceStrings.LookupString(61397), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Writes the name in LabelTextBox to the device, then reads it back to verify. Only if the
        /// read-back matches does it update the labels, the selected list row and the matching
        /// registry entry, and then redraw the views.
        /// </summary>
        private void ApplyAntennaNameClick(Object sender, EventArgs args)
        {
            // Here the lock check comes before the try, with no question asked at all.
            if (lockButton.Checked) { return; }
            try
            {
                string aMac = deviceNameLabel.Text;
                string curAntName = LabelTextBox.Text;
                // The previous name is taken from the second column of the selected row before the
                // write. If no row is selected, indexing SelectedItems[0] throws and the catch
                // reports it.
                string inputName = deviceList2.SelectedItems[0].SubItems[1].Text;
                if (!SetAntennaDeviceName(aMac, curAntName))
                {
                    // On a failed write the text box gets the old name back and nothing else
                    // changes.
                    LabelTextBox.Text = inputName;//Revert to what it was and cancel
                    return;
                }

                GetAntennaDeviceName(aMac, out string newName);
                // If the device reports a name that differs from the one sent, the handler shows
                // that name as a warning and returns, so the labels, list row and registry keep
                // their old values.
                if (curAntName != newName)
                {
                    MessageBox.Show(ResourceStrings.LookupString(61407) + newName, ResourceStrings.LookupString(61313), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(61321), ResourceStrings.LookupString(61336), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    nameLabel.Text = curAntName;
                    FilePathTextBox.Text = curAntName;
                    nameValueLabel.Text = curAntName;
                    currentValueLabel.Text = curAntName;
                }
                // This runs only on the matching path, because the mismatch branch returned.
                deviceList2.SelectedItems[0].SubItems[1].Text = curAntName;

                //Propagate to other antennas.
                foreach (ExtendedDevice dvice in deviceRegistry.Values)
                {
                    // Only Multichannel and Stationary devices can match. Devices whose Model
                    // equals the looked-up string match on SerialNumber; all others match when
                    // Owner equals the device text.
                    if (dvice.Kind == DeviceType.Multichannel || dvice.Kind == DeviceType.Stationary)
                    {
                        if (dvice.Model == ResourceStrings.LookupString(61347))
                        {
                            if (dvice.SerialNumber == aMac)
                            {
                                dvice.Id = curAntName;
                                // The break ends the loop at the first match, so at most one
                                // registry entry is renamed.
                                break;
                            }
                            // A device of that model whose serial differs is skipped without its
                            // Owner being checked.
                            continue;
                        }
                        if (dvice.Owner == aMac)
                        {
                            dvice.Id = curAntName;
                            break;
                        }
                    }
                }
                // Redraws after the registry change so the other views show the new Id.
                RefreshDeviceViews();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61345) + ex.Message, ResourceStrings.LookupString(61257), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Selecting fires before the tab changes, so setting args.Cancel keeps the current tab.
        /// </summary>
        private void MainTabSelecting(Object sender, TabControlCancelEventArgs args)
        {
            try
            {
                if (args == null) { return; }
                if (args.TabPage == null) { return; }
                if (args.TabPage.Name == discoveryTab.Name)
                {
                    // Stopping the timer and setting isStopped ends any periodic refresh while the
                    // discovery tab is in use.
                    refreshTimer.Stop();
                    isStopped = true;

                    //Enable all other functionality.
                    clearButton.Enabled = true;
                    addButton.Enabled = true;
                    toolStrip.Enabled = true;
                    mainMenu.Enabled = true;
                    intervalPicker.Enabled = true;
                    autoCheck.Enabled = true;
                    debugCheck.Enabled = true;

                    if (dataLoaded) { refreshTimer.Enabled = false; }

                    // Navigation is refused while removeButton is disabled. The controls above
                    // stay enabled and the timer stays stopped even when the switch is cancelled.
                    if (!removeButton.Enabled) { args.Cancel = true; }
                }
                else if (args.TabPage.Name == connectTab.Name)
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
                else if (args.TabPage.Name == logTab.Name)
                {
                    // Selecting this tab only raises three flags; work that reads them happens
                    // elsewhere.
                    pyTabPending = true;
                    channelsTabPending = true;
                    antennaDirty = true;
                }
                else if (args.TabPage.Name == browseTab.Name)
                {
                    UpdateDeviceCounts();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61267) + ex.Message, ResourceStrings.LookupString(61307), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// A second Selecting handler that blocks any tab page whose Enabled is false.
        /// </summary>
        private void MainTabSelectingGuard(Object sender, TabControlCancelEventArgs args)
        {
            try
            {
                if (args == null) { return; }
                if (args.TabPage == null) { return; }
                if (!args.TabPage.Enabled) { args.Cancel = true; }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61309) + ex.Message, ResourceStrings.LookupString(61223), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Selected fires after the switch has happened, and does nothing until formReady is set.
        /// </summary>
        private void MainTabSelected(Object sender, TabControlEventArgs args)
        {
            try
            {
                if (!formReady) { return; }
                if (args == null) { return; }
                if (args.TabPage == null) { return; }
                if (args.TabPage.Name == discoveryTab.Name)
                {
                    if (autoLoad)
                    {
                        if (channelNames.Count > 0)
                        {
                            Application.UseWaitCursor = true;
                            // Disabling mainTabs while discovery runs stops the user from
                            // switching tabs mid-load. The dataLoaded check skips the call when
                            // data is already present, and discovery also needs autoLoad and at
                            // least one entry in channelNames.
                            mainTabs.Enabled = false;
                            if (!dataLoaded)
                            {
                                OnDiscoveryRequested(this, null);
                            }
                            mainTabs.Enabled = true;
                            Application.UseWaitCursor = false;
                        }
                    }
                }
                else if (args.TabPage.Name == browseTab.Name)
                {
                    if (categoryComboBox.Items.Count > 0)
                    {
                        // Setting -1 before 0 forces SelectedIndexChanged even when index 0 was
                        // already selected, so the dependent view reloads.
                        categoryComboBox.SelectedIndex = -1;
                        categoryComboBox.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61225) + ex.Message, ResourceStrings.LookupString(61132), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void OnPlaceholderClick(Object sender, EventArgs args) { }
        /// <summary>
        /// Each menu handler forwards its sender and args unchanged to one list routine.
        /// </summary>
        private void OnFirstMenuClick(Object sender, EventArgs args)
        {
            RebuildDeviceList(sender, args);
        }
        private void OnSecondMenuClick(Object sender, EventArgs args)
        {
            LoadChannelItems(sender, args);
        }
        private void OnThirdMenuClick(Object sender, EventArgs args)
        {
            MoveSelectedItems(sender, args);
        }
        private void OnFourthMenuClick(Object sender, EventArgs args)
        {
            PopulateVoiceList(sender, args);
        }
        private void OnPanelPaint(Object sender, PaintEventArgs args) { }

        /// <summary>
        /// These handlers each make one call, and the names do not match the calls: OnRefreshClick2
        /// saves settings, OnExportClick2 loads a profile, OnDefaultsClick shows help and
        /// OnVerifyClick shows the about box.
        /// </summary>
        private void OnRefreshClick2(Object sender, EventArgs args)
        {
            SaveSettings();
        }

        private void OnSaveClick(Object sender, EventArgs args)
        {
            SaveProfile();
        }

        /// <summary>
        /// MessageBox.Show blocks until it is dismissed and offers no cancel, so SaveSettings2
        /// always runs after the user closes the box.
        /// </summary>
        private void OnResetClick2(Object sender, EventArgs args)
        {
            MessageBox.Show(ResourceStrings.LookupString(61142));
            SaveSettings2();
        }

        private void OnLoadClick(Object sender, EventArgs args)
        {
            LoadSettings();
        }

        private void OnExportClick2(Object sender, EventArgs args)
        {
            LoadProfile();
        }

        /// <summary>
        /// Same pattern as above: an informational box, then LoadSettings2 runs regardless of the
        /// answer.
        /// </summary>
        private void OnImportClick2(Object sender, EventArgs args)
        {
            MessageBox.Show(ResourceStrings.LookupString(61145));
            LoadSettings2();
        }

        private void OnDefaultsClick(Object sender, EventArgs args)
        {
            ShowHelp();
        }

        private void OnVerifyClick(Object sender, EventArgs args)
        {
            ShowAbout();
        }
        private void OnSecondPanelPaint(Object sender, PaintEventArgs args) { }
        /// <summary>
        /// Briefly setting TopMost lifts the window above others, and BringToFront and Activate
        /// give it focus. Clearing TopMost afterwards lets other windows cover it again later.
        /// </summary>
        private void OnActivatedBringForward(Object sender, EventArgs args)
        {
            this.TopMost = true;

            this.BringToFront();
            this.Activate();
            this.TopMost = false;
            this.Focus();
        }

        private void OnExitClick(Object sender, EventArgs args)
        {
            Close();
        }

        private void OnSecondPlaceholderClick(Object sender, EventArgs args) { }
        /// <summary>
        /// When lockButton starts checked, the handler applies the lock state, sets the icon,
        /// resets the combo boxes and fills every list. Otherwise it sets the other icon and runs
        /// OnLockReleased.
        /// </summary>
        private void OnFormLoad(Object sender, EventArgs args)
        {
            try
            {
                if (lockButton.Checked)
                {
                    ApplyLockState();
                    if (toolIcons.Images.Count > 7)
                    {
                        lockButton.Image = toolIcons.Images[8];
                    }

                    //Update device combobox.
                    if (deviceTypeFilter.Items.Count > 0)
                    {
                        // The -1 then 0 pair forces SelectedIndexChanged so the filtered lists
                        // rebuild even if index 0 was already selected.
                        deviceTypeFilter.SelectedIndex = -1;
                        deviceTypeFilter.SelectedIndex = 0;
                    }
                    if (categoryComboBox.Items.Count > 0)
                    {
                        categoryComboBox.SelectedIndex = -1;
                        categoryComboBox.SelectedIndex = 0;
                    }
                    if (modeCombo2.Items.Count > 0)
                    {
                        // modeCombo2 is set straight to 0, so its change event fires only if the
                        // index was not already 0.
                        modeCombo2.SelectedIndex = 0;
                    }
                    // The populate handlers are called directly with this and null as their event
                    // arguments.
                    RefreshDeviceList(this, null);
                    PopulateTransmitterLists(this, null);
                    PopulateMultichannelItems(this, null);
                    PopulateStationaryItems(this, null);
                    PopulatePocketItems(this, null);
                    PopulateMicrophoneItems(this, null);
                    PopulateChannelLists(this, null);
                    PopulateReceiverLists(this, null);
                    PopulateSettingsItems(this, null);
                    PopulateBoundaryItems(this, null);
                    PopulateDataGridRows(this, null);
                }
                else
                {
                    // With six or fewer images the handler returns before OnLockReleased runs.
                    if (toolIcons.Images.Count <= 6) { return; }
                    lockButton.Image = toolIcons.Images[7];
                    OnLockReleased(this, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61148) + ex.Message, ResourceStrings.LookupString(61062), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Clicking the current sort column flips between Ascending and Descending, and clicking a
        /// different column sorts it Ascending. For example, two clicks on column 2 sort it
        /// ascending, then descending, and a later click on column 3 sorts that column ascending.
        /// </summary>
        private void OnColumnClick(Object sender, ColumnClickEventArgs args)
        {
            try
            {
                if (!(sender is ListView)) { return; }
                if (args == null) { return; }
                if (args.Column < 0) { return; }

                // The sorter is applied to PrimaryColumnList whichever ListView raised the event.
                // The sender check only requires that it be some ListView.
                ListView lv = PrimaryColumnList;
                ListViewColumnSorter lvcs = columnSorter;
                lv.ListViewItemSorter = lvcs;
                if (args.Column == lvcs.SortColumn)
                {
                    if (lvcs.Order == SortOrder.Ascending)
                    {
                        lvcs.Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvcs.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    lvcs.SortColumn = args.Column;
                    lvcs.Order = SortOrder.Ascending;
                }
                PrimaryColumnList.Sort();
                // Clearing the sorter after Sort stops the list from re-sorting each time items
                // are added later.
                PrimaryColumnList.ListViewItemSorter = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(61064) + ex.Message, ResourceStrings.LookupString(60993), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// DrawDefault makes the system draw each column header in its usual style.
        /// </summary>
        private void OnDrawColumnHeader(Object sender, DrawListViewColumnHeaderEventArgs args)
        {
            if (args != null) { args.DrawDefault = true; }
        }
        private void OnDrawItem(Object sender, DrawListViewItemEventArgs args) { }
    }
}
