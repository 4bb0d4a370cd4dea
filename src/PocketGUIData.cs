/*
 * Moves device settings between Windows Forms controls and the plain values a configuration
 * structure holds, one GetGUI_ and SetGUI_ pair per setting, plus display-only setters for labels.
 * Check boxes carry 0 or 1, radio button groups carry a small code, and combo boxes carry either
 * the selected index, a scaled index, or the number parsed from the item text. The class keeps no
 * state of its own, so the caller owns the controls and must fill each combo box's Items before
 * calling a setter, because every setter checks against or searches those items. Most methods
 * report problems in a message box rather than throwing, and a failed get then returns 0.
 */
using System;
using System.Windows.Forms;

/*==============================================================================

DESCRIPTION:
	Various functions for easy data import/export by a GUI.
	This includes functions for transferring data between uniTE data structures
	and Windows forms components such as text boxes, check boxes and combo
	boxes.

	The high level data functions transfer settings between a Windows form GUI and
	the BOLT uniTE logical configuration data structure.

==============================================================================*/

namespace BoltConfig
{
    /// <summary>
    /// Static and field-free, so calls may come in any order and each call reads or writes only the
    /// controls passed to it.
    /// </summary>
    public static class PocketGUIData
    {
        #region Functions between GUI and uniTE data structures

        #region ChannelName
        /// <summary>
        /// The label overload shows the name read-only; the caller picks the overload by the
        /// control type it has on the form.
        /// </summary>
        public static void SetGUI_ChannelName(Label lbChannelName, string channelName)
        {
            lbChannelName.Text = channelName;
        }

        /// <summary>
        /// Replaces the whole contents of the box, so any unsaved user edit in it is lost.
        /// </summary>
        public static void SetGUI_ChannelName(TextBox tbChannelName, string channelName)
        {
            tbChannelName.Text = channelName;
        }
        #endregion

        #region GroupID
        /// <summary>
        /// Shown as plain decimal text, so a group ID of 513 appears as "513" with no padding or
        /// prefix.
        /// </summary>
        public static void SetGUI_GroupID(Label lbGroupID, UInt16 groupID)
        {
            lbGroupID.Text = groupID.ToString();
        }


        /// <summary>
        /// Same decimal formatting as the label overload; the user can edit the text afterwards,
        /// and nothing here parses it back.
        /// </summary>
        public static void SetGUI_GroupID(TextBox tbGroupID, UInt16 groupID)
        {
            tbGroupID.Text = groupID.ToString();
        }
        #endregion


