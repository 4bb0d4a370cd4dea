/*
 * Handles the form's audio-path controls: checkboxes and track bars that switch a channel or set
 * its level on the device named in deviceNameLabel, a channel grid whose rows can be reordered and
 * mass-selected, and a batch apply that pushes each selected row's auto-activate flag to its
 * server. Each control identifies its channel only by the suffix of its Name, which is mapped both
 * to a channel-index enum value for the request and to a slot in the device's InputChannels or
 * OutputChannels array. A change is sent first; only when that call returns true is the device
 * object fetched from deviceRegistry, its Flags or Level updated, and AudioPathSetValue called
 * with it. While a change is in flight the control is disabled, then re-enabled at the end or in
 * the catch block. A checked lockButton stops every sending path before anything is sent.
 */
using System;
using System.Windows.Forms;

namespace BoltConfig {

    public partial class BoltConfigForm : Form {

        /// <summary>
        /// Turns an audio channel on or off when one of the channel checkboxes changes. The new
        /// Checked state becomes 0 or 1 and is sent as that channel's value. Input and output boxes
        /// take separate but parallel branches, chosen by the Contains test on the control's name.
        /// </summary>
        private void OnChannelCheckChanged(object sender, EventArgs e) {
            try {
                CheckBox checkbox = sender as CheckBox;
                if (checkbox != null) {
                    // With the lock on, the handler returns before disabling the box or contacting
                    // the device, so nothing is sent.
                    if (lockButton.Checked) return;

                    CheckBox thisCheckbox = (CheckBox)sender;
                    var item = thisCheckbox;
                    bool wasEnabled = false;
                    // The box is disabled so further clicks cannot start a second update while
                    // this one runs; it is re-enabled at the end or in the catch block.
                    item.Enabled = wasEnabled;
                    // Focus moves to the parent, since a disabled control cannot keep it.
                    item.Parent.Focus();
                    {
                        MultichannelDevice.AudioInputChannelIndex audioInChId;
                        MultichannelDevice.AudioOutputChannelIndex audioOutChId;
                        string serverHostname;
                        int value;
                        MultichannelDevice srv;
                        // Both the horizontal and the vertical layouts of the input checkboxes
                        // share this branch; only the name's suffix decides the channel.
                        if (item.Name.Contains("AudioInChannelCheckbox") ||
                          item.Name.Contains("AudioInChannelVertCheckbox")) {
                            // Default only; every matching suffix below overwrites it, and an
                            // unmatched name returns before it is used.
                            audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_0_IN;
                            if (item.Name.EndsWith("DanteAudioIn0Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_0_IN; } else
                            if (item.Name.EndsWith("DanteAudioIn1Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_1_IN; } else
                            if (item.Name.EndsWith("DanteAudioIn2Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_2_IN; } else
                            if (item.Name.EndsWith("DanteAudioIn3Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_3_IN; } else
                            if (item.Name.EndsWith("AudioIn0Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_0_IN; } else
                            if (item.Name.EndsWith("AudioIn1Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_1_IN; } else
                            if (item.Name.EndsWith("AudioIn2Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_2_IN; } else
                            if (item.Name.EndsWith("AudioIn3Checkbox")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_3_IN; } else {
                                // A name that fits the branch but no known suffix is reported and
                                // the handler returns without sending anything.
                                MessageBox.Show(
                                  "ERROR: Unknown audio channel name: " + item.Name,
                                  "BOLT Config",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                                return;
                            }
                            // The target device is whatever name the label currently shows, not a
                            // value stored on the checkbox.
                            serverHostname = deviceNameLabel.Text;
                            // Convert.ToInt16 on a bool gives 1 for true and 0 for false, so a
                            // ticked box sends 1 and a cleared one sends 0.
                            value = System.Convert.ToInt16(item.Checked);

                            // The local device model is only updated after the send call reports
                            // success; on false the model is left as it was.
                            if (SetInputChannelValue(serverHostname, audioInChId, value)) {
                                // The device object must exist in the registry under the same
                                // name; if not, the cursor is reset and the handler returns.
                                if (!deviceRegistry.TryGetMultichannel(serverHostname, out srv)) {
                                    Cursor.Current = Cursors.Default;
                                    MessageBox.Show(
                                      "Unknown radio server '" + serverHostname,
                                      "BOLT Config",
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Warning);
                                    return;
                                }
                                // Same suffix order as above, mapped to array slots: the four
                                // longer suffixes use slots 8 to 11 and AudioIn0 to AudioIn3 use
                                // slots 4 to 7. For example, ticking a box ending in
                                // "AudioIn2Checkbox" stores Flags = 1 in InputChannels[6].
                                if (item.Name.EndsWith("DanteAudioIn0Checkbox")) { srv.InputChannels[8].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioIn1Checkbox")) { srv.InputChannels[9].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioIn2Checkbox")) { srv.InputChannels[10].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioIn3Checkbox")) { srv.InputChannels[11].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioIn0Checkbox")) { srv.InputChannels[4].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioIn1Checkbox")) { srv.InputChannels[5].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioIn2Checkbox")) { srv.InputChannels[6].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioIn3Checkbox")) { srv.InputChannels[7].Flags = (ushort)value; }

                                // The updated device object is handed on together with its name
                                // once the local Flags value matches what was sent.
                                AudioPathSetValue(serverHostname, srv);
                            }
                        } else if (item.Name.Contains("AudioOutChannelCheckbox") ||
                          item.Name.Contains("AudioOutChannelVertCheckbox")) {
                            // Output branch mirrors the input branch, using the output enum and
                            // OutputChannels with the same slot layout.
                            audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_0_OUT;
                            // Longer suffixes come first for the same reason as on the input side:
                            // each also ends with a shorter AudioOutN suffix.
                            if (item.Name.EndsWith("DanteAudioOut0Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_0_OUT; } else
                            if (item.Name.EndsWith("DanteAudioOut1Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_1_OUT; } else
                            if (item.Name.EndsWith("DanteAudioOut2Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_2_OUT; } else
                            if (item.Name.EndsWith("DanteAudioOut3Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_3_OUT; } else
                            if (item.Name.EndsWith("AudioOut0Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_0_OUT; } else
                            if (item.Name.EndsWith("AudioOut1Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_1_OUT; } else
                            if (item.Name.EndsWith("AudioOut2Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_2_OUT; } else
                            if (item.Name.EndsWith("AudioOut3Checkbox")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_3_OUT; } else {
                                MessageBox.Show(
                                  "ERROR: Unknown audio channel name: " + item.Name,
                                  "BOLT Config",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                                return;
                            }

                            serverHostname = deviceNameLabel.Text;
                            value = System.Convert.ToInt16(item.Checked);

                            // As on the input side, the model is touched only when the send
                            // returns true.
                            if (SetOutputChannelValue(serverHostname, audioOutChId, value)) {
                                if (!deviceRegistry.TryGetMultichannel(serverHostname, out srv)) {
                                    Cursor.Current = Cursors.Default;
                                    MessageBox.Show(
                                      "Unknown radio server '" + serverHostname,
                                      "BOLT Config",
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Warning);
                                    return;
                                }
                                // Slots 8 to 11 for the longer suffixes, 4 to 7 for AudioOut0 to
                                // AudioOut3; e.g. clearing a box ending in "AudioOut1Checkbox"
                                // stores Flags = 0 in OutputChannels[5].
                                if (item.Name.EndsWith("DanteAudioOut0Checkbox")) { srv.OutputChannels[8].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioOut1Checkbox")) { srv.OutputChannels[9].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioOut2Checkbox")) { srv.OutputChannels[10].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("DanteAudioOut3Checkbox")) { srv.OutputChannels[11].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioOut0Checkbox")) { srv.OutputChannels[4].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioOut1Checkbox")) { srv.OutputChannels[5].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioOut2Checkbox")) { srv.OutputChannels[6].Flags = (ushort)value; } else
                                if (item.Name.EndsWith("AudioOut3Checkbox")) { srv.OutputChannels[7].Flags = (ushort)value; }

                                AudioPathSetValue(serverHostname, srv);
                            }
                        }
                    }
                    // Re-enabling and refocusing the box hands control back to the user after a
                    // successful or refused send.
                    item.Enabled = true;
                    item.Focus();
                }
            } catch (Exception ee) {
                // Any exception resets both cursors, since a wait cursor may be active, and
                // reports the message.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error handling audio path selection: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
                // The catch block re-enables the box so it does not stay greyed out after a
                // failure.
                CheckBox thisCheckbox = (CheckBox)sender;
                thisCheckbox.Enabled = true;
            }
        }

        /// <summary>
        /// Sends a track bar's current Value as the level of the channel named by the bar's suffix
        /// and mirrors it into the device's Level field. Returns true after a completed pass or
        /// when the lock is on, and false when the name is unknown, the device is not registered,
        /// or an exception occurs. The wheel, mouse-up and key-up handlers call it.
        /// </summary>
        private bool ApplyTrackBarValue(TrackBar thisTrackbar) {
            try {
                // Locked means "nothing to do", reported as true rather than as a failure.
                if (lockButton.Checked) return true;

                var item = thisTrackbar;
                bool wasEnabled = false;
                // Disabling the bar and moving focus to its parent keeps further drags or keys
                // from changing Value while the send runs.
                item.Enabled = wasEnabled;
                item.Parent.Focus();
                {
                    MultichannelDevice.AudioInputChannelIndex audioInChId;
                    MultichannelDevice.AudioOutputChannelIndex audioOutChId;
                    string serverHostname;
                    int valueInt;
                    MultichannelDevice srv;
                    // Input bars are picked by Contains on the name, covering both horizontal and
                    // vertical layouts.
                    if (item.Name.Contains("AudioInChannelTrackbar") ||
                      item.Name.Contains("AudioInChannelVertTrackbar")) {
                        audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_0_IN;
                        // The four longer suffixes must be tested before AudioIn0 to AudioIn3,
                        // because each of them also ends with one of those shorter strings.
                        if (item.Name.EndsWith("DanteAudioIn0Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_0_IN; } else
                        if (item.Name.EndsWith("DanteAudioIn1Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_1_IN; } else
                        if (item.Name.EndsWith("DanteAudioIn2Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_2_IN; } else
                        if (item.Name.EndsWith("DanteAudioIn3Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_DANTE_3_IN; } else
                        if (item.Name.EndsWith("AudioIn0Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_0_IN; } else
                        if (item.Name.EndsWith("AudioIn1Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_1_IN; } else
                        if (item.Name.EndsWith("AudioIn2Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_2_IN; } else
                        if (item.Name.EndsWith("AudioIn3Trackbar")) { audioInChId = MultichannelDevice.AudioInputChannelIndex.VOL_CH_ID_LINE_3_IN; } else {
                            MessageBox.Show(
                              "ERROR: Unknown audio channel name: " + item.Name,
                              "BOLT Config",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Warning);
                            return false;
                        }
                        serverHostname = deviceNameLabel.Text;
                        // The raw Value of the bar is sent unchanged, so its Minimum and Maximum
                        // define the range the device receives.
                        valueInt = item.Value;

                        // The level goes through SetInputChannelOption, unlike checkboxes, which
                        // go through SetInputChannelValue.
                        if (SetInputChannelOption(serverHostname, audioInChId, valueInt)) {
                            if (!deviceRegistry.TryGetMultichannel(serverHostname, out srv)) {
                                Cursor.Current = Cursors.Default;
                                MessageBox.Show(
                                  "Unknown radio server '" + serverHostname,
                                  "BOLT Config",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                                return false;
                            }
                            // Level is a short, so the int Value is narrowed; slots follow the
                            // same layout as the checkboxes, e.g. a bar ending in
                            // "AudioIn3Trackbar" at 12 stores Level 12 in InputChannels[7].
                            if (item.Name.EndsWith("DanteAudioIn0Trackbar")) { srv.InputChannels[8].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioIn1Trackbar")) { srv.InputChannels[9].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioIn2Trackbar")) { srv.InputChannels[10].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioIn3Trackbar")) { srv.InputChannels[11].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioIn0Trackbar")) { srv.InputChannels[4].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioIn1Trackbar")) { srv.InputChannels[5].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioIn2Trackbar")) { srv.InputChannels[6].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioIn3Trackbar")) { srv.InputChannels[7].Level = (short)valueInt; }

                            // Called only after the Level field holds the value that was just
                            // sent.
                            AudioPathSetValue(serverHostname, srv);
                        }
                    } else if (item.Name.Contains("AudioOutChannelTrackbar") ||
                      item.Name.Contains("AudioOutChannelVertTrackbar")) {
                        // Output branch mirrors the input one, with the output enum,
                        // SetOutputChannelOption and OutputChannels.
                        audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_0_OUT;
                        if (item.Name.EndsWith("DanteAudioOut0Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_0_OUT; } else
                        if (item.Name.EndsWith("DanteAudioOut1Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_1_OUT; } else
                        if (item.Name.EndsWith("DanteAudioOut2Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_2_OUT; } else
                        if (item.Name.EndsWith("DanteAudioOut3Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_DANTE_3_OUT; } else
                        if (item.Name.EndsWith("AudioOut0Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_0_OUT; } else
                        if (item.Name.EndsWith("AudioOut1Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_1_OUT; } else
                        if (item.Name.EndsWith("AudioOut2Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_2_OUT; } else
                        if (item.Name.EndsWith("AudioOut3Trackbar")) { audioOutChId = MultichannelDevice.AudioOutputChannelIndex.VOL_CH_ID_LINE_3_OUT; } else {
                            MessageBox.Show(
                              "ERROR: Unknown audio channel name: " + item.Name,
                              "BOLT Config",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Warning);
                            return false;
                        }
                        serverHostname = deviceNameLabel.Text;
                        valueInt = item.Value;

                        // On a false return nothing local changes and the method still re-enables
                        // the bar and returns true.
                        if (SetOutputChannelOption(serverHostname, audioOutChId, valueInt)) {
                            if (!deviceRegistry.TryGetMultichannel(serverHostname, out srv)) {
                                Cursor.Current = Cursors.Default;
                                MessageBox.Show(
                                  "Unknown radio server '" + serverHostname,
                                  "BOLT Config",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
                                return false;
                            }
                            // Slots 8 to 11 for the longer suffixes and 4 to 7 for AudioOut0 to
                            // AudioOut3.
                            if (item.Name.EndsWith("DanteAudioOut0Trackbar")) { srv.OutputChannels[8].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioOut1Trackbar")) { srv.OutputChannels[9].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioOut2Trackbar")) { srv.OutputChannels[10].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("DanteAudioOut3Trackbar")) { srv.OutputChannels[11].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioOut0Trackbar")) { srv.OutputChannels[4].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioOut1Trackbar")) { srv.OutputChannels[5].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioOut2Trackbar")) { srv.OutputChannels[6].Level = (short)valueInt; } else
                            if (item.Name.EndsWith("AudioOut3Trackbar")) { srv.OutputChannels[7].Level = (short)valueInt; }

                            AudioPathSetValue(serverHostname, srv);
                        }
                    }
                }
                // Reached after either branch or when the name matches neither input nor output,
                // in which case nothing is sent.
                item.Enabled = true;
                item.Focus();
                return true;
            } catch (Exception ee) {
                // Cursors are reset and the bar re-enabled so a failed send leaves the UI usable.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error handling audio path track bar change: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
                thisTrackbar.Enabled = true;
                return false;
            }
        }

        /// <summary>
        /// Takes a plain EventArgs and does nothing when raised.
        /// </summary>
        private void OnEmptyHandlerOne(object sender, EventArgs e) {
        }

        /// <summary>
        /// Replaces the track bar's own wheel scrolling with steps of SmallChange that are sent
        /// straight away. Setting Handled on the HandledMouseEventArgs that WinForms passes for
        /// wheel events stops the bar's default wheel movement from also applying.
        /// </summary>
        private void OnTrackBarMouseWheel(object sender, MouseEventArgs e) {
            try {
                ((HandledMouseEventArgs)e).Handled = true;
                TrackBar thisTrackbar = sender as TrackBar;
                if (thisTrackbar != null) {
                    TrackBar currentTB = (TrackBar)sender;
                    // Any positive Delta counts as one step up and any zero or negative Delta as
                    // one step down, whatever the wheel distance.
                    if (e.Delta > 0) {
                        // A step that would pass Maximum is skipped, not clamped: with Value 95,
                        // SmallChange 10 and Maximum 100 the bar stays at 95 and nothing is sent.
                        if (currentTB.Value + currentTB.SmallChange <= currentTB.Maximum) {
                            currentTB.Value += currentTB.SmallChange;
                            ApplyTrackBarValue(currentTB);
                        }
                    } else {
                        // The lower bound works the same way, so a step below Minimum leaves Value
                        // and the device unchanged.
                        if (currentTB.Value - currentTB.SmallChange >= currentTB.Minimum) {
                            currentTB.Value -= currentTB.SmallChange;
                            ApplyTrackBarValue(currentTB);
                        }
                    }
                }
            } catch (Exception ee) {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error handling audio path track bar change: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the bar's value when the mouse button is released, so a drag is applied once at
        /// the end rather than on every intermediate Value.
        /// </summary>
        private void OnTrackBarMouseUp(object sender, MouseEventArgs e) {
            try {
                TrackBar thisTrackbar = sender as TrackBar;
                if (thisTrackbar != null) {
                    // ApplyTrackBarValue has its own catch, so this outer one handles only what
                    // happens outside that call.
                    ApplyTrackBarValue(thisTrackbar);
                }
            } catch (Exception ee) {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error handling audio path track bar change: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
                // Re-enables the bar in case the failure happened while it was disabled.
                TrackBar thisTrackbar = (TrackBar)sender;
                thisTrackbar.Enabled = true;
            }
        }

        /// <summary>
        /// Sends the bar's value when a key is released, so arrow or page keys apply after each key
        /// press ends.
        /// </summary>
        private void OnTrackBarKeyUp(object sender, KeyEventArgs e) {
            try {
                TrackBar thisTrackbar = sender as TrackBar;
                if (thisTrackbar != null) {
                    // Every key release triggers a send, including keys that did not change Value.
                    ApplyTrackBarValue(thisTrackbar);
                }
            } catch (Exception ee) {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error handling audio path track bar change: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
                TrackBar thisTrackbar = (TrackBar)sender;
                thisTrackbar.Enabled = true;
            }
        }
        /// <summary>
        /// Moves the selected row of channelGrid2 one place up. A whole-row selection is used when
        /// there is one; otherwise the row of the first selected cell is taken.
        /// </summary>
        private void MoveRowUp(object sender, EventArgs e) {
            try {
                // Only the first entry in SelectedRows is moved, even if several rows are
                // selected.
                int when = channelGrid2.SelectedRows.Count; //select the row to be moved
                if (when > 0) {
                    int index = channelGrid2.SelectedRows[0].Index;
                    // Row 0 has no row above it, so the move is refused silently.
                    if (index == 0) { //don't allow to move the first row
                        return;
                    }
                    DataGridViewRow row = channelGrid2.Rows[index];
                    // The row is removed and reinserted one index lower: with index 3 it is
                    // removed, inserted at 2, and row 2 is then selected so repeated clicks keep
                    // moving the same row.
                    channelGrid2.Rows.RemoveAt(index);
                    channelGrid2.Rows.Insert(index - 1, row); //move up
                    channelGrid2.ClearSelection();
                    // Selection is cleared first so only the moved row ends up selected.
                    channelGrid2.Rows[index - 1].Selected = true;
                } else {
                    // Fallback for cell-level selection: the count check guards the
                    // SelectedCells[0] access and the row index is then taken from that cell.
                    int index = channelGrid2.SelectedCells.Count;
                    if (index > 0) {
                        index = channelGrid2.SelectedCells[0].RowIndex; //select the row to be moved
                        if (index == 0) { //don't allow to move the first row
                            return;
                        }
                        DataGridViewRow row = channelGrid2.Rows[index];
                        channelGrid2.Rows.RemoveAt(index);
                        channelGrid2.Rows.Insert(index - 1, row); //move up
                        channelGrid2.ClearSelection();
                        channelGrid2.Rows[index - 1].Selected = true;
                    }
                }
            } catch (Exception ee) {
                MessageBox.Show(
                  "ERROR: Problem moving server config item up: " + ee.Message,
                  "BOLT Config",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves the selected row of channelGrid2 one place down, with the same whole-row or
        /// first-cell fallback as MoveRowUp.
        /// </summary>
        private void MoveRowDown(object sender, EventArgs e) {
            try {
                int when = channelGrid2.SelectedRows.Count; //select the row to be moved
                if (when > 0) {
                    int index = channelGrid2.SelectedRows[0].Index;
                    // The last row has index Rows.Count - 1, so index + 1 == Rows.Count means
                    // there is nowhere to move and the call returns.
                    if (index + 1 == channelGrid2.Rows.Count) { //don't allow to move the last row
                        return;
                    }
                    DataGridViewRow row = channelGrid2.Rows[index];
                    // With index 2 in a five-row grid the row is removed and reinserted at 3, then
                    // row 3 is selected.
                    channelGrid2.Rows.RemoveAt(index);
                    channelGrid2.Rows.Insert(index + 1, row); //move down
                    channelGrid2.ClearSelection();
                    channelGrid2.Rows[index + 1].Selected = true;
                } else {
                    int index = channelGrid2.SelectedCells.Count;
                    if (index > 0) {
                        index = channelGrid2.SelectedCells[0].RowIndex; //select the row to be moved
                        // Same last-row guard for the cell-selection path.
                        if (index + 1 == channelGrid2.Rows.Count) { //don't allow to move the last row
                            return;
                        }
                        DataGridViewRow row = channelGrid2.Rows[index];
                        channelGrid2.Rows.RemoveAt(index);
                        channelGrid2.Rows.Insert(index + 1, row); //move down
                        channelGrid2.ClearSelection();
                        channelGrid2.Rows[index + 1].Selected = true;
                    }
                }
            } catch (Exception ee) {
                MessageBox.Show(
                  "ERROR: Problem moving server config item down: " + ee.Message,
                  "BOLT Config",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Pushes the auto-activate flag of each ticked grid row to its server, reads the switch
        /// state back to verify it, and refreshes the lists and detail fields. Column 0 is the
        /// row's use tick, column 3 the host name and column 7 the auto-activate flag. Each row's
        /// result is folded into one success flag that decides the final confirmation message.
        /// </summary>
        private void ApplyAllChannels(object sender, EventArgs e) {
            try {
                int all_rows = channelGrid2.Rows.Count;
                // An empty grid is reported and nothing else happens.
                if (all_rows == 0) {
                    MessageBox.Show(
                      "ERROR: Board list is empty!",
                      "BOLT Config",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);
                    return;
                }
                bool any_selected = false;
                // First pass only checks whether any row is ticked, so a grid with none ticked is
                // reported before the wait cursor is shown.
                for (int i = 0; i < channelGrid2.Rows.Count; i++) {
                    // Column 0 is unboxed straight to bool; a value that is not a bool throws and
                    // ends in the catch block.
                    bool use_board = (bool)channelGrid2.Rows[i].Cells[0].Value;
                    if (use_board) { any_selected = true; break; }
                }
                if (!any_selected) {
                    MessageBox.Show(
                      "ERROR: No audio paths selected.",
                      "BOLT Config",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);
                    return;
                }

                // The lock check comes after both validation messages, so a locked form still
                // reports an empty or unticked grid.
                if (lockButton.Checked) return;

                // Both the current cursor and the application-wide wait cursor are set; every exit
                // after this point resets them.
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
                Boolean success = true;
                for (int i = 0; i < channelGrid2.Rows.Count; i++) {
                    bool use_board = (bool)channelGrid2.Rows[i].Cells[0].Value;
                    if (use_board) {
                        // The host name for each row comes from column 3, not from deviceNameLabel
                        // as in the per-channel handlers.
                        var serverHostname = channelGrid2.Rows[i].Cells[3].Value.ToString();
                        ushort autoactivate;
                        string indicator;
                        // A ticked column 7 sends 1 and marks the row with " *" in the device
                        // list; unticked sends 0 and clears the mark.
                        if ((bool)channelGrid2.Rows[i].Cells[7].Value) {
                            autoactivate = 1;
                            indicator = " *";
                        } else {
                            autoactivate = 0;
                            indicator = "";
                        }
                        // The Tag of column 7 records the value being sent, taken before the send,
                        // whether or not it succeeds.
                        channelGrid2.Rows[i].Cells[7].Tag = channelGrid2.Rows[i].Cells[7].Value;

                        // The flag is sent with the row's host name; a false result is reported
                        // per row and the loop moves on.
                        bool rowSuccess = SetUnitNumber(serverHostname /*hostname*/, autoactivate /* isactive */);

                        if (!rowSuccess)
                            MessageBox.Show(
                              "Error updating audio path '" + serverHostname,
                              "BOLT Config",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Warning);
                        else {
                            // After a successful send the switch state is read back, and a failed
                            // read leaves rowSuccess false with no message.
                            rowSuccess = ReadSwitchState(serverHostname /*hostname*/, out ushort read_activate);
                            if (rowSuccess) {
                                // A read-back value that differs from what was sent marks the row
                                // as failed: sending 1 and reading 0 gives false.
                                if (autoactivate != read_activate) rowSuccess = false;
                                // The restart message resets the cursors but the remaining rows
                                // are still processed.
                                if (!rowSuccess) {
                                    MessageBox.Show(
                                      "The BOLT server instance wasn't restarted. Restart the server and try again.");
                                    Cursor.Current = Cursors.Default;
                                    Application.UseWaitCursor = false;
                                }

                                // Solo on the registry's device object is set to the value sent
                                // even when the read-back did not match.
                                bool retCkSrv = deviceRegistry.TryGetMultichannel(serverHostname, out MultichannelDevice srv);
                                if (retCkSrv) {
                                    srv.Solo = autoactivate;
                                }

                                // Both device lists are rebuilt after each row that was read back,
                                // so the work repeats once per such row.
                                RefreshStationaryList();
                                RefreshMultichannelList();

                                // The detail fields are blanked so they show no values from before
                                // the refresh.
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

                                // The first selected item of deviceList2 is cleared and selected
                                // again by index, so the list's selection changes and is
                                // re-applied to the same position.
                                if (deviceList2.SelectedIndices.Count > 0) {
                                    int index = deviceList2.SelectedIndices[0];
                                    deviceList2.SelectedIndices.Clear();
                                    deviceList2.Items[index].Selected = true;
                                }

                                // Every list item whose column 2 matches the host name gets the
                                // indicator in column 8.
                                for (int n = 0; n < deviceList2.Items.Count; n++) {
                                    // Items with eight or fewer sub-items have no column 8 and are
                                    // skipped, which also keeps the index 8 access in range.
                                    if (deviceList2.Items[n].SubItems.Count > 8) {
                                        if (deviceList2.Items[n].SubItems[2].Text == serverHostname) {
                                            deviceList2.Items[n].SubItems[8].Text = indicator;
                                        }
                                    }
                                }
                            }
                        }
                        // A single failed row makes success false for the whole run.
                        success &= rowSuccess;
                    }
                }

                // The confirmation appears only if every ticked row sent and read back correctly;
                // otherwise the per-row messages are the only report.
                if (success)
                    MessageBox.Show(
                      "All pending changes in this tab have been saved to the server!",
                      "BOLT Config",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Information);

                // Reset on the normal exit; the catch block does the same on failure.
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            } catch (Exception ee) {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error activating audio path set: " + ee.Message,
                  "BOLT Config Error",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Takes a plain EventArgs and does nothing when raised.
        /// </summary>
        private void OnEmptyHandlerTwo(object sender, EventArgs e) {
        }

        /// <summary>
        /// Copies the select-all box's state into the tick column (column 0) of every grid row.
        /// </summary>
        private void OnSelectAllCheckedChanged2(object sender, EventArgs e) {
            try {
                var checkState = selectAllCheckBox.CheckState;
                switch (checkState) {
                // An indeterminate state is forced to Unchecked. Indeterminate reports Checked as
                // true, so this change fires CheckedChanged again and re-enters this handler,
                // which then clears all ticks.
                case CheckState.Indeterminate:
                var check = selectAllCheckBox;
                check.CheckState = CheckState.Unchecked;
                break;
                default:
                break;
                }
                // After the coercion the box is only ever checked or unchecked, and that bool is
                // written to each row.
                bool isChecked = selectAllCheckBox.Checked;
                // RowCount covers every row, so all rows get the same tick whatever was set
                // before.
                for (int row = 0; row < channelGrid2.RowCount; ++row) {
                    channelGrid2[0, row].Value = isChecked;
                }
            } catch (Exception ee) {
                MessageBox.Show(
                  "Error handling checkbox audio path list: " + ee.Message,
                  "BOLT Config",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs as rows are added to channelGrid2 and makes column 7 of the row at e.RowIndex
        /// read-only.
        /// </summary>
        private void OnRowsAddedLockCell(object sender,
          System.Windows.Forms.DataGridViewRowsAddedEventArgs e) {
            try {
                // Column 7 holds the auto-activate flag that ApplyAllChannels reads; being
                // read-only, the user cannot edit it directly in the grid.
                channelGrid2[7, e.RowIndex].ReadOnly = true;
            } catch (Exception ee) {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
                MessageBox.Show(
                  "Error configuring audio path board list: " + ee.Message,
                  "BOLT Config",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Cell-formatting handler with an empty body, so the grid keeps its default formatting.
        /// </summary>
        private void OnEmptyHandlerThree(object sender,
          System.Windows.Forms.DataGridViewCellFormattingEventArgs e) {
        }
    }
}
