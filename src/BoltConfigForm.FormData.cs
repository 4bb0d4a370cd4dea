/*
 * Copies device settings between this form's controls and device objects in both directions. Save
 * and fetch methods read combo boxes, text boxes, grids and getter helpers and write the values
 * into device properties. Load methods first check the device's Kind, then push its properties
 * into controls through setter helpers or direct Text and Checked assignments. Every method
 * catches every exception itself and reports it in a message box, so callers get no failure
 * signal. A device may be left partly updated because fields are written one at a time.
 * MapPercentToLevel turns battery percentage text into a small level index.
 */
#region Using Statements
using System;
using System.Windows.Forms;
using BoltConfig.Devices;
using ChannelDevice = Device;
using RelayChannel = PocketTransmitterDevice;
using DimmerChannel = PocketReceiverDevice;
using CounterChannel = HandheldDevice;
using StringTable = ResourceStrings;
#endregion

namespace BoltConfig
{
    /// <summary>
    /// Main form and functions for the BOLT config tool.
    /// </summary>
    public partial class BoltConfigForm : Form
    {
        #region GUI Data Uploading
        /// <summary>
        /// Copies the form values into the given multichannel device.
        /// </summary>
        private void SaveConfigFromForm(string uploadPath, MultichannelDevice device)
        {
            // Any exception from a conversion or grid access below lands in the single catch at
            // the end. Properties assigned before the failing step keep their new values, and
            // every property after it is left unchanged.
            try
            {
                // A null device means nothing was produced for uploadPath, so the path is appended
                // to the looked-up message text to show where it came from.
                if (device == null)
                {
                    MessageBox.Show(StringTable.LookupString(53932) + uploadPath, StringTable.LookupString(53853), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Only multichannel devices are filled here. Any other Kind is reported and the
                // method returns before any property is written.
                if (device.Kind != DeviceType.Multichannel)
                {
                    MessageBox.Show(StringTable.LookupString(53863), StringTable.LookupString(53769), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // A SelectedIndex of -1 means no item is picked. That case only shows a notice,
                // and the method carries on with ErrorCode unchanged.
                if (deviceTypeCombo.SelectedIndex != -1)
                {
                    // Indexes 0 and 1 are stored as they stand, so index 1 becomes ErrorCode 1.
                    if (deviceTypeCombo.SelectedIndex < 2)
                    {
                        device.ErrorCode = (ushort)deviceTypeCombo.SelectedIndex;
                    }
                    else if (deviceTypeCombo.SelectedIndex == 2)
                    {
                        // The third entry does not follow the index: index 2 is stored as 11.
                        device.ErrorCode = 11;
                    }
                    else
                    {
                        // An index above 2 is reported with the index inserted between two
                        // looked-up strings. Unlike the range combo below, the method does not
                        // return here.
                        MessageBox.Show(StringTable.LookupString(53777) + deviceTypeCombo.SelectedIndex.ToString() + StringTable.LookupString(53709));
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53721));
                }

                if (rangeCombo.SelectedIndex != -1)
                {
                    // Accepts indexes 0 through 3 and stores each one directly, so index 3 sets
                    // Mute to 3.
                    if (rangeCombo.SelectedIndex <= 3)
                    {
                        device.Mute = (ushort)rangeCombo.SelectedIndex;
                    }
                    else
                    {
                        MessageBox.Show(StringTable.LookupString(53649) + rangeCombo.SelectedIndex.ToString() + StringTable.LookupString(53709));
                        // Returning here leaves ErrorCode already written while Mute and every
                        // later field stay as they were.
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53587));
                    // With no range selected the copy also stops. This and the out-of-range case
                    // above are the only selection problems that end the method early.
                    return;
                }

                if (groupCombo.SelectedIndex != -1)
                {
                    // The selected index is stored as the value itself. With nothing picked, the
                    // notice below is shown and Level keeps its previous value.
                    device.Level = (ushort)groupCombo.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53513));
                }

                // Convert.ToUInt16 throws on text that is not a whole number or lies outside 0 to
                // 65535, for example "70000". The catch then reports it and every later field is
                // skipped.
                device.Gain = Convert.ToUInt16(groupIdTextBox.Text);

                // Free text is copied as typed, with no length or content check.
                device.Comment = groupNameTextBox.Text;

                if (modeCombo.SelectedIndex != -1)
                {
                    device.Solo = (ushort)modeCombo.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53446));
                }

                // This parses the same way as the group id above. An empty or non-numeric box ends
                // the copy at this point.
                device.Priority = Convert.ToUInt16(channelIdTextBox.Text);

                device.Description2 = channelNameTextBox.Text;