        #region InputNoiseGate
        // Get input noise gate activation/deactivation from GUI data
        public static UInt16 GetGUI_InputNoiseGate(CheckBox ckbInputNoiseGate)
        {
            // Starts at 0 so that if the try block fails before assigning, the method still
            // returns "off".
            UInt16 retVal = 0;

            // The try only guards access to the control; with a null reference the access throws,
            // the catch shows the error, and the caller receives 0, which looks the same as an
            // unchecked box.
            try
            {
                // Checked maps to 1 and unchecked to 0; the indeterminate state of a three-state
                // box still counts as Checked in WinForms and so gives 1.
                if (ckbInputNoiseGate.Checked)
                    retVal = 1;
                else
                    retVal = 0;
            }
            catch (Exception e)
            {
                // Execution falls through to the return after the user dismisses the box, so the
                // caller is never told that an error happened.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set input noise gate activation/deactivation and show on GUI
        public static void SetGUI_InputNoiseGate(CheckBox ckbInputNoiseGate, UInt16 value)
        {
            // Only 1 ticks the box; 0 and every other value clear it without any message, so a
            // stored 2 is shown unticked and a later get turns it into 0.
            switch (value)
            {
                case (0):
                    // Setting Checked raises CheckedChanged only when the state actually changes,
                    // so handlers on the form may run from here.
                    ckbInputNoiseGate.Checked = false;
                    break;

                case (1):
                    ckbInputNoiseGate.Checked = true;
                    break;

                // Out-of-range values fall here silently, unlike the talkback setters further
                // down, which report them.
                default:
                    ckbInputNoiseGate.Checked = false;
                    break;
            }
        }

        #endregion

        #region InputAutoEchoCanceller
        // Get auto echo canceller algorithm - activation/deactivation - from GUI data
        public static UInt16 GetGUI_InputAutoEchoCanceller(CheckBox ckbInputAutoEchoCanceller)
        {
            // Same default-to-0 rule as the noise gate getter: a failure inside the try leaves 0
            // in place.
            UInt16 retVal = 0;

            try
            {
                // Ticked gives 1, unticked gives 0; no other value can come out of this method.
                if (ckbInputAutoEchoCanceller.Checked)
                    retVal = 1;
                else
                    retVal = 0;
            }
            catch (Exception e)
            {
                // The error text is shown and the method continues to return 0.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set auto echo canceller algorithm - activation/deactivation - and show on GUI
        public static void SetGUI_InputAutoEchoCanceller(CheckBox ckbInputAutoEchoCanceller, UInt16 value)
        {
            // Values other than 0 and 1 clear the box rather than being reported, so the round
            // trip for such a value ends at 0.
            switch (value)
            {
                case (0):
                    ckbInputAutoEchoCanceller.Checked = false;
                    break;

                case (1):
                    ckbInputAutoEchoCanceller.Checked = true;
                    break;

                default:
                    ckbInputAutoEchoCanceller.Checked = false;
                    break;
            }
        }

        #endregion

        #region LockPin
        // Get lock pin from GUI data
        public static string GetGUI_LockPin(TextBox tbLockPin)
        {
            // Returns the text exactly as typed, with no trimming, length or digit check, so any
            // validation of the pin belongs to the caller.
            return tbLockPin.Text;
        }

        // Set lock pin and show on GUI
        public static void SetGUI_LockPin(TextBox tbLockPin, string value)
        {
            // Overwrites the box with the given text; nothing here checks its length or
            // characters.
            tbLockPin.Text = value;
        }
        #endregion

        #region ButtonLock
        // Get button lock activation/deactivation from GUI data
        public static UInt16 GetGUI_ButtonLock(CheckBox ckbButtonLock)
        {
            // Unlike the noise gate and echo canceller getters, this one has no try block, so any
            // exception from the control reaches the caller instead of a message box.
            UInt16 retVal = 0;

            // Ticked yields 1, unticked yields 0.
            if (ckbButtonLock.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set button lock activation/deactivation and show on GUI
        public static void SetGUI_ButtonLock(CheckBox ckbButtonLock, UInt16 value)
        {
            // A value of 1 ticks the box and anything else, including values above 1, leaves it
            // clear.
            switch (value)
            {
                case (0):
                    ckbButtonLock.Checked = false;
                    break;

                case (1):
                    ckbButtonLock.Checked = true;
                    break;

                default:
                    ckbButtonLock.Checked = false;
                    break;
            }
        }
        #endregion

        #region PowerLock
        // Get power lock activation/deactivation from GUI data
        public static UInt16 GetGUI_PowerLock(CheckBox ckbPowerLock)
        {
            // Starts at 0, although both branches below overwrite it.
            UInt16 retVal = 0;

            // No exception handling here; a failure propagates to whoever called the getter.
            if (ckbPowerLock.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set power lock activation/deactivation and show on GUI
        public static void SetGUI_PowerLock(CheckBox ckbPowerLock, UInt16 value)
        {
            // Only 1 ticks the box; 0 and every unexpected value clear it with no message.
            switch (value)
            {
                case (0):
                    ckbPowerLock.Checked = false;
                    break;

                case (1):
                    ckbPowerLock.Checked = true;
                    break;

                default:
                    ckbPowerLock.Checked = false;
                    break;
            }
        }
        #endregion

        #region ChannelLock
        // Get channel lock activation/deactivation from GUI data
        public static UInt16 GetGUI_ChannelLock(CheckBox ckbChannelLock)
        {
            UInt16 retVal = 0;

            // Same 0/1 encoding as the other lock getters, and again with no try block around the
            // control access.
            if (ckbChannelLock.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set channel lock activation/deactivation and show on GUI
        public static void SetGUI_ChannelLock(CheckBox ckbChannelLock, UInt16 value)
        {
            // For example, value 5 clears the box, and reading it back then yields 0 rather than
            // 5.
            switch (value)
            {
                case (0):
                    ckbChannelLock.Checked = false;
                    break;

                case (1):
                    ckbChannelLock.Checked = true;
                    break;

                default:
                    ckbChannelLock.Checked = false;
                    break;
            }
        }
        #endregion

        #region MenuLock
        // Get menu lock activation/deactivation from GUI data
        public static UInt16 GetGUI_MenuLock(CheckBox ckbMenuLock)
        {
            UInt16 retVal = 0;

            // Ticked gives 1, otherwise 0; exceptions are not caught here.
            if (ckbMenuLock.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set menu lock activation/deactivation and show on GUI
        public static void SetGUI_MenuLock(CheckBox ckbMenuLock, UInt16 value)
        {
            // Only 1 sets the tick; all other values clear it silently.
            switch (value)
            {
                case (0):
                    ckbMenuLock.Checked = false;
                    break;

                case (1):
                    ckbMenuLock.Checked = true;
                    break;

                default:
                    ckbMenuLock.Checked = false;
                    break;
            }
        }
        #endregion

        #region FunctionLock
        // Get function lock activation/deactivation from GUI data
        public static UInt16 GetGUI_FunctionLock(CheckBox ckbFunctionLock)
        {
            UInt16 retVal = 0;

            // Same 0/1 mapping; exceptions from the control propagate to the caller.
            if (ckbFunctionLock.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set function lock activation/deactivation and show on GUI
        public static void SetGUI_FunctionLock(CheckBox ckbFunctionLock, UInt16 value)
        {
            // Only 1 ticks the box; an out-of-range value is treated as 0.
            switch (value)
            {
                case (0):
                    ckbFunctionLock.Checked = false;
                    break;

                case (1):
                    ckbFunctionLock.Checked = true;
                    break;

                default:
                    ckbFunctionLock.Checked = false;
                    break;
            }
        }
        #endregion

        #region AutoPowerOff
        // Get auto power off activation/deactivation from GUI data
        public static UInt16 GetGUI_AutoPowerOff(CheckBox ckbAutoPowerOff)
        {
            UInt16 retVal = 0;

            // Ticked gives 1 and unticked gives 0; there is no error handling around this access.
            if (ckbAutoPowerOff.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set auto power off activation/deactivation and show on GUI
        public static void SetGUI_AutoPowerOff(CheckBox ckbAutoPowerOff, UInt16 value)
        {
            // Any value other than 1 clears the box, with no message.
            switch (value)
            {
                case (0):
                    ckbAutoPowerOff.Checked = false;
                    break;

                case (1):
                    ckbAutoPowerOff.Checked = true;
                    break;

                default:
                    ckbAutoPowerOff.Checked = false;
                    break;
            }
        }
        #endregion

        #region LiftOffPowerState
        // Get lift off power stateactivation/deactivation from GUI data
        public static UInt16 GetGUI_LiftOffPowerState(CheckBox ckbLiftOffPowerState)
        {
            UInt16 retVal = 0;

            // The result is 1 when ticked and 0 otherwise; exceptions are not caught.
            if (ckbLiftOffPowerState.Checked)
                retVal = 1;
            else
                retVal = 0;

            return retVal;
        }


        // Set lift off power stateactivation/deactivation and show on GUI
        public static void SetGUI_LiftOffPowerState(CheckBox ckbLiftOffPowerState, UInt16 value)
        {
            // 1 ticks the box, while 0 and any other value clear it.
            switch (value)
            {
                case (0):
                    ckbLiftOffPowerState.Checked = false;
                    break;

                case (1):
                    ckbLiftOffPowerState.Checked = true;
                    break;

                default:
                    ckbLiftOffPowerState.Checked = false;
                    break;
            }
        }
        #endregion

        #region TalkbackActivation
        // Get TALKBACK activation alternative
        public static UInt16 GetGUI_TalkbackActivation(RadioButton rbTalkbackActivationOn, RadioButton rbTalkbackActivationOff, RadioButton rbTalkbackActivationRequest)
        {
            // The codes are Off = 0, On = 1 and Request = 2, which differs from the talkback
            // button function codes below, where 0 means Push.
            UInt16 retVal = 0;

            // Request is tested first, then On, then Off, so if more than one button reports
            // Checked (for example, buttons placed in different containers), the earlier test
            // wins: Request and On both checked gives 2.
            if (rbTalkbackActivationRequest.Checked)
                retVal = 2;
            else if (rbTalkbackActivationOn.Checked)
                retVal = 1;
            else if (rbTalkbackActivationOff.Checked)
                retVal = 0;
            else
            {
                // Reached when no button is checked, such as on a form where none has been
                // selected yet; the 0 returned is the same code as Off, so the caller cannot tell
                // the two apart.
                MessageBox.Show("TalkbackActivation - no valid GUI value obtained");
                retVal = 0;
            }

            return retVal;

        }


        // Set TALKBACK activation alternative and show on GUI
        public static void SetGUI_TalkbackActivation(RadioButton rbTalkbackActivationOn, RadioButton rbTalkbackActivationOff, RadioButton rbTalkbackActivationRequest, UInt16 value)
        {
            // Only the chosen button is set; the others are not cleared here and become unchecked
            // only through WinForms' automatic radio behaviour when the three share a parent and
            // have AutoCheck on.
            switch (value)
            {
                case (0):
                    rbTalkbackActivationOff.Checked = true;
                    break;

                case (1):
                    rbTalkbackActivationOn.Checked = true;
                    break;

                case (2):
                    rbTalkbackActivationRequest.Checked = true;
                    break;

                // An unknown code such as 3 shows its value in a message and leaves the current
                // selection untouched.
                default:
                    MessageBox.Show("TalkbackActivation value out of range: " + value.ToString());
                    break;
            }

        }
        #endregion

        #region TalkbackButtonFunction
        // Get talkback button function
        public static UInt16 GetGUI_TalkbackButtonFunction(RadioButton rbTalkbackButtonFunctionPush, RadioButton rbTalkbackButtonFunctionToggle, RadioButton rbTalkbackButtonFunctionOff)
        {
            // The codes are Push = 0, Toggle = 1 and Off = 2; note that Off is 2 here but 0 in the
            // talkback activation pair.
            UInt16 retVal = 0;

            // Push is tested first, so if several buttons are checked the lowest code wins.
            if (rbTalkbackButtonFunctionPush.Checked)
                retVal = 0;
            else if (rbTalkbackButtonFunctionToggle.Checked)
                retVal = 1;
            else if (rbTalkbackButtonFunctionOff.Checked)
                retVal = 2;
            else
            {
                // No button checked shows a message and returns 0, which is the same code as Push.
                MessageBox.Show("TalkbackButtonFunction value out of range");
                retVal = 0;
            }
            return retVal;
        }


        // Set talkback button function and show on GUI
        public static void SetGUI_TalkbackButtonFunction(RadioButton rbTalkbackButtonFunctionPush, RadioButton rbTalkbackButtonFunctionToggle, RadioButton rbTalkbackButtonFunctionOff, UInt16 value)
        {
            // Sets only the matching button to true and relies on sibling auto-unchecking to clear
            // the other two.
            switch (value)
            {
                case (0):
                    rbTalkbackButtonFunctionPush.Checked = true;
                    break;

                case (1):
                    rbTalkbackButtonFunctionToggle.Checked = true;
                    break;

                case (2):
                    rbTalkbackButtonFunctionOff.Checked = true;
                    break;

                // Out-of-range codes are reported with their value, and the buttons keep their
                // previous state.
                default:
                    MessageBox.Show("TalkbackButtonFunction value out of range: " + value.ToString());
                    break;

            }
        }
        #endregion

        #region FirmwareVersion
        public static void SetGUI_FirmwareVersion(Label lbFirmwareVersion, string value)
        {
            // Shows the string as given, with no formatting or prefix added.
            lbFirmwareVersion.Text = value;
        }
        #endregion

        #region BatteryLevel
        public static void SetGUI_BatteryLevel(Label lbBatteryLevel, UInt16 value)
        {
            // Appends a percent sign without clamping, so 75 shows "75%" and an out-of-range 150
            // would show "150%".
            lbBatteryLevel.Text = value.ToString() + "%";
        }
        #endregion

        #region BatteryHealth
        public static void SetGUI_BatteryHealth(Label lbBatteryHealth, UInt16 value)
        {
            // The label text is whatever DeviceRecord.FormatCount produces for the raw value; the
            // format is decided there, not here.
            lbBatteryHealth.Text = DeviceRecord.FormatCount(value);
        }
        #endregion

        #region ChargingCycles
        public static void SetGUI_ChargingCycles(Label lbChargingCycles, UInt16 value)
        {
            // Plain decimal count, so 312 cycles show as "312".
            lbChargingCycles.Text = value.ToString();
        }
        #endregion

        #region MicLevelXLR
        // Get microphone level XLR
        public static UInt16 GetGUI_MicLevelXLR(ComboBox cbMicLevelXLR)
        {
            // Defaults to 0 for both the nothing-selected case and the exception case.
            UInt16 retVal = 0;

            try
            {
                // SelectedIndex is -1 when nothing is selected; otherwise the item position itself
                // is the stored level, so the third item gives 2 and the list order defines the
                // encoding.
                if (cbMicLevelXLR.SelectedIndex != -1)
                    retVal = (UInt16)cbMicLevelXLR.SelectedIndex;
                else
                    MessageBox.Show("MicLevelXLR - no value is selected");
            }
            catch (Exception e)
            {
                // The exception text is shown and 0 is returned.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set microphone level XLR and show on GUI
        public static void SetGUI_MicLevelXLR(ComboBox cbMicLevelXLR, UInt16 level)
        {
            try
            {
                // The level must be below Items.Count, so with 5 items the values 0 to 4 are
                // accepted and 5 gives a message; Items must therefore be populated before this
                // call.
                if (level < cbMicLevelXLR.Items.Count && level >= 0)
                    cbMicLevelXLR.SelectedIndex = level;
                else
                    MessageBox.Show("SetGUI_InternalMicLevel: Value out of range: " + level.ToString());
            }
            catch (Exception e)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, so an exception thrown by a
                // handler on the form also lands here.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region HeadphoneInitialLevel
        /// <summary>
        /// Returns the selected position as the level, or 0 with a message when nothing is
        /// selected.
        /// </summary>
        public static UInt16 GetGUI_HeadphoneInitialLevel(ComboBox cbHeadphoneInitialLevel)
        {
            UInt16 retVal = 0;

            try
            {
                // The index maps directly to the value, so inserting or reordering items in the
                // combo box changes what is stored.
                if (cbHeadphoneInitialLevel.SelectedIndex != -1)
                    retVal = (UInt16)cbHeadphoneInitialLevel.SelectedIndex;
                else
                    MessageBox.Show("HeadphoneInitialLevel - no value is selected");
            }
            catch (Exception e)
            {
                // The error is reported and the default 0 is returned.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        /// <summary>
        /// Selects the item at position level after checking it against the current item count; an
        /// out-of-range value shows a message and keeps the previous selection.
        /// </summary>
        public static void SetGUI_HeadphoneInitialLevel(ComboBox cbHeadphoneInitialLevel, UInt16 level)
        {
            try
            {
                // For example, with 8 items a level of 7 selects the last item, while 8 is
                // rejected.
                if (level < cbHeadphoneInitialLevel.Items.Count && level >= 0)
                    cbHeadphoneInitialLevel.SelectedIndex = level;
                else
                    MessageBox.Show("SetGUI_HeadphoneInitialLevel: Value out of range: " + level.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region MicLevelHeadset
        /// <summary>
        /// Position-encoded like the other level getters: the first item gives 0, the second gives
        /// 1, and so on.
        /// </summary>
        public static UInt16 GetGUI_MicLevelHeadset(ComboBox cbMicLevelHeadset)
        {
            UInt16 retVal = 0;

            try
            {
                // -1 means no selection; that case shows a message and leaves the return value at
                // 0.
                if (cbMicLevelHeadset.SelectedIndex != -1)
                    retVal = (UInt16)cbMicLevelHeadset.SelectedIndex;
                else
                    MessageBox.Show("MicLevelHeadset - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        /// <summary>
        /// The inverse of the getter above: the level is used directly as the item position.
        /// </summary>
        public static void SetGUI_MicLevelHeadset(ComboBox cbMicLevelHeadset, UInt16 level)
        {
            try
            {
                // Guards against setting an index at or beyond Items.Count, which would otherwise
                // throw.
                if (level < cbMicLevelHeadset.Items.Count && level >= 0)
                    cbMicLevelHeadset.SelectedIndex = level;
                else
                    MessageBox.Show("SetGUI_HeadsetMicLevel: Value out of range: " + level.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region MicLevelInternal
        /// <summary>
        /// Index-based like the XLR and headset levels, so all three depend on their item lists
        /// being in level order.
        /// </summary>
        public static UInt16 GetGUI_MicLevelInternal(ComboBox cbMicLevelInternal)
        {
            UInt16 retVal = 0;

            try
            {
                // With nothing selected, a message is shown and 0 is returned.
                if (cbMicLevelInternal.SelectedIndex != -1)
                    retVal = (UInt16)cbMicLevelInternal.SelectedIndex;
                else
                    MessageBox.Show("MicLevelInternal - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        /// <summary>
        /// The level becomes the selected index; the combo box must already contain the items.
        /// </summary>
        public static void SetGUI_MicLevelInternal(ComboBox cbMicLevelInternal, UInt16 level)
        {
            try
            {
                // Rejects levels not below the item count and keeps the previous selection.
                if (level < cbMicLevelInternal.Items.Count && level >= 0)
                    cbMicLevelInternal.SelectedIndex = level;
                else
                    MessageBox.Show("SetGUI_InternalMicLevel: Value out of range: " + level.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region VolumeSideTone
        // Get side tone volume
        public static UInt16 GetGUI_VolumeSideTone(ComboBox cbVolumeSideTone)
        {
            // The side tone volume is the item position, with 0 for the first item.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected gives a message and 0.
                if (cbVolumeSideTone.SelectedIndex != -1)
                    retVal = (UInt16)cbVolumeSideTone.SelectedIndex;
                else
                    MessageBox.Show("VolumeSideTone - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set side tone volume and show on GUI
        public static void SetGUI_VolumeSideTone(ComboBox cbVolumeSideTone, UInt16 volume)
        {
            try
            {
                // A volume at or above the item count is reported and not applied.
                if (volume < cbVolumeSideTone.Items.Count && volume >= 0)
                    cbVolumeSideTone.SelectedIndex = volume;
                else
                    MessageBox.Show("SetGUI_SideToneVolume: Value out of range: " + volume.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region DisplayBrightness

        // Get display brightness
        public static UInt16 GetGUI_DisplayBrightness(ComboBox cbDisplayBrightness)
        {
            // 0 is the fallback for both error paths, a value that no valid selection can produce
            // here.
            UInt16 retVal = 0;


            try
            {
                // Brightness is derived from the position, not the text: (index + 1) * 10, so the
                // first item gives 10 and the fifth gives 50.
                if (cbDisplayBrightness.SelectedIndex != -1)
                    retVal = (UInt16)((cbDisplayBrightness.SelectedIndex + 1) * 10);
                else
                    MessageBox.Show("DisplayBrigthness - no value is selected");
            }
            catch (Exception e)
            {
                // A failure leaves the return value at 0.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        /// <summary>
        /// Finds the item by its text rather than by position, so getter and setter agree only when
        /// item i reads ((i + 1) * 10) followed by "%", for example "50%" at index 4.
        /// </summary>
        public static void SetGUI_DisplayBrightness(ComboBox cbDisplayBrightness, UInt16 value)
        {
            try
            {
                // Find the index of the item that correspond to the value
                Int32 turnOnDisplayOnTimeIndex = cbDisplayBrightness.Items.IndexOf(value.ToString() + "%");
                // IndexOf compares whole items, so 55 looks for "55%" and, not finding it, shows a
                // message and keeps the current selection.
                if (turnOnDisplayOnTimeIndex != -1)
                    cbDisplayBrightness.SelectedIndex = turnOnDisplayOnTimeIndex;
                else
                    MessageBox.Show("DisplayBrightness value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #region DisplayDimLevel
        // Get display dim level
        public static UInt16 GetGUI_DisplayDimLevel(ComboBox cbDisplayDimLevel)
        {
            // 0 is both the fallback and a legal result for the first item.
            UInt16 retVal = 0;

            try
            {
                // Dim level is index * 10, so the first item gives 0 and the fourth gives 30.
                if (cbDisplayDimLevel.SelectedIndex != -1)
                    retVal = (UInt16)(cbDisplayDimLevel.SelectedIndex * 10);
                else
                    MessageBox.Show("DisplayDimLevel - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        public static void SetGUI_DisplayDimLevel(ComboBox cbDisplayDimLevel, UInt16 value)
        {
            try
            {
                // Zero is handled separately because it selects the first item by position,
                // whatever that item's text is.
                switch (value)
                {
                    case (0):
                        {
                            Int32 turnOnDisplayOnTimeIndex = 0;
                            // Always index 0 for a dim level of 0, matching the getter, where
                            // index 0 gives 0.
                            cbDisplayDimLevel.SelectedIndex = turnOnDisplayOnTimeIndex;
                            break;
                        }

                    default:
                        {
                            // Other levels are matched by text with a percent sign, for example 40
                            // looks for "40%".
                            Int32 turnOnDisplayOnTimeIndex = cbDisplayDimLevel.Items.IndexOf(value.ToString() + "%");
                            // No match shows the value in a message and leaves the selection
                            // unchanged.
                            if (turnOnDisplayOnTimeIndex != -1)
                                cbDisplayDimLevel.SelectedIndex = turnOnDisplayOnTimeIndex;
                            else
                                MessageBox.Show("DisplayDimLevel value out of range: " + value.ToString());
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region DisplayDimTime
        // Get dim display - time
        public static UInt16 GetGUI_DisplayDimTime(ComboBox cbDisplayDimTime)
        {
            // The fallback 0 is also the result for the first item.
            UInt16 retVal = 0;

            try
            {
                // Dim time is index * 15, so index 4 gives 60; the item texts are not read here.
                if (cbDisplayDimTime.SelectedIndex != -1)
                    retVal = (UInt16)(cbDisplayDimTime.SelectedIndex * 15);
                else
                    MessageBox.Show("DisplayDimTime - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        public static void SetGUI_DisplayDimTime(ComboBox cbDisplayDimTime, UInt16 value)
        {
            try
            {
                switch (value)
                {
                    case (0):
                        {
                            // A time of 0 always selects the first item directly.
                            Int32 comboBoxIndex = 0;
                            cbDisplayDimTime.SelectedIndex = comboBoxIndex;
                            break;
                        }

                    default:
                        {
                            // Unlike the brightness and dim level setters, the lookup text has no
                            // percent sign: 45 looks for "45".
                            Int32 comboBoxIndex = cbDisplayDimTime.Items.IndexOf(value.ToString());
                            // Only an exact text match selects an item; otherwise a message
                            // reports the value.
                            if (comboBoxIndex != -1)
                                cbDisplayDimTime.SelectedIndex = comboBoxIndex;
                            else
                                MessageBox.Show("DisplayDimTime value out of range: " + value.ToString());
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #endregion

        #region TalkbackButtonFunction
        /// <summary>
        /// Combo box overload of the talkback button function: the selected position is returned as
        /// the code, which matches the radio button codes only if the items are ordered Push,
        /// Toggle, Off.
        /// </summary>
        public static UInt16 GetGUI_TalkbackButtonFunction(ComboBox cbTalkbackButtonFunction)
        {
            UInt16 retVal = 0;

            try
            {
                // Nothing selected shows a message and returns 0.
                if (cbTalkbackButtonFunction.SelectedIndex != -1)
                    retVal = (UInt16)cbTalkbackButtonFunction.SelectedIndex;
                else
                    MessageBox.Show("TalkbackButtonFunction - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        /// <summary>
        /// Uses the code directly as the item position, after checking it against the item count.
        /// </summary>
        public static void SetGUI_TalkbackButtonFunction(ComboBox cbTalkbackButtonFunction, UInt16 value)
        {
            try
            {
                // For example, with 3 items the codes 0 to 2 are accepted and 3 is reported.
                if (value < cbTalkbackButtonFunction.Items.Count && value >= 0)
                    cbTalkbackButtonFunction.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_TalkbackButtonFunction: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region Input Level Settings
        #region AutoLevelControl
        // Get automatic level control (ALC)
        public static UInt16 GetGUI_AutoLevelControl(ComboBox cbInputAutoLevelControl)
        {
            // The ALC setting is stored as the item position.
            UInt16 retVal = 0;

            try
            {
                // With no selection, a message is shown and 0 is returned.
                if (cbInputAutoLevelControl.SelectedIndex != -1)
                    retVal = (UInt16)cbInputAutoLevelControl.SelectedIndex;
                else
                    MessageBox.Show("AutoLevelControl - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set automatic level control (ALC) and show on GUI
        public static void SetGUI_AutoLevelControl(ComboBox cbInputAutoLevelControl, UInt16 value)
        {
            try
            {
                // A value at or beyond the item count is reported and not applied.
                if (value < cbInputAutoLevelControl.Items.Count && value >= 0)
                    cbInputAutoLevelControl.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_AutoLevelControl: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #region InputHPFilter
        // Get high pass filter for input channel
        public static UInt16 GetGUI_InputHPFilter(ComboBox cbInputHPFilter)
        {
            // Stays 0 if parsing below throws, which is the same as the first item's value.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected shows a message and returns 0.
                if (cbInputHPFilter.SelectedIndex != -1)
                {
                    // The first item always maps to 0 whatever it displays; every later item must
                    // display a bare number, since its text is parsed, for example "120" gives
                    // 120.
                    if (cbInputHPFilter.SelectedIndex == 0)
                        retVal = 0;
                    else
                        retVal = Convert.ToUInt16(cbInputHPFilter.SelectedItem.ToString());
                }
                else
                    MessageBox.Show("InputHPFilter - no value is selected");
            }
            catch (Exception e)
            {
                // Non-numeric item text throws FormatException and text above 65535 throws
                // OverflowException; both end here with 0 returned.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set high pass filter for input channel and show on GUI
        public static void SetGUI_InputHPFilter(ComboBox cbInputHPFilter, UInt16 value)
        {
            try
            {
                // Mirrors the getter: 0 goes to the first item by position, and other values go
                // through a text search.
                switch (value)
                {
                    case (0):
                        {
                            Int32 comboBoxIndex = 0;
                            // Index 0 stands for filter value 0, matching the getter's special
                            // case.
                            cbInputHPFilter.SelectedIndex = comboBoxIndex;
                            break;
                        }

                    default:
                        {
                            // The value is searched as plain decimal text, so 80 selects the item
                            // "80" if one exists.
                            Int32 comboBoxIndex = cbInputHPFilter.Items.IndexOf(value.ToString());
                            // No matching item shows a message and keeps the old selection.
                            if (comboBoxIndex != -1)
                                cbInputHPFilter.SelectedIndex = comboBoxIndex;
                            else
                                MessageBox.Show("InputHPFilter value out of range: " + value.ToString());
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region InputEQPreset
        // Get input EQ setting
        public static UInt16 GetGUI_InputEQPreset(ComboBox cbInputEQPreset)
        {
            // The EQ preset is the item position, not the item text.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected gives a message and the default 0.
                if (cbInputEQPreset.SelectedIndex != -1)
                    retVal = (UInt16)cbInputEQPreset.SelectedIndex;
                else
                    MessageBox.Show("InputEQPreset - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set input EQ setting and show on GUI
        public static void SetGUI_InputEQPreset(ComboBox cbInputEQPreset, UInt16 value)
        {
            try
            {
                // Presets not below the item count are reported and not applied.
                if (value < cbInputEQPreset.Items.Count && value >= 0)
                    cbInputEQPreset.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_InputEQPreset: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region NoiseGateThreshold
        // Get noise gate threshold from GUI data
        public static Int16 GetGUI_NoiseGateThreshold(ComboBox cbInputNoiseGateThreshold)
        {
            // Signed, because the threshold is parsed from the item text and may be negative.
            Int16 retVal = 0;

            try
            {
                // The value comes from the item text, not the index, so an item "-40" gives -40;
                // text with a unit or other characters throws and ends in the catch.
                if (cbInputNoiseGateThreshold.SelectedIndex != -1)
                    retVal = Convert.ToInt16(cbInputNoiseGateThreshold.SelectedItem.ToString());
                else
                    MessageBox.Show("NoiseGateThreshold - no value is selected");
            }
            catch (Exception e)
            {
                // On a parse failure the method returns 0, which may itself be a listed threshold.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set noise gate threshold and show on GUI
        public static void SetGUI_NoiseGateThreshold(ComboBox cbInputNoiseGateThreshold, Int16 value)
        {
            try
            {
                // Searches for the exact decimal text, for example -40 looks for "-40"; IndexOf
                // compares item objects, so this finds only string items with that content.
                Int32 index = cbInputNoiseGateThreshold.Items.IndexOf(value.ToString());
                // No match shows the value and leaves the selection unchanged.
                if (index != -1)
                    cbInputNoiseGateThreshold.SelectedIndex = index;
                else
                    MessageBox.Show("NoiseGateThreshold value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region NoiseSuppression
        // Get noise suppression level from GUI data
        public static UInt16 GetGUI_NoiseSuppression(ComboBox cbInputNoiseSuppression)
        {
            // Suppression level is the item position.
            UInt16 retVal = 0;

            try
            {
                // -1 means no selection, which gives a message and 0.
                if (cbInputNoiseSuppression.SelectedIndex != -1)
                    retVal = (UInt16)cbInputNoiseSuppression.SelectedIndex;
                else
                    MessageBox.Show("InputNoiseSuppression - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }

        // Set noise suppression level and show on GUI
        public static void SetGUI_NoiseSuppression(ComboBox cbInputNoiseSuppression, UInt16 value)
        {
            try
            {
                // A level must be below the item count to be applied.
                if (value < cbInputNoiseSuppression.Items.Count && value >= 0)
                    cbInputNoiseSuppression.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_NoiseSuppression: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region InputCompressor
        // Get input channel compressor setting
        public static UInt16 GetGUI_InputCompressor(ComboBox cbInputCompressor)
        {
            // The compressor setting is stored as the item position.
            UInt16 retVal = 0;

            try
            {
                // No selection shows a message and returns 0.
                if (cbInputCompressor.SelectedIndex != -1)
                    retVal = (UInt16)cbInputCompressor.SelectedIndex;
                else
                    MessageBox.Show("InputCompressor - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set input channel compressor and show on GUI
        public static void SetGUI_InputCompressor(ComboBox cbInputCompressor, UInt16 value)
        {
            try
            {
                // Out-of-range values are reported and the previous selection stays.
                if (value < cbInputCompressor.Items.Count && value >= 0)
                    cbInputCompressor.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_InputCompressor: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #region InputDucker
        // Get ducker setting
        public static UInt16 GetGUI_Ducker(ComboBox cbInputDucker)
        {
            // The ducker setting is the item position.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected gives a message and 0.
                if (cbInputDucker.SelectedIndex != -1)
                    retVal = (UInt16)cbInputDucker.SelectedIndex;
                else
                    MessageBox.Show("InputDucker - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;

        }


        // Set ducker setting and show on GUI
        public static void SetGUI_Ducker(ComboBox cbInputDucker, UInt16 value)
        {
            try
            {
                // The value is used as the index only when it is below Items.Count.
                if (value < cbInputDucker.Items.Count && value >= 0)
                    cbInputDucker.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_Ducker: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #endregion

        #region OutputHPFilter
        // Get low cut filter for the output channel
        public static UInt16 GetGUI_OutputHpFilter(ComboBox cbOutputHPFilter)
        {
            // 0 is returned if nothing is selected or parsing fails.
            UInt16 retVal = 0;

            try
            {
                if (cbOutputHPFilter.SelectedIndex != -1)
                {
                    // Two fixed positions come first: index 0 gives 0 and index 1 gives 30
                    // regardless of their text; from index 2 on, the item text must be a bare
                    // number, for example "150" gives 150.
                    if (cbOutputHPFilter.SelectedIndex == 0)
                        retVal = 0;
                    else if (cbOutputHPFilter.SelectedIndex == 1)
                        retVal = 30;
                    else
                        retVal = Convert.ToUInt16(cbOutputHPFilter.SelectedItem.ToString());
                }
                else
                    MessageBox.Show("OutputHPFilter - no value is selected");
            }
            catch (Exception e)
            {
                // A FormatException or OverflowException from parsing ends here, and 0 is
                // returned.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set low cut filter for the output channel and show on GUI
        public static void SetGUI_OutputHpFilter(ComboBox cbOutputHPFilter, UInt16 value)
        {
            try
            {
                // The inverse of the getter: 0 and 30 go to fixed positions and all other values
                // go through a text search.
                switch (value)
                {
                    case (0):
                        {
                            Int32 comboBoxIndex = 0;
                            cbOutputHPFilter.SelectedIndex = comboBoxIndex;
                            break;
                        }

                    case (30):
                        {
                            Int32 comboBoxIndex = 1;
                            // Position 1 always stands for 30, matching the getter's fixed
                            // mapping.
                            cbOutputHPFilter.SelectedIndex = comboBoxIndex;
                            break;
                        }

                    default:
                        {
                            // For example, 150 looks for the item "150".
                            Int32 comboBoxIndex = cbOutputHPFilter.Items.IndexOf(value.ToString());
                            // With no matching text, the value is reported and the selection stays
                            // as it was.
                            if (comboBoxIndex != -1)
                                cbOutputHPFilter.SelectedIndex = comboBoxIndex;
                            else
                                MessageBox.Show("OutputHPFilter value out of range: " + value.ToString());
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region OutputEQPreset
        // Get output EQ setting
        public static UInt16 GetGUI_OutputEQPreset(ComboBox cbOutputEQPreset)
        {
            // The output EQ preset is stored as the item position.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected gives a message and 0.
                if (cbOutputEQPreset.SelectedIndex != -1)
                    retVal = (UInt16)cbOutputEQPreset.SelectedIndex;
                else
                    MessageBox.Show("OutputEQPreset - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set output EQ setting and show on GUI
        public static void SetGUI_OutputEQPreset(ComboBox cbOutputEQPreset, UInt16 value)
        {
            try
            {
                // Applied only if the preset is below the item count.
                if (value < cbOutputEQPreset.Items.Count && value >= 0)
                    cbOutputEQPreset.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_OutputEQPreset: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region  AudioQuality
        // Get codec mode
        public static UInt16 GetGUI_AudioQuality(ComboBox cbAudioQuality)
        {
            // The selected position is the stored audio quality code.
            UInt16 retVal = 0;

            try
            {
                // No selection shows a message and returns 0.
                if (cbAudioQuality.SelectedIndex != -1)
                    retVal = (UInt16)cbAudioQuality.SelectedIndex;
                else
                    MessageBox.Show("Codec Mode - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set codec mode and show on GUI
        public static void SetGUI_AudioQuality(ComboBox cbAudioQuality, UInt16 value)
        {
            try
            {
                // Codes at or beyond the item count are reported and not applied.
                if (value < cbAudioQuality.Items.Count && value >= 0)
                    cbAudioQuality.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_AudioQuality: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region MicSource
        // Get microphone source mode
        public static UInt16 GetGUI_MicSource(ComboBox cbMicSource)
        {
            // The microphone source is the item position.
            UInt16 retVal = 0;

            try
            {
                // Nothing selected gives a message and the default 0.
                if (cbMicSource.SelectedIndex != -1)
                    retVal = (UInt16)cbMicSource.SelectedIndex;
                else
                    MessageBox.Show("Mic Source - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set microphone source mode and show on GUI
        public static void SetGUI_MicSource(ComboBox cbMicSource, UInt16 value)
        {
            try
            {
                // The code becomes the selected index only when it is within the item count.
                if (value < cbMicSource.Items.Count && value >= 0)
                    cbMicSource.SelectedIndex = value;
                else
                    MessageBox.Show("SetGUI_MicSource: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion

        #region Bluetooth
        // Get Bluetooth setting
        public static UInt16 GetGUI_Bluetooth(ComboBox cbBluetooth)
        {
            // The Bluetooth setting is the item position.
            UInt16 retVal = 0;

            try
            {
                // No selection shows a message and returns 0.
                if (cbBluetooth.SelectedIndex != -1)
                    retVal = (UInt16)cbBluetooth.SelectedIndex;
                else
                    MessageBox.Show("Bluetooth - no value is selected");
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set Bluetooth setting and show on GUI
        public static void SetGUI_Bluetooth(ComboBox cbBluetooth, UInt16 value)
        {
            try
            {
                // Values not below Items.Count are reported and ignored.
                if (value < cbBluetooth.Items.Count && value >= 0)
                    cbBluetooth.SelectedIndex = value;
                else
                    MessageBox.Show("Bluetooth: Value out of range: " + value.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion


        #region DectRegion

        // Get DECT region
        public static UInt16 GetGUI_DectRegion(ComboBox cbDectRegion)
        {
            // Stays 0 for no selection, for an index above 2 and for an exception, so all of these
            // read the same as the first region.
            UInt16 retVal = 0;

            try
            {
                if (cbDectRegion.SelectedIndex != -1)
                {


                    // Positions 0 and 1 map to themselves and position 2 maps to 11, so the stored
                    // region codes are 0, 1 and 11 rather than consecutive numbers.
                    if (cbDectRegion.SelectedIndex < 2)
                        retVal = (UInt16)cbDectRegion.SelectedIndex;                // Alternative 0 and 1
                    else if (cbDectRegion.SelectedIndex == 2)
                        retVal = 11;                                                 // Alternative 2 ==> Value 11
                    else
                        MessageBox.Show("DectRegion - uniTE Manager GUI value out of range: " + cbDectRegion.SelectedIndex.ToString() + ", expected values: 0-2");
                }
                else
                    MessageBox.Show("DectRegion - no value is selected");
            }
            catch (Exception e)
            {
                // An exception is reported and the default 0 is returned.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }


        // Set DECT region and show on GUI
        public static void SetGUI_DectRegion(ComboBox cbDectRegion, UInt16 DectRegion)
        {
            
            try
            {
                // Region codes map to positions: 0 and 1 directly, and both 10 and 11 to position
                // 2, so a stored 10 is shown at position 2 and read back by the getter as 11.
                switch (DectRegion)
                {
                    case (0):
                        // The cast is safe here because the case guarantees a value of 0 or 1.
                        cbDectRegion.SelectedIndex = (Int32)DectRegion;
                        break;

                    case (1):
                        cbDectRegion.SelectedIndex = (Int32)DectRegion;
                        break;

                    case (10):
                        // 10 shares position 2 with 11.
                        cbDectRegion.SelectedIndex = 2;
                        break;

                    case (11):
                        cbDectRegion.SelectedIndex = 2;
                        break;

                    // Any other code, such as 2 or 12, shows a message without the value and
                    // leaves the selection unchanged.
                    default:
                        MessageBox.Show("SetGUI_DectRegion: value out of range");
                        break;
                }

            }
            catch (Exception e)
            {
                // Exceptions thrown by SelectedIndexChanged handlers during the assignments above
                // are also reported here.
                MessageBox.Show("uniTE Manager Exception, logical configuration settings.\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); ;
            }

        }
        #endregion

        #endregion
    }
}
