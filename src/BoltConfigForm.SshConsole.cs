/*
 * Runs the form's SSH console and forwards its other control and component events. Connect and
 * disconnect switch the console controls and colours around Connect and Disconnect. Commands that
 * are typed, sent by button or read from a script file all go through ExecuteCommand, and the
 * first two also feed a history list of up to ten entries that commandHistoryIndex walks with the
 * arrow keys. Uploads and firmware transfers share the SSH host box and a remote folder that falls
 * back to a global default path. The firmware update, auto refresh and charger handlers share
 * cancelRequested, the autoRefresh fields and lockButton, whose checked state makes several of
 * them return early or take another path.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;
using nsoftware.IPWorksSSH;
using System.IO;
using System.Threading;
using BoltConfig.Devices;
using System.Resources;
using nsoftware.IPWorks;
using nsoftware.IPWorksSNMP;
using nsoftware.IPWorksZip;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Checks that the program path file can be read before connecting; if not, it warns with
        /// that path and stops. While Connect runs, the wait cursor shows and the connect button is
        /// disabled. Both are restored before the result is examined, so a connect that returns
        /// false without throwing leaves the button usable and shows no message here.
        /// </summary>
        private void OnConnectClick(object sender, EventArgs e)
        {
            string str = "";
            try
            {
                string strfn = NetworkHelper.FindProgramPath();

                if (!NetworkHelper.FileRead(strfn, true))
                {
                    MessageBox.Show(ResourceStrings.LookupString(65148) + strfn, ResourceStrings.LookupString(65083), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Application.UseWaitCursor = true;
                connectButton.Enabled = false;
                str = sshHostBox.Text;
                bool connected = Connect(str);
                Application.UseWaitCursor = false;
                connectButton.Enabled = true;

                // On success the connect button is disabled again, the session controls are
                // enabled and the console turns white on black to mark a live session.
                // OnDisconnectClick reverses each of these settings.
                if (connected)
                {
                    connectButton.Enabled = false;
                    disconnectButton.Enabled = true;
                    sendCommandButton.Enabled = true;
                    runSshScriptButton.Enabled = true;
                    commandBox.Enabled = true;

                    consoleBox.BackColor = System.Drawing.Color.Black;
                    consoleBox.ForeColor = Color.White;

                    // consoleMuted suppresses only this status line; the controls change either
                    // way.
                    if (!consoleMuted)
                        consoleBox.AppendText(ResourceStrings.LookupString(64963));

                    commandBox.Focus();
                }
            }
            catch (Exception ex)
            {
                // Puts back the cursor and button that the try block may have left in the busy
                // state. The host text goes into the message, and str is still empty if the
                // failure came before the host box was read.
                Application.UseWaitCursor = false;
                connectButton.Enabled = true;
                MessageBox.Show(ResourceStrings.LookupString(64960) + str + ResourceStrings.LookupString(64963) + ex.Message, ResourceStrings.LookupString(64999), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the console controls to the disconnected state and the console to system colours
        /// whatever Disconnect returns. Only an exception skips this reset, and then an error is
        /// shown instead.
        /// </summary>
        private void OnDisconnectClick(object sender, EventArgs e)
        {
            try
            {
                bool dis = Disconnect();

                connectButton.Enabled = true;
                disconnectButton.Enabled = false;
                sendCommandButton.Enabled = false;
                runSshScriptButton.Enabled = false;
                commandBox.Enabled = false;

                consoleBox.BackColor = System.Drawing.SystemColors.Control;
                consoleBox.ForeColor = System.Drawing.SystemColors.WindowText;

                if (!consoleMuted)
                    consoleBox.AppendText(ResourceStrings.LookupString(65001));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(65004) + ex.Message, ResourceStrings.LookupString(64912), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs a script file line by line over the open session. The shared sshOpenFileDialog is
        /// first given an empty file name, the script directory and a script filter. The chosen
        /// file must have the expected extension, or the run stops with a warning.
        /// </summary>
        private void OnRunScriptClick(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog od = sshOpenFileDialog;
                string filn = "";

                od.FileName = filn;

                od.InitialDirectory = AppUtils.GetScriptDirectory();

                od.Filter = ResourceStrings.LookupString(64922);

                if (sshOpenFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                string fn = sshOpenFileDialog.FileName;

                // Path.GetExtension returns the extension with its dot, and it is upper-cased
                // before the comparison. A file with no extension gives an empty string and fails
                // the test.
                if (Path.GetExtension(fn).ToUpper() != ResourceStrings.LookupString(64932))
                {
                    MessageBox.Show(ResourceStrings.LookupString(64943) + fn, ResourceStrings.LookupString(64842), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Application.UseWaitCursor = true;

                string tk = sshHostBox.Text;

                // Each line is trimmed first. Blank lines and lines starting with one marker are
                // skipped, and lines starting with a second marker pause for one second instead of
                // being sent. Every other line goes to ExecuteCommand and is followed by a 100 ms
                // pause. The first command that returns false ends the script and leaves later
                // lines unsent. Example: a comment line, a pause line and two commands give 1000 +
                // 100 + 100 = 1200 ms of sleep. All of this runs on the UI thread, so the window
                // takes no input until the loop ends.
                using (StreamReader fh = new StreamReader(fn))
                {
                    while (!fh.EndOfStream)
                    {
                        string cmd = fh.ReadLine().Trim();

                        if (cmd == "" || cmd.StartsWith(ResourceStrings.LookupString(64850)))
                            continue;

                        if (cmd.StartsWith(ResourceStrings.LookupString(64848)))
                        {
                            Thread.Sleep(1000);
                            continue;
                        }

                        bool got = ExecuteCommand(cmd);
                        Thread.Sleep(100);
                        if (!got)
                            break;
                    }
                }

                Application.UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(64857) + ex.Message, ResourceStrings.LookupString(64770), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the command box text as is and adds it to the history even when it repeats the
        /// newest entry, unlike the Enter path in OnCommandKeyPress. When ten entries are held, the
        /// oldest is removed first, so the count stays at ten. The index is then set to the newest
        /// entry (Count - 1) rather than one past it, and the box is not cleared.
        /// </summary>
        private void OnSendCommandClick(object sender, EventArgs e)
        {
            try
            {
                string cmd = commandBox.Text;
                ExecuteCommand(cmd);

                if (commandHistory.Count >= 10)
                    commandHistory.RemoveAt(0);

                commandHistory.Add(cmd);

                commandHistoryIndex = commandHistory.Count - 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(64772) + ex.Message, ResourceStrings.LookupString(64806), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Enter (character 13) sends the box text, records it in the history and clears the box.
        /// Esc only clears the box. Both keys are marked handled so the text box does not also
        /// process them, and neither does anything while the shell is disconnected.
        /// </summary>
        private void OnCommandKeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (sshShell.Connected)
                {
                    if (e.KeyChar == Convert.ToChar(13))
                    {
                        e.Handled = true;

                        string cmd = commandBox.Text;

                        ExecuteCommand(cmd);

                        // The command is added only when the history is empty or the command
                        // differs from the newest entry. Example: history [a, b] with command b
                        // stays [a, b]; command c gives [a, b, c] and index 3, one past the
                        // newest. With ten entries, entry 0 is removed first so the cap of ten
                        // holds.
                        int m_n = commandHistory.Count;

                        if (m_n == 0 || cmd != commandHistory.Last())
                        {
                            if (m_n >= 10)
                                commandHistory.RemoveAt(0);

                            commandHistory.Add(cmd);
                        }

                        commandBox.Text = "";

                        commandHistoryIndex = commandHistory.Count;

                        return;
                    }
                    else if (e.KeyChar == 27) // check for "Esc"
                    {
                        e.Handled = true;
                        commandBox.Text = "";
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(64808) + ex.Message, ResourceStrings.LookupString(64713), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The arrow keys move commandHistoryIndex and copy that entry into the box with the caret
        /// at its end. Up raises the index by one only while it is below the last position. Down is
        /// taken only while the index lies between 0 and Count; it lowers the index toward 0 and
        /// stays there once it reaches it.
        /// </summary>
        private void OnCommandKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sshShell.Connected)
                {
                    if (e.KeyCode == Keys.Up)
                    {
                        if (commandHistoryIndex < (commandHistory.Count - 1))
                        {
                            commandHistoryIndex++;

                            commandBox.Text = commandHistory[commandHistoryIndex];

                            commandBox.Select(commandBox.Text.Length, 0);
                        }
                    }
                    else if (e.KeyCode == Keys.Down && commandHistoryIndex >= 0 && commandHistoryIndex <= commandHistory.Count)
                    {
                        if (commandHistoryIndex > 0)
                            commandHistoryIndex--;

                        commandBox.Text = commandHistory[commandHistoryIndex];

                        commandBox.Select(commandBox.Text.Length, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(64723) + ex.Message, ResourceStrings.LookupString(64751), MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Marks Up and Down as handled while connected, so the text box does not act on those keys
        /// itself alongside the history navigation in OnCommandKeyDown.
        /// </summary>
        private void OnCommandKeyHandled(object sender, KeyEventArgs e)
        {
            try
            {
                if (sshShell.Connected)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(64753) + ex.Message, ResourceStrings.LookupString(64659), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lets the user pick several files and uploads them all to the device named in the SSH
        /// host box. It runs the same program path file check as OnConnectClick first.
        /// </summary>
        private void OnUploadFilesClick(object sender, EventArgs e)
        {
            string tk = "";

            try
            {
                string strfn = NetworkHelper.FindProgramPath();

                if (!NetworkHelper.FileRead(strfn, true))
                {
                    MessageBox.Show(ResourceStrings.LookupString(64661) + strfn, ResourceStrings.LookupString(64588), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Multiselect and the filter are set only for this use of the dialog. They are put
                // back to single select and an empty filter on both the cancel path and the OK
                // path, because sshOpenFileDialog is shared with OnRunScriptClick, which does not
                // set Multiselect itself.
                sshOpenFileDialog.Multiselect = true;

                sshOpenFileDialog.FileName = "";

                sshOpenFileDialog.InitialDirectory = uploadFilesDirectory;

                sshOpenFileDialog.Filter = ResourceStrings.LookupString(64596);

                if (sshOpenFileDialog.ShowDialog() != DialogResult.OK)
                {
                    sshOpenFileDialog.Filter = "";

                    sshOpenFileDialog.Multiselect = false;

                    return;
                }

                string[] fns = sshOpenFileDialog.FileNames;

                sshOpenFileDialog.Filter = "";

                sshOpenFileDialog.Multiselect = false;

                if (fns.Length == 0)
                    return;

                // Every chosen file must still exist. The first missing one stops the whole upload
                // with a warning that names it, so no file is sent in that case.
                foreach (string fn in fns)
                {
                    if (!File.Exists(fn))
                    {
                        MessageBox.Show(ResourceStrings.LookupString(64616) + fn + ResourceStrings.LookupString(64630), ResourceStrings.LookupString(64588), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                string ph;

                // An empty remote folder box sends the files to the global firmware update path;
                // any other text is passed on unchanged as the destination.
                if (remoteFolderBox.Text == "")
                    ph = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                else
                    ph = remoteFolderBox.Text;

                Application.UseWaitCursor = true;

                uploadFilesButton.Enabled = false;

                tk = sshHostBox.Text;

                // UploadFirmwareFiles runs synchronously here. The button stays disabled and the
                // wait cursor shows until it returns or throws, and the catch restores both.
                UploadFirmwareFiles(tk, fns, ph);

                Application.UseWaitCursor = false;

                uploadFilesButton.Enabled = true;
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                uploadFilesButton.Enabled = true;
                MessageBox.Show(ResourceStrings.LookupString(64516) + tk + ResourceStrings.LookupString(64555) + ex.Message, ResourceStrings.LookupString(64552), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the single firmware file named in firmwareFileNameBox to the host through
        /// DownloadFirmware. It uses the same program path check, remote folder fallback and
        /// busy-state handling as OnUploadFilesClick. An empty name box gives a warning and sends
        /// nothing, and the file's existence is not checked here.
        /// </summary>
        private void OnUploadFirmwareClick(object sender, EventArgs e)
        {
            string tk = "";

            try
            {
                string strfn = NetworkHelper.FindProgramPath();

                if (!NetworkHelper.FileRead(strfn, true))
                {
                    MessageBox.Show(ResourceStrings.LookupString(64562) + strfn, ResourceStrings.LookupString(58345), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string fn = firmwareFileNameBox.Text;

                if (fn == "")
                {
                    MessageBox.Show(ResourceStrings.LookupString(58353), ResourceStrings.LookupString(58345), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string ph;

                if (remoteFolderBox.Text == "")
                    ph = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                else
                    ph = remoteFolderBox.Text;

                Application.UseWaitCursor = true;

                downloadFirmwareButton.Enabled = false;

                tk = sshHostBox.Text;

                DownloadFirmware(tk, fn, ph);

                Application.UseWaitCursor = false;

                downloadFirmwareButton.Enabled = true;
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                downloadFirmwareButton.Enabled = true;
                MessageBox.Show(ResourceStrings.LookupString(58261) + tk + ResourceStrings.LookupString(58298) + ex.Message, ResourceStrings.LookupString(58303), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// This handler and OnCancelFileTransferClick both end in CancelSftpTransfer, so the two
        /// controls share one cancel path; OnCancelUpdateClick also calls it after setting
        /// cancelRequested.
        /// </summary>
        private void OnCancelTransferClick(object sender, EventArgs e)
        {
            CancelSftpTransfer(sender, e);
        }

        private void OnDeviceUpdateButtonClick(object sender, EventArgs e)
        {
            HandleDeviceUpdateClick(sender, e);
        }

        /// <summary>
        /// This SFTP authentication event and the transfer, SNMP, zip and multicast events below
        /// are each passed on unchanged, with the same arguments, to a handler method; these
        /// wrappers add no checks or error handling of their own.
        /// </summary>
        private void OnSshServerAuthentication(object sender, SftpSSHServerAuthenticationEventArgs e)
        {
            HandleSshAuthentication(sender, e);
        }

        private void OnSftpTransferEvent(object sender, SftpTransferEventArgs e)
        {
            HandleSftpTransfer(sender, e);
        }

        private void OnCancelFileTransferClick(object sender, EventArgs e)
        {
            CancelSftpTransfer(sender, e);
        }

        private void OnTrapStartClick(object sender, EventArgs e)
        {
            StartTrapListener(sender, e);
        }

        private void OnTrapStopClick(object sender, EventArgs e)
        {
            StopTrapListener(sender, e);
        }

        private void OnManagerStartClick(object sender, EventArgs e)
        {
            StartSnmpManager(sender, e);
        }

        private void OnManagerStopClick(object sender, EventArgs e)
        {
            StopSnmpManager(sender, e);
        }

        private void OnManagerResetClick(object sender, EventArgs e)
        {
            ResetSnmpManager(sender, e);
        }

        private void OnSaveCommunityClick(object sender, EventArgs e)
        {
            SaveCommunityStrings(sender, e);
        }

        private void OnSnmpResponse(object sender, SnmpmgrResponseEventArgs e)
        {
            HandleSnmpResponse(sender, e);
        }

        private void OnSnmpTrap(object sender, SnmptrapmgrTrapEventArgs e)
        {
            HandleSnmpTrap(sender, e);
        }

        private void OnTrapCheckEngine(object sender, SnmptrapmgrCheckEngineEventArgs e)
        {
            HandleTrapEngineCheck(sender, e);
        }

        private void OnTrapGetUserSecurityLevel(object sender, SnmptrapmgrGetUserSecurityLevelEventArgs e)
        {
            HandleUserSecurityLevel(sender, e);
        }

        private void OnTrapGetUserPassword(object sender, SnmptrapmgrGetUserPasswordEventArgs e)
        {
            HandleUserPassword(sender, e);
        }

        private void OnTrapBadPacket(object sender, SnmptrapmgrBadPacketEventArgs e)
        {
            HandleBadPacket(sender, e);
        }

        private void OnTrapError(object sender, SnmptrapmgrErrorEventArgs e)
        {
            HandleTrapError(sender, e);
        }

        private void OnBroadcastGetButtonClick(object sender, EventArgs e)
        {
            OnBroadcastGetClick(sender, e);
        }

        /// <summary>
        /// The broadcast V3 button and the menu item handled by OnBroadcastV3GetMenuClick both
        /// reach the same OnBroadcastV3GetClick.
        /// </summary>
        private void OnBroadcastV3GetButtonClick(object sender, EventArgs e)
        {
            OnBroadcastV3GetClick(sender, e);
        }

        private void OnSnmpDiscoveryRequest(object sender, SnmpmgrDiscoveryRequestEventArgs e)
        {
            HandleDiscoveryRequest(sender, e);
        }

        private void OnSnmpDiscoveryResponse(object sender, SnmpmgrDiscoveryResponseEventArgs e)
        {
            HandleDiscoveryResponse(sender, e);
        }

        private void OnCreateZipClick(object sender, EventArgs e)
        {
            CreateFirmwareZip(sender, e);
        }

        private void OnExtractArchiveButtonClick(object sender, EventArgs e)
        {
            ExtractArchiveClick(sender, e);
        }

        private void OnVerifyArchiveButtonClick(object sender, EventArgs e)
        {
            VerifyArchiveClick(sender, e);
        }

        private void OnZipProgress(object sender, ZipProgressEventArgs e)
        {
            OnZipProgress2(sender, e);
        }

        private void OnMcastError(object sender, McastErrorEventArgs e)
        {
            OnMulticastError(sender, e);
        }

        private void OnMcastDataIn(object sender, McastDataInEventArgs e)
        {
            OnMulticastDataIn(sender, e);
        }

        private void OnMcastStartButtonClick(object sender, EventArgs e)
        {
            OnMulticastStartClick(sender, e);
        }

        private void OnMcastStopButtonClick(object sender, EventArgs e)
        {
            OnMulticastStopClick(sender, e);
        }

        private void OnMcastSendButtonClick(object sender, EventArgs e)
        {
            OnMulticastSendClick(sender, e);
        }

        private void OnStartButtonClick(object sender, EventArgs e)
        {
            OnStartClick(sender, e);
        }

        private void OnStopButtonClick(object sender, EventArgs e)
        {
            OnStopClick(sender, e);
        }

        private void OnClearLogClick(object sender, EventArgs e)
        {
            logBox.Text = "";
        }

        private void OnPollButtonClick(object sender, EventArgs e)
        {
            OnPollClick(sender, e);
        }

        private void OnResetPollClick(object sender, EventArgs e)
        {
            ResetPollControls(sender, e);
        }

        private void OnResetColorsClick(object sender, EventArgs e)
        {
            ResetGridColors(sender, e);
        }

        private void OnWalkButtonClick(object sender, EventArgs e)
        {
            OnWalkClick(sender, e);
        }

        private void OnResetWalkClick(object sender, EventArgs e)
        {
            ResetWalkControls(sender, e);
        }

        private void OnBroadcastV3GetMenuClick(object sender, EventArgs e)
        {
            OnBroadcastV3GetClick(sender, e);
        }

        /// <summary>
        /// Unlike the plain forwarders above, this handler and the next few wrap their call so that
        /// an exception is shown in a message box instead of escaping the event handler.
        /// </summary>
        private void OnRefreshDevicesClick(object sender, EventArgs e)
        {
            try
            {
                RefreshDeviceList3(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(58177) + ex.Message, ResourceStrings.LookupString(58228), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnBrowseFirmwareClick(object sender, EventArgs e)
        {
            try
            {
                BrowseFirmwareFile(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(58238) + ex.Message, ResourceStrings.LookupString(58151), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts a firmware update run unless lockButton is checked. The start button is disabled
        /// and the wait cursor shown while StartFirmwareUpdate runs synchronously, and the normal
        /// path and the catch both restore them.
        /// </summary>
        private void OnRescanClick(object sender, EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                    return;

                cancelUpdateButton.Focus();

                startUpdateButton.Enabled = false;

                Cursor wc = Cursors.WaitCursor;

                Cursor.Current = wc;

                // Cleared before each run because OnCancelUpdateClick sets it to true, and a
                // cancel left over from an earlier run would otherwise carry into this one.
                cancelRequested = false;

                // Setting UseItemStyleForSubItems to true makes each sub-item take the row's own
                // colours and font again. The text at index 3, the fourth column, is emptied only
                // in rows that have that many sub-items.
                foreach (ListViewItem lvi in SecondaryColumnList.Items)
                {
                    lvi.UseItemStyleForSubItems = true;

                    if (lvi.SubItems.Count > 3)
                        lvi.SubItems[3].Text = "";
                }

                cancelUpdateButton.Focus();

                StartFirmwareUpdate(sender, e);

                Cursor.Current = Cursors.Default;

                startUpdateButton.Enabled = true;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                startUpdateButton.Enabled = true;
                MessageBox.Show(ResourceStrings.LookupString(58153) + ex.Message, ResourceStrings.LookupString(58052), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets cancelRequested before asking CancelSftpTransfer to stop, so the flag is already
        /// true when the transfer cancel runs.
        /// </summary>
        private void OnCancelUpdateClick(object sender, EventArgs e)
        {
            try
            {
                cancelRequested = true;
                CancelSftpTransfer(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(58062) + ex.Message, ResourceStrings.LookupString(58099), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnAboutClick(object sender, EventArgs e)
        {
            try
            {
                ShowAbout(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(58101) + ex.Message, ResourceStrings.LookupString(58009), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deselects the first selected row whenever the selection changes, so rows in
        /// SecondaryColumnList do not stay selected; each call clears only that one row.
        /// </summary>
        private void OnDeviceListSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (SecondaryColumnList.SelectedItems.Count > 0)
                    SecondaryColumnList.SelectedItems[0].Selected = false; // clear selection
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(58019) + ex.Message, ResourceStrings.LookupString(57937), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Tabs are matched by Name. Opening the network discovery tab refreshes its view, and
        /// opening the devices tab rescans devices only when its detail subtab is selected; any
        /// other tab does nothing.
        /// </summary>
        private void OnTabSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                TabPage ps = mainTabs.SelectedTab;

                if (ps != null)
                {
                    if (mainTabs.SelectedTab.Name == networkDiscoveryTab.Name)
                    {
                        RefreshView(true);
                    }
                    else if (mainTabs.SelectedTab.Name == devicesTab.Name)
                    {
                        if (detailTabs.SelectedTab != null)
                        {
                            if (detailTabs.SelectedTab.Name == detailTab.Name)
                            {
                                ScanDevices(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(57947) + ex.Message, ResourceStrings.LookupString(57982), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts periodic refreshing. With lockButton checked it only clears the found devices
        /// list, resets the rounds and device count boxes and repopulates the list, then returns
        /// without starting the timer; the stop button has already been enabled by then.
        /// </summary>
        private void OnAutoStartClick(object sender, EventArgs e)
        {
            try
            {
                stopAutoRefreshButton.Enabled = true;

                if (lockButton.Checked)
                {
                    foundDevicesCombo.Items.Clear();
                    roundsBox.Text = ResourceStrings.LookupString(57856);
                    deviceCountBox.Text = ResourceStrings.LookupString(57856);
                    PopulateDeviceList(sender, e);
                    return;
                }

                // A round that is still in progress gets its timer disabled here, and Start at the
                // end of this method enables it again with the new interval.
                if (autoRefreshRoundRunning)
                    autoRefreshTimer.Enabled = false;

                autoRefreshStopRequested = false;
                autoRefreshRounds = 0;
                deviceCountBox.Text = ResourceStrings.LookupString(57856);
                roundsBox.Text = ResourceStrings.LookupString(57856);

                // Only the minute and second parts of the picker's time are used, converted to
                // milliseconds; any hour part is ignored. Example: 1 minute 30 seconds gives (1 *
                // 60 + 30) * 1000 = 90000.
                int minutes = refreshIntervalPicker.Value.Minute;
                int seconds = refreshIntervalPicker.Value.Second;
                int interval = (minutes * 60 + seconds) * 1000;
                autoRefreshTimer.Interval = interval;

                // These seven discovery, mDNS, ping and interval controls stay disabled while
                // refreshing runs, and OnAutoStopClick enables the same seven again.
                broadcastGetButton.Enabled = false;
                v3DiscoveryButton.Enabled = false;
                startMdnsButton.Enabled = false;
                stopMdnsButton.Enabled = false;
                refreshIntervalPicker.Enabled = false;
                sendMdnsQueryButton.Enabled = false;
                pingButton.Enabled = false;

                // One refresh runs at once, before the first timer tick.
                RefreshView(true);

                autoRefreshTimer.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(57862) + ex.Message, ResourceStrings.LookupString(57911), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets autoRefreshStopRequested and stops the timer, then waits for any running round to
        /// finish before enabling the controls again.
        /// </summary>
        private void OnAutoStopClick(object sender, EventArgs e)
        {
            try
            {
                autoRefreshStopRequested = true;

                autoRefreshTimer.Stop();

                // This method never changes autoRefreshRoundRunning, so the loop ends only when
                // other code clears it. Each pass keeps the timer off, handles pending window
                // messages with DoEvents, refreshes the view and sleeps 100 ms, showing the wait
                // cursor during the pass.
                while (autoRefreshRoundRunning)
                {
                    autoRefreshTimer.Enabled = false;
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();
                    RefreshView(true);
                    Thread.Sleep(100);
                    Application.UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                }

                broadcastGetButton.Enabled = true;
                v3DiscoveryButton.Enabled = true;
                startMdnsButton.Enabled = true;
                stopMdnsButton.Enabled = true;
                refreshIntervalPicker.Enabled = true;
                sendMdnsQueryButton.Enabled = true;
                pingButton.Enabled = true;
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(57913) + ex.Message, ResourceStrings.LookupString(57835), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Renames the charger whose serial is shown in deviceNameLabel. If SetChargerDeviceName
        /// fails, the box goes back to the name in the selected row. If it succeeds, the name is
        /// read back and must match exactly; otherwise the value read is shown in a warning, and no
        /// label, row or registry entry changes.
        /// </summary>
        private void OnRenameChargerClick(object sender, EventArgs e)
        {
            string readName = "";

            try
            {
                if (lockButton.Checked)
                    return;

                string serial = deviceNameLabel.Text;
                string newName = deviceNameBox.Text;
                // A row must be selected in deviceList2. With none, SelectedItems[0] throws and
                // the catch shows the error before anything is sent.
                string oldName = deviceList2.SelectedItems[0].SubItems[1].Text;

                if (!SetChargerDeviceName(serial, newName))
                {
                    deviceNameBox.Text = oldName;
                }
                else
                {
                    GetChargerDeviceName(serial, out readName);

                    if (newName != readName)
                    {
                        MessageBox.Show(ResourceStrings.LookupString(57837) + readName, ResourceStrings.LookupString(57755), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    MessageBox.Show(ResourceStrings.LookupString(57763), ResourceStrings.LookupString(57781), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    headerNameLabel.Text = newName;
                    summaryNameLabel.Text = newName;
                    currentValueLabel.Text = newName;
                    deviceList2.SelectedItems[0].SubItems[1].Text = newName;

                    // Only the first matching charger in deviceRegistry takes the new name. A
                    // charger whose Model equals the given resource string matches on
                    // SerialNumber, and if that differs it is skipped without checking Owner. Any
                    // other charger matches when its Owner equals the serial.
                    foreach (ExtendedDevice device in deviceRegistry.Values)
                    {
                        if (device.Kind == DeviceType.Charger)
                        {
                            if (device.Model == ResourceStrings.LookupString(57784))
                            {
                                if (device.SerialNumber != serial)
                                    continue;

                                device.Id = newName;
                                break;
                            }

                            if (device.Owner == serial)
                            {
                                device.Id = newName;
                                break;
                            }
                        }
                    }

                    RefreshDeviceViews();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResourceStrings.LookupString(57790) + ex.Message, ResourceStrings.LookupString(57702), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Resets the device named in deviceNameLabel unless lockButton is checked. Success is
        /// reported with a message and a false result shows nothing here; an exception restores the
        /// cursor before the error is shown.
        /// </summary>
        private void OnResetDeviceClick(object sender, EventArgs e)
        {
            try
            {
                if (lockButton.Checked)
                    return;

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                string tk = deviceNameLabel.Text;

                bool ok = ResetDeviceState(tk);

                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                if (ok)
                    MessageBox.Show(ResourceStrings.LookupString(57704), ResourceStrings.LookupString(57616),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(57627) + ex.Message, ResourceStrings.LookupString(57661),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for confirmation before the lockButton check, so the question appears even when the
        /// lock then stops the action. The flag is set on the device named in deviceNameLabel, with
        /// the same cursor and message handling as OnResetDeviceClick.
        /// </summary>
        private void OnSetChargerFlagClick(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(ResourceStrings.LookupString(57543),
                    ResourceStrings.LookupString(57585), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    return;

                if (lockButton.Checked)
                    return;

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                string tk = deviceNameLabel.Text;

                bool ok = SetChargerFlag(tk);

                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                if (ok)
                    MessageBox.Show(ResourceStrings.LookupString(57596), ResourceStrings.LookupString(57452),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ResourceStrings.LookupString(57463) + ex.Message, ResourceStrings.LookupString(57371),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