                if (speedCombo.SelectedIndex != -1)
                {
                    device.ChannelMode = (ushort)speedCombo.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53501));
                }

                // Grid row idx is written to InputChannels[idx], so the grid must not have more
                // rows than the device has input channels. A cell whose Value is null throws on
                // ToString, and that ends the copy.
                for (int idx = 0; idx < detailsGrid.Rows.Count; idx++)
                {
                    device.InputChannels[idx].Name      = detailsGrid.Rows[idx].Cells[0].Value.ToString();
                    device.InputChannels[idx].Description   = detailsGrid.Rows[idx].Cells[1].Value.ToString();
                    // Level is parsed as a signed 16-bit value, so negative numbers such as "-12"
                    // are accepted here, unlike the unsigned fields above.
                    device.InputChannels[idx].Level     = Convert.ToInt16(detailsGrid.Rows[idx].Cells[2].Value.ToString());
                    // Flags is converted straight from the cell object rather than from its text.
                    device.InputChannels[idx].Flags      = Convert.ToUInt16(detailsGrid.Rows[idx].Cells[3].Value);
                }

                // The output grid follows the same column layout and the same row-to-index rule as
                // the input grid, but targets OutputChannels.
                for (int idx = 0; idx < secondaryGrid.Rows.Count; idx++)
                {
                    device.OutputChannels[idx].Name     = secondaryGrid.Rows[idx].Cells[0].Value.ToString();
                    device.OutputChannels[idx].Description  = secondaryGrid.Rows[idx].Cells[1].Value.ToString();
                    device.OutputChannels[idx].Level    = Convert.ToInt16(secondaryGrid.Rows[idx].Cells[2].Value.ToString());
                    device.OutputChannels[idx].Flags     = Convert.ToUInt16(secondaryGrid.Rows[idx].Cells[3].Value);
                }

                // The matrix grid is read as a flat list that fills an 8 by 4 matrix in order: x
                // outer, y inner. Row r lands in Matrix[r / 4, r % 4], so row 5 fills Matrix[1, 1]
                // and row 31 fills Matrix[7, 3].
                int currentRow = 0;
                for (int x = 0; x < 8; x++)
                {
                    for (int y = 0; y < 4; y++)
                    {
                        // When the grid has fewer than 32 rows, the cells past the last row keep
                        // their old contents. The break leaves only the inner loop, and every
                        // later pass of the outer loop breaks again at once. Rows past 31 are
                        // never read.
                        if (currentRow >= matrixGrid.Rows.Count)
                        {
                            break;
                        }

                        // Only columns 2 and 3 of each matrix row are copied, into Group and
                        // Label.
                        string commandString = matrixGrid.Rows[currentRow].Cells[2].Value.ToString();
                        device.Matrix[x, y].Group = commandString;
                        device.Matrix[x, y].Label = matrixGrid.Rows[currentRow].Cells[3].Value.ToString();
                        currentRow++;
                    }
                }

                // The box text first goes through MultichannelDevice.ParseIndex, and its result is
                // then narrowed to a 16-bit unsigned value.
                device.channelCount = Convert.ToUInt16(MultichannelDevice.ParseIndex(channelCountTextBox.Text));

                device.selectedName = locationTextBox.Text;

                // A plain numeric parse with the same failure rules as the other UInt16 text
                // boxes.
                device.lastChannelIndex = Convert.ToUInt16(levelTextBox.Text);

                if (priorityCombo.SelectedIndex != -1)
                {
                    // The priority combo's index is stored as matrixOffset. With no selection,
                    // only a notice is shown and the previous value stays.
                    device.matrixOffset = (ushort)priorityCombo.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(StringTable.LookupString(53432));
                }
            }
            catch (Exception ex)
            {
                // Conversion, indexing and null-reference errors from any step above end here. The
                // exception text is appended to the looked-up message.
                MessageBox.Show(StringTable.LookupString(53360) + ex.Message, StringTable.LookupString(53853), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region GUI Data Downloading
        /// <summary>
        /// Shows the values of the given device in the form.
        /// </summary>
        private void LoadConfigToForm(string downloadPath, ChannelDevice device)
        {
            // Failures show a message instead of propagating, and any controls already filled keep
            // the new values.
            try
            {
                // A null device is reported together with downloadPath, and the form is left
                // untouched.
                if (device == null)
                {
                    MessageBox.Show(StringTable.LookupString(53265) + downloadPath, StringTable.LookupString(55234), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Despite the general parameter type, only devices whose Kind is Charger are
                // displayed. Any other kind is reported and the form is left as it was.
                if (device.Kind != DeviceType.Charger)
                {
                    MessageBox.Show(StringTable.LookupString(55236), StringTable.LookupString(55279), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                //Header information.
                channelTextBox.Text = device.Manufacturer;

                // When Model equals this looked-up string, the on radio is checked; any other
                // Model checks the off radio. Both radios are set explicitly so exactly one ends
                // up checked.
                if (device.Model == StringTable.LookupString(55287))
                {
                    onRadio.Checked = true;
                    offRadio.Checked = false;
                }
                else
                {
                    onRadio.Checked = false;
                    offRadio.Checked = true;
                }

                defaultNameBox.Text = device.SerialNumber;
                portTextBox.Text = device.Version;
                remarksTextBox.Text = device.Location;
                statusTextBox.Text = device.Owner;
                extraTextBox.Text = device.Notes;
                uniqueTextBox.Text = device.Tag;
                titleLabel.Text = device.Description;
                modelLabel.Text = device.Notes2;
                nameLabel3.Text = device.Title;
                // Code and Amount are shown through ToString; the other header fields are assigned
                // as strings directly.
                slotLabel.Text = device.Code.ToString();
                repeatLabel.Text = device.Amount.ToString();

                // Each of the five version fields is shown after ChannelDevice.NormalizeVersion.
                // The branch below may then append the raw value or hide some of these labels.
                primaryLabel.Text = ChannelDevice.NormalizeVersion(device.Title3);
                secondaryLabel.Text = ChannelDevice.NormalizeVersion(device.Serial);
                tertiaryLabel.Text = ChannelDevice.NormalizeVersion(device.Model2);
                quaternaryLabel.Text = ChannelDevice.NormalizeVersion(device.Firmware);
                valueLabel.Text = ChannelDevice.NormalizeVersion(device.Location2);

                // The same looked-up string that picks the model radio above also chooses, through
                // currentMode, between two ways of showing the versions.
                if (currentMode == StringTable.LookupString(55287))
                {
                    // In this mode each non-empty raw value is appended to its normalized text,
                    // wrapped between two looked-up strings. An empty raw value leaves only the
                    // normalized text.
                    if (device.Title3 != "")
                    {
                        primaryLabel.Text = primaryLabel.Text + StringTable.LookupString(55285) + device.Title3 + StringTable.LookupString(55290);
                    }

                    if (device.Serial != "")
                    {
                        secondaryLabel.Text = secondaryLabel.Text + StringTable.LookupString(55285) + device.Serial + StringTable.LookupString(55290);
                    }

                    if (device.Model2 != "")
                    {
                        tertiaryLabel.Text = tertiaryLabel.Text + StringTable.LookupString(55285) + device.Model2 + StringTable.LookupString(55290);
                    }

                    if (device.Firmware != "")
                    {
                        quaternaryLabel.Text = quaternaryLabel.Text + StringTable.LookupString(55285) + device.Firmware + StringTable.LookupString(55290);
                    }

                    if (device.Location2 != "")
                    {
                        valueLabel.Text = valueLabel.Text + StringTable.LookupString(55285) + device.Location2 + StringTable.LookupString(55290);
                    }
                }
                else
                {
                    // In the other mode, matching version values are shown once. If Title3 equals
                    // Serial, the secondary label and its header are hidden and the primary header
                    // text changes; otherwise they are made visible again.
                    if (device.Title3 == device.Serial)
                    {
                        primaryHeaderLabel.Text = StringTable.LookupString(55288);
                        secondaryLabel.Visible = false;
                        secondaryHeaderLabel.Visible = false;
                    }
                    else
                    {
                        primaryHeaderLabel.Text = StringTable.LookupString(55192);
                        secondaryLabel.Visible = true;
                        secondaryHeaderLabel.Visible = true;
                    }

                    // This check runs after the Serial check, so when Title3 equals both Serial
                    // and Model2, this header text is the one that remains. This branch only hides
                    // the tertiary controls; when the values differ, their visibility is left as
                    // it was.
                    if (device.Title3 == device.Model2)
                    {
                        primaryHeaderLabel.Text = StringTable.LookupString(55215);
                        tertiaryLabel.Visible = false;
                        tertiaryHeaderLabel.Visible = false;
                    }
                }

                //Channel information.
                ChannelIdBox.Text = device.NextIndex.ToString();
                ChannelAddressBox.Text = device.Comment;
                ChannelNameBox.Text = device.Tag2;
                ChannelExtraBox.Text = device.Flags.ToString();

                // Level 1 checks the on radio and Level 0 checks the off radio. Any other Level,
                // such as 2, leaves both radios unchecked.
                if (device.Level == 1)
                {
                    ChannelOnRadio.Checked = true;
                }
                else
                {
                    ChannelOnRadio.Checked = false;
                }

                if (device.Level == 0)
                {
                    ChannelOffRadio.Checked = true;
                }
                else
                {
                    ChannelOffRadio.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from property reads or NormalizeVersion are reported with their
                // message, under the same caption used for the null-device case.
                MessageBox.Show(StringTable.LookupString(55125) + ex.Message, StringTable.LookupString(55234), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows a notice and reports a missing device.
        /// </summary>
        private void ConfirmDeviceExists(string downloadPath, ChannelDevice device)
        {
            // The first notice is shown every time, before the null check.
            try
            {
                MessageBox.Show(StringTable.LookupString(55158));

                // A non-null device produces no further message. A null one is reported together
                // with downloadPath.
                if (device == null)
                {
                    MessageBox.Show(StringTable.LookupString(55052) + downloadPath, StringTable.LookupString(55101), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(54983) + ex.Message, StringTable.LookupString(55101), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows all settings of a pocket transmitter in the form.
        /// </summary>
        private void LoadDeviceForm(string downloadPath, RelayChannel device)
        {
            // There is no null check on device, so a null device fails on the Kind read, and the
            // catch below reports the exception.
            try
            {
                // Only PocketTransmitter devices are loaded. Any other kind is reported and no
                // control is changed.
                if (device.Kind != DeviceType.PocketTransmitter)
                {
                    MessageBox.Show(StringTable.LookupString(55008), StringTable.LookupString(54943), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Only the first label is shown. An empty Labels array skips the call, so the
                // channel name control keeps its earlier value.
                if (device.Labels.Length != 0)
                {
                    SetChannelName3(device.Labels[0]);
                }

                // When there is at least one ordinal, the group id shown is whatever
                // device.NextOrdinal(0) returns.
                if (device.Ordinals.Length != 0)
                {
                    SetGroupId3(device.NextOrdinal(0));
                }

                // Each property is handed to its own setter helper, one after another. If one
                // helper throws, the helpers after it are not called and their controls keep their
                // old values.
                SetMicLevelXlr2(device.Turn);
                SetVolumeSideTone2(device.Drop);
                SetHeadphoneInitialLevel2(device.Lift);
                SetMicLevelInternal2(device.Used);
                SetMicLevelHeadset2(device.Spare);
                SetWListSelection(device.Kick);
                SetDectRegion2(device.Index);
                SetAutoLevelControl2(device.Depth);
                SetInputHpFilter2(device.Trail);
                SetInputEqPreset2(device.Hold);
                SetInputNoiseGate2(device.Reach);
                SetNoiseGateThreshold2(device.Skew);
                SetInputAutoEchoCanceller2(device.Gap);
                SetNoiseSuppression2(device.Run);
                SetInputCompressor2(device.Pace);
                SetDucker2(device.Yaw);
                SetOutputHpFilter2(device.Roll);
                SetEqPreset(device.Rest);
                SetLockPin2(device.Signature);
                SetTalkbackButtonFunction2(device.Ratio);
                SetButtonLock2(device.Bound);
                SetPowerLock2(device.Margin);
                SetChannelLock2(device.Tolerance);
                SetMenuLock2(device.Window);
                SetFunctionLock2(device.Ceiling);
                SetAutoPowerOff2(device.Floor);
                SetLiftOffPowerState2(device.Pivot);
                SetTalkbackActivation2(device.Bias);
                SetTalkbackButtonFunction2(device.Ratio);
                SetMListSelection(device.Anchor);
                SetKModeSelection(device.Rank);
                SetCuListSelection(device.Surge);
                SetCListSelection(device.Sway);
                SetAListSelection(device.Heave);
                SetYListSelection(device.Drift);
                SetDisplayBrightness2(device.Factor);
                SetDisplayDimLevel2(device.Sample);
                SetDisplayDimTime2(device.Stride);
                SetFirstToggle(device.Extent);
                SetSecondToggle(device.Gain);
                SetFirmwareVersion2(device.FullCode);
                SetBatteryLevel2(device.Threshold);
                SetBatteryHealth2(device.Span);
                SetChargingCycles2(device.Offset);

                // These unit fields are written directly to text boxes shared with the receiver
                // and handheld loaders.
                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                // Checksum 0 checks the off radio and Checksum 1 checks the on radio. Any other
                // value leaves both unchecked. The same mapping appears in every loader below.
                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }

                // These three settings are applied after the unit fields, so a failure in the unit
                // section skips them as well.
                SetAudioQuality2(device.Stress);
                SetMicSource2(device.Shear);
                SetBluetooth2(device.Delay);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54951), ex.Message), StringTable.LookupString(54862), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the basic settings of a pocket transmitter in the form.
        /// </summary>
        private void LoadDeviceFormBrief(string downloadPath, RelayChannel device)
        {
            // This brief loader runs the same kind, label and ordinal steps as the full one. Of
            // the settings it shows only firmware and battery level, plus the unit fields.
            try
            {
                if (device.Kind != DeviceType.PocketTransmitter)
                {
                    MessageBox.Show(StringTable.LookupString(54864), StringTable.LookupString(54799), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (device.Labels.Length != 0)
                {
                    SetChannelName3(device.Labels[0]);
                }

                if (device.Ordinals.Length != 0)
                {
                    SetGroupId3(device.NextOrdinal(0));
                }

                // Only the firmware version and battery level helpers are called. Every other
                // settings control keeps whatever it showed before.
                SetFirmwareVersion2(device.FullCode);
                SetBatteryLevel2(device.Threshold);

                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54807), ex.Message), StringTable.LookupString(54727), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Copies the form settings into a pocket transmitter.
        /// </summary>
        private void FetchDeviceState(string uploadPath, RelayChannel device)
        {
            // There is no Kind or null check before the getters run. Each getter's result is
            // written straight into the device in the order listed, so an exception partway
            // through leaves the earlier properties already changed.
            try
            {
                device.Turn = GetMicLevelXlr2();
                device.Drop = GetVolumeSideTone2();
                device.Kick = GetWListSelection();
                device.Lift = GetHeadphoneInitialLevel2();
                device.Spare = GetMicLevelHeadset2();
                device.Used = GetMicLevelInternal2();
                device.Index = GetDectRegion2();
                device.Depth = GetAutoLevelControl2();
                device.Trail = GetInputHpFilter2();
                device.Hold = GetInputEqPreset2();
                device.Reach = GetInputNoiseGate2();
                device.Skew = GetNoiseGateThreshold2();
                device.Gap = GetInputAutoEchoCanceller2();
                device.Pace = GetInputCompressor2();
                device.Run = GetNoiseSuppression2();
                device.Yaw = GetDucker2();
                device.Roll = GetOutputHpFilter2();
                // Rest is read through the output EQ preset getter, while the full loader above
                // shows Rest through SetEqPreset.
                device.Rest = GetOutputEqPreset2();
                device.Signature = GetLockPin2();
                device.Bound = GetButtonLock2();
                device.Margin = GetPowerLock2();
                device.Tolerance = GetChannelLock2();
                device.Window = GetMenuLock2();
                device.Ceiling = GetFunctionLock2();
                device.Floor = GetAutoPowerOff2();
                device.Pivot = GetLiftOffPowerState2();
                device.Bias = GetTalkbackActivation2();
                device.Ratio = GetTalkbackButtonFunction2();
                device.Anchor = GetMListSelection();
                device.Rank = GetKModeSelection();
                device.Surge = GetCuListSelection();
                device.Sway = GetCListSelection();
                device.Heave = GetAListSelection();
                device.Drift = GetYListSelection();
                device.Factor = GetDisplayBrightness2();
                device.Sample = GetDisplayDimLevel2();
                device.Stride = GetDisplayDimTime2();
                device.Extent = GetFirstToggle();
                // Gain is filled from the second toggle control, matching the SetSecondToggle call
                // in the full loader.
                device.Gain = GetSecondToggle();
                device.Stress = GetAudioQuality2();
                device.Shear = GetMicSource2();
                device.Delay = GetBluetooth2();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(54729) + ex.Message, StringTable.LookupString(54768), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows all settings of a pocket receiver in the form.
        /// </summary>
        private void LoadDeviceFormV2(string downloadPath, DimmerChannel device)
        {
            // The receiver loader uses the unsuffixed Write helpers and SetChannelName and
            // SetGroupId, so it targets a separate set of controls from the transmitter loader.
            try
            {
                // Only PocketReceiver devices are shown. Any other kind returns after the warning.
                if (device.Kind != DeviceType.PocketReceiver)
                {
                    MessageBox.Show(StringTable.LookupString(54778), StringTable.LookupString(54703), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // As with the transmitter, only Labels[0] is shown, and only when Labels is
                // non-empty.
                if (device.Labels.Length != 0)
                {
                    SetChannelName(device.Labels[0]);
                }

                if (device.Ordinals.Length != 0)
                {
                    SetGroupId(device.NextOrdinal(0));
                }

                WriteMicLevelXlr(device.Turn);
                WriteVolumeSideTone(device.Drop);
                WriteHeadphoneInitialLevel(device.Lift);
                WriteMicLevelInternal(device.Used);
                WriteMicLevelHeadset(device.Spare);
                WriteDectRegion(device.Index);
                WriteAutoLevelControl(device.Depth);
                WriteInputHpFilter(device.Trail);
                WriteInputEqPreset(device.Hold);
                // The noise gate is the one input setting here that goes through a Set helper
                // instead of a Write helper. FetchDeviceStateV2 reads it back with GetNoiseGate.
                SetNoiseGate(device.Reach);
                WriteNoiseGateThreshold(device.Skew);
                WriteInputAutoEchoCanceller(device.Gap);
                WriteNoiseSuppression(device.Run);
                WriteInputCompressor(device.Pace);
                WriteDucker(device.Yaw);
                WriteOutputHpFilter(device.Roll);
                WriteOutputEqPreset(device.Rest);
                WriteLockPin(device.Signature);
                WriteTalkbackButtonFunction(device.Ratio);
                WriteButtonLock(device.Bound);
                WritePowerLock(device.Margin);
                WriteChannelLock(device.Tolerance);
                WriteMenuLock(device.Window);
                WriteFunctionLock(device.Ceiling);
                WriteAutoPowerOff(device.Floor);
                WriteLiftOffPowerState(device.Pivot);
                WriteTalkbackActivation(device.Bias);
                WriteTalkbackButtonFunction(device.Ratio);
                WriteDisplayBrightness(device.Factor);
                WriteDisplayDimLevel(device.Sample);
                WriteDisplayDimTime(device.Stride);
                // The firmware, battery and charging details use label-setting helpers, and are
                // shown before the unit fields are filled.
                SetFirmwareVersionLabels(device.FullCode);
                SetBatteryLevelLabels(device.Threshold);
                SetBatteryHealthLabel(device.Span);
                SetChargingCyclesLabel(device.Offset);

                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                // Checksum 0 and 1 map to the off and on radios as in the transmitter loader.
                // Other values leave both unchecked.
                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54711), ex.Message), StringTable.LookupString(54617), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the basic settings of a pocket receiver in the form.
        /// </summary>
        private void LoadDeviceFormV2Brief(string downloadPath, DimmerChannel device)
        {
            // The brief receiver loader fills the unit fields before the firmware and battery
            // labels. A failure in either label helper still leaves the unit fields updated.
            try
            {
                if (device.Kind != DeviceType.PocketReceiver)
                {
                    MessageBox.Show(StringTable.LookupString(54627), StringTable.LookupString(54553), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (device.Labels.Length != 0)
                {
                    SetChannelName(device.Labels[0]);
                }

                if (device.Ordinals.Length != 0)
                {
                    SetGroupId(device.NextOrdinal(0));
                }

                // These unit text boxes are the same ones the transmitter and handheld loaders
                // write, so the last loader called decides what they show.
                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }

                SetFirmwareVersionLabels(device.FullCode);
                SetBatteryLevelLabels(device.Threshold);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54561), ex.Message), StringTable.LookupString(54476), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Copies the form settings into a pocket receiver.
        /// </summary>
        private void FetchDeviceStateV2(string uploadPath, DimmerChannel device)
        {
            // The receiver fetch copies fewer properties than the transmitter fetch: Kick, the
            // list selections, the toggles, Stress, Shear and Delay are not written. Those device
            // properties keep their current values.
            try
            {
                device.Turn = ReadMicLevelXlr();
                device.Lift = ReadHeadphoneInitialLevel();
                device.Spare = ReadMicLevelHeadset();
                device.Used = ReadMicLevelInternal();
                device.Drop = ReadVolumeSideTone();
                device.Index = ReadDectRegion();
                device.Depth = ReadAutoLevelControl();
                device.Trail = ReadInputHpFilter();
                device.Hold = ReadInputEqPreset();
                // Reach comes from GetNoiseGate, the counterpart of the SetNoiseGate call used
                // when loading.
                device.Reach = GetNoiseGate();
                device.Skew = ReadNoiseGateThreshold();
                device.Gap = ReadInputAutoEchoCanceller();
                device.Run = ReadNoiseSuppression();
                device.Pace = ReadInputCompressor();
                device.Yaw = ReadDucker();
                device.Roll = ReadOutputHpFilter();
                device.Rest = ReadOutputEqPreset();
                device.Signature = ReadLockPin();
                device.Bound = ReadButtonLock();
                device.Margin = ReadPowerLock();
                device.Tolerance = ReadChannelLock();
                device.Window = ReadMenuLock();
                device.Ceiling = ReadFunctionLock();
                device.Floor = ReadAutoPowerOff();
                device.Pivot = ReadLiftOffPowerState();
                device.Bias = ReadTalkbackActivation();
                device.Ratio = ReadTalkbackButtonFunction();
                device.Factor = ReadDisplayBrightness();
                device.Sample = ReadDisplayDimLevel();
                device.Stride = ReadDisplayDimTime();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(54486) + ex.Message, StringTable.LookupString(54520), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows all settings of a handheld device in the form.
        /// </summary>
        private void LoadDeviceFormV3(string downloadPath, CounterChannel device)
        {
            // The handheld loader uses unsuffixed Set helpers and SetChannelName2 and SetGroupId2,
            // a third set of controls beside the transmitter and receiver ones.
            try
            {
                // Only Handheld devices are shown. Other kinds return before any control changes.
                if (device.Kind != DeviceType.Handheld)
                {
                    MessageBox.Show(StringTable.LookupString(54402), StringTable.LookupString(54443), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (device.Labels.Length != 0)
                {
                    SetChannelName2(device.Labels[0]);
                }

                if (device.Ordinals.Length != 0)
                {
                    SetGroupId2(device.NextOrdinal(0));
                }

                SetMicLevelXlr(device.Turn);
                SetVolumeSideTone(device.Drop);
                SetHeadphoneInitialLevel(device.Lift);
                SetMicLevelInternal(device.Used);
                SetMicLevelHeadset(device.Spare);
                // Kick is shown through SetSelectedChannel, and FetchDeviceStateV3 reads it back
                // through GetSelectedChannel.
                SetSelectedChannel(device.Kick);
                SetDectRegion(device.Index);
                SetAutoLevelControl(device.Depth);
                SetInputHpFilter(device.Trail);
                SetInputEqPreset(device.Hold);
                SetInputNoiseGate(device.Reach);
                SetNoiseGateThreshold(device.Skew);
                SetInputAutoEchoCanceller(device.Gap);
                SetNoiseSuppression(device.Run);
                SetInputCompressor(device.Pace);
                SetDucker(device.Yaw);
                SetOutputHpFilter(device.Roll);
                SetOutputEqPreset(device.Rest);
                SetLockPin(device.Signature);
                SetTalkbackButtonFunction(device.Ratio);
                SetButtonLock(device.Bound);
                SetPowerLock(device.Margin);
                SetChannelLock(device.Tolerance);
                SetMenuLock(device.Window);
                SetFunctionLock(device.Ceiling);
                SetAutoPowerOff(device.Floor);
                SetLiftOffPowerState(device.Pivot);
                SetTalkbackActivation(device.Bias);
                SetTalkbackButtonFunction(device.Ratio);
                // The six list values Anchor, Rank, Surge, Sway, Heave and Drift go to the
                // primary, mode, secondary, tertiary, quaternary and quinary selection helpers, in
                // the same order FetchDeviceStateV3 reads them back.
                SetPrimarySelection(device.Anchor);
                SetModeSelection(device.Rank);
                SetSecondarySelection(device.Surge);
                SetTertiarySelection(device.Sway);
                SetQuaternarySelection(device.Heave);
                SetQuinarySelection(device.Drift);
                SetDisplayBrightness(device.Factor);
                SetDisplayDimLevel(device.Sample);
                SetDisplayDimTime(device.Stride);
                SetPrimaryFlag(device.Extent);
                SetSecondaryFlag(device.Gain);
                SetFirmwareVersion(device.FullCode);
                SetBatteryLevel(device.Threshold);
                SetBatteryHealth(device.Span);
                SetChargingCycles(device.Offset);

                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                // Checksum maps to the unit radios as in the other loaders: 0 checks off, 1 checks
                // on, and anything else leaves both unchecked.
                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }

                // Audio quality, mic source and Bluetooth come last, after the unit fields, as in
                // the transmitter loader.
                SetAudioQuality(device.Stress);
                SetMicSource(device.Shear);
                SetBluetooth(device.Delay);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54451), ex.Message), StringTable.LookupString(54355), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the basic settings of a handheld device in the form.
        /// </summary>
        private void LoadPocketDeviceForm(string downloadPath, CounterChannel device)
        {
            // This brief handheld loader fills the form through static PocketGUIData helpers, with
            // each target control passed in explicitly, instead of through the form's own setter
            // methods.
            try
            {
                // A non-Handheld device is reported and nothing is changed.
                if (device.Kind != DeviceType.Handheld)
                {
                    MessageBox.Show(StringTable.LookupString(54357), StringTable.LookupString(54281), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (device.Labels.Length != 0)
                {
                    // Only the first label is shown, written into channelNameBox.
                    PocketGUIData.SetGUI_ChannelName(channelNameBox, device.Labels[0]);
                }

                if (device.Ordinals.Length != 0)
                {
                    PocketGUIData.SetGUI_GroupID(groupIdBox, device.NextOrdinal(0));
                }

                // Only firmware and battery level are shown, in firmwareLabel and batteryLabel.
                PocketGUIData.SetGUI_FirmwareVersion(firmwareLabel, device.FullCode);
                PocketGUIData.SetGUI_BatteryLevel(batteryLabel, device.Threshold);

                UnitNameBox.Text = device.Tag;
                UnitExtraBox.Text = device.Version.ToString();

                // Same Checksum-to-radio mapping as the other loaders: 0 for off, 1 for on, and
                // neither for any other value.
                if (device.Checksum == 0)
                {
                    UnitOffRadio.Checked = true;
                }
                else
                {
                    UnitOffRadio.Checked = false;
                }

                if (device.Checksum == 1)
                {
                    UnitOnRadio.Checked = true;
                }
                else
                {
                    UnitOnRadio.Checked = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(StringTable.LookupString(54289), ex.Message), StringTable.LookupString(54330), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Copies the form settings into a handheld device.
        /// </summary>
        private void FetchDeviceStateV3(string uploadPath, CounterChannel device)
        {
            // Each handheld getter result is written into the device in order with no prior check.
            // An exception partway through leaves the earlier properties already changed.
            try
            {
                device.Turn = GetMicLevelXlr();
                device.Lift = GetHeadphoneInitialLevel();
                device.Spare = GetMicLevelHeadset();
                device.Used = GetMicLevelInternal();
                device.Drop = GetVolumeSideTone();
                device.Kick = GetSelectedChannel();
                device.Index = GetDectRegion();
                device.Depth = GetAutoLevelControl();
                device.Trail = GetInputHpFilter();
                device.Hold = GetInputEqPreset();
                device.Reach = GetInputNoiseGate();
                device.Skew = GetNoiseGateThreshold();
                device.Gap = GetInputAutoEchoCanceller();
                device.Run = GetNoiseSuppression();
                device.Pace = GetInputCompressor();
                device.Yaw = GetDucker();
                device.Roll = GetOutputHpFilter();
                device.Rest = GetOutputEqPreset();
                device.Signature = GetLockPin();
                device.Bound = GetButtonLock();
                device.Margin = GetPowerLock();
                device.Tolerance = GetChannelLock();
                device.Window = GetMenuLock();
                device.Ceiling = GetFunctionLock();
                device.Floor = GetAutoPowerOff();
                device.Pivot = GetLiftOffPowerState();
                device.Bias = GetTalkbackActivation();
                device.Ratio = GetTalkbackButtonFunction();
                // The selection getters map back to the same properties that LoadDeviceFormV3
                // displayed, so a load followed by a fetch carries these values through unchanged.
                device.Anchor = GetPrimarySelection();
                device.Rank = GetModeSelection();
                device.Surge = GetSecondarySelection();
                device.Sway = GetTertiarySelection();
                device.Heave = GetQuaternarySelection();
                device.Drift = GetQuinarySelection();
                device.Factor = GetDisplayBrightness();
                device.Sample = GetDisplayDimLevel();
                device.Stride = GetDisplayDimTime();
                device.Extent = GetPrimaryFlag();
                // Gain is filled from the secondary flag control, matching SetSecondaryFlag in the
                // loader.
                device.Gain = GetSecondaryFlag();
                device.Stress = GetAudioQuality();
                device.Shear = GetMicSource();
                device.Delay = GetBluetooth();
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(54332) + ex.Message, StringTable.LookupString(56284), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region Output Box
        /// <summary>
        /// Clears the output box.
        /// </summary>
        private void OnClearInputClicked(object sender, EventArgs e)
        {
            // Only the output box text is cleared; no device data is touched.
            outputBox.Text = "";
        }

        /// <summary>
        /// Passes the text of the output box on.
        /// </summary>
        private void OnTransmitClicked(object sender, EventArgs e)
        {
            try
            {
                // The whole output box text goes to AppUtils.TraceOutput in a single call. Any
                // exception from it is shown in a message box rather than raised.
                AppUtils.TraceOutput(outputBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.LookupString(56294) + ex.Message, StringTable.LookupString(56202), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region Battery Helper
        /// <summary>
        /// Transforms a battery percentage string to a level index.
        /// </summary>
        /// <returns>Level index that represents the percentage.</returns>
        private int MapPercentToLevel(string value, string modelNumber = "")
        {
            // retVal starts at 0, so an exception thrown before any assignment, such as a null
            // modelNumber failing in StartsWith, makes the method return 0 after the catch shows
            // its message.
            int retVal = 0;
            try
            {
                // The model checks run before the percentage text is read. A model matching one of
                // the three looked-up prefixes gets a fixed level, 10, 9 or 11, whatever value
                // holds.
                if (modelNumber.StartsWith(StringTable.LookupString(56204)))
                {
                    retVal = 10;
                    return retVal;
                }

                if (modelNumber.StartsWith(StringTable.LookupString(56212)))
                {
                    retVal = 9;
                    return retVal;
                }

                if (modelNumber.StartsWith(StringTable.LookupString(56220)))
                {
                    retVal = 11;
                    return retVal;
                }

                // Level 6 is the fallback for empty text, non-numeric text, and numbers outside 0
                // to 100.
                retVal = 6;

                // The looked-up substring is removed and surrounding whitespace trimmed before
                // parsing. A null value throws here, and the method then returns 6.
                value = value.Replace(StringTable.LookupString(56228), "").Trim();

                if (value != string.Empty)
                {
                    int batPerc;
                    // TryParse screens out non-numeric text such as "abc", which returns 6. The
                    // Convert call after it parses the same text again and gives the same number.
                    if (!Int32.TryParse(value, out batPerc))
                    {
                        retVal = 6;
                        return retVal;
                    }

                    batPerc = System.Convert.ToInt32(value);

                    // The bands are 0 to 5 for level 0, 6 to 25 for level 1, 26 to 49 for level 2,
                    // 50 to 74 for level 3, 75 to 89 for level 4, and 90 to 100 for level 5. For
                    // example, "30" gives 2 and "75" gives 4.
                    if (batPerc >= 0 && batPerc <= 5)
                    {
                        retVal = 0;
                    }
                    else if (batPerc > 5 && batPerc <= 25)
                    {
                        retVal = 1;
                    }
                    else if (batPerc > 25 && batPerc < 50)
                    {
                        retVal = 2;
                    }
                    else if (batPerc >= 50 && batPerc < 75)
                    {
                        retVal = 3;
                    }
                    else if (batPerc >= 75 && batPerc < 90)
                    {
                        retVal = 4;
                    }
                    else if (batPerc >= 90 && batPerc <= 100)
                    {
                        // A value such as 101 or -1 matches no band and keeps the fallback 6.
                        retVal = 5;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown, and the method still returns whatever retVal held when the
                // exception was thrown.
                MessageBox.Show(StringTable.LookupString(56234) + ex.Message, StringTable.LookupString(56132), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Every path that does not return early reaches this single return.
            return retVal;
        }
        #endregion
    }
}
