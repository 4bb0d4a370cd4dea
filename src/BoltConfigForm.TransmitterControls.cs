/*
 * Fills the device and receiver list views with 800 generated rows each, times every fill and
 * shows the elapsed seconds in a message box, and moves selected receiver rows into a second list.
 * It also hooks hover tooltips onto the controls under a given control, and rebuilds the popup
 * tooltip from the designer tooltip's timing. Most of the code is getter and setter pairs that
 * turn one transmitter setting into a control's state and back. Toggle checkboxes map to 0 or 1,
 * and combo boxes use their selected index as the value, except kModeComboBox, which has its own
 * mapping. The remaining pairs pass the control to a static PocketGUIData helper, and failures are
 * shown with MessageBox instead of being thrown, after which the combo getters return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BoltConfig
{
    public partial class BoltConfigForm : Form
    {
        /// <summary>
        /// Handler that replaces all of deviceList with 800 generated rows, counts its own runs in
        /// pollCount, and reports the count and the elapsed time. Rows are built in a list first
        /// and inserted with one AddRange, so the view takes them in a single batch rather than 800
        /// separate adds.
        /// </summary>
        private void RebuildDeviceList(object sender, EventArgs e)
        {
            // Start timestamp. dh2 is taken only after AddRange, so the measured span covers
            // building the rows, clearing the view and inserting.
            DateTime dh1 = DateTime.Now;
            // pollCount is a form field kept across calls, and resultBox shows it, so each run
            // raises the displayed number by one.
            pollCount = pollCount + 1;

            List<ListViewItem> l1 = new List<ListViewItem>();
            for (int u = 0; u < 800; u++)
            {
                // Row text is the fixed prefix plus the loop index, e.g. index 42 gives
                // SNQ_ROOM42; ImageKey picks the icon by key from the view's image list.
                ListViewItem sssd = new ListViewItem("SNQ_ROOM" + u.ToString());
                sssd.ImageKey = "light";
                // The first subitem holds the index and also gets the index as its Name, so row
                // 42's subitem can be looked up by the key "42".
                sssd.SubItems.Add(u.ToString()).Name = u.ToString();
                // The other five subitems are the same constants for every row, so each row ends
                // up with its text plus six subitems.
                sssd.SubItems.Add("接收器");
                sssd.SubItems.Add("右声道");
                sssd.SubItems.Add("新扫");
                sssd.SubItems.Add("新扫");
                sssd.SubItems.Add("1");
                l1.Add(sssd);
            }
            // Clearing before AddRange keeps the view at exactly 800 rows however often the
            // handler runs.
            deviceList.Items.Clear();
            deviceList.Items.AddRange(l1.ToArray());

            resultBox.Text = pollCount.ToString();
            TimeSpan dh2 = DateTime.Now - dh1;
            // TotalSeconds is a double, so the message shows fractional seconds formatted by the
            // current culture.
            MessageBox.Show("扫描800设备耗时" + dh2.TotalSeconds.ToString());
        }

        /// <summary>
        /// Handler that empties ReceiverList, TransmitterList and ReceiverSelection, refills only
        /// ReceiverList with 800 rows, and reports the elapsed time. Any exception is shown in an
        /// error box and does not reach the caller.
        /// </summary>
        private void LoadChannelItems(object sender, EventArgs e)
        {
            try
            {
                DateTime dh = DateTime.Now;
                // Because all three lists are cleared, rows that MoveSelectedItems had put in
                // ReceiverSelection are dropped too, and TransmitterList stays empty afterwards.
                ReceiverList.Items.Clear();
                TransmitterList.Items.Clear();
                ReceiverSelection.Items.Clear();
                List<ListViewItem> lisu = new List<ListViewItem>();
                for (int i = 0; i < 800; i++)
                {
                    // Each row is the prefix plus the index, from 站点_0 to 站点_799, with one
                    // constant subitem.
                    ListViewItem hnc = new ListViewItem("站点_" + i.ToString());
                    hnc.SubItems.Add("信号");
                    lisu.Add(hnc);
                }
                ReceiverList.Items.AddRange(lisu.ToArray());

                TimeSpan dh2 = DateTime.Now - dh;
                MessageBox.Show("扫描800设备耗时" + dh2.TotalSeconds.ToString());
            }
            catch (Exception E)
            {
                MessageBox.Show("E:" + E.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves the rows selected in ReceiverList into ReceiverSelection, in the order of the
        /// selection collection, and times the move.
        /// </summary>
        private void MoveSelectedItems(object sender, EventArgs e)
        {
            try
            {
                DateTime dh = DateTime.Now;
                // The selection is copied into an array first because removing rows from
                // ReceiverList changes SelectedItems, and removing while iterating that live
                // collection would skip entries or fail.
                ListViewItem[] swet = new ListViewItem[ReceiverList.SelectedItems.Count];
                ReceiverList.SelectedItems.CopyTo(swet, 0);
                // Each item must leave ReceiverList before it is added to the other view, since a
                // ListViewItem can belong to only one ListView and adding one still owned
                // elsewhere throws.
                foreach (ListViewItem item in swet)
                {
                    ReceiverList.Items.Remove(item);
                }
                // With nothing selected the array is empty, so no rows move, but the timing
                // message still appears.
                ReceiverSelection.Items.AddRange(swet.ToArray<ListViewItem>());

                TimeSpan dh2 = DateTime.Now - dh;
                MessageBox.Show("移到通讯录,耗时" + dh2.TotalSeconds.ToString());
            }
            catch (Exception E)
            {
                MessageBox.Show("E:" + E.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handler that appends 800 rows to deviceList2 and shows a status label with the number
        /// added by this call. It does not clear the view first, so each run adds another 800 rows
        /// to those already there.
        /// </summary>
        private void PopulateVoiceList(object sender, EventArgs e)
        {
            DateTime dh = DateTime.Now;
            List<ListViewItem> items = new List<ListViewItem>();
            int count = 0;
            for (int i = 0; i < 800; i++)
            {
                // Item text is the name of the Devices.DeviceType enum member and is the same on
                // every row. The icon key and the constant columns come from
                // ResourceStrings.LookupString by numeric id.
                ListViewItem item = new ListViewItem(Devices.DeviceType.PocketReceiver.ToString());
                item.ImageKey = ResourceStrings.LookupString(141774);
                // The second column is a looked-up prefix joined with the index, and the index
                // also appears alone as the fourth subitem.
                item.SubItems.Add(ResourceStrings.LookupString(141785) + i.ToString());
                item.SubItems.Add(ResourceStrings.LookupString(141792));
                item.SubItems.Add(ResourceStrings.LookupString(141814));
                item.SubItems.Add(i.ToString());
                item.SubItems.Add(ResourceStrings.LookupString(141812));
                // count rises once per row, so after the loop it is 800 and the check below always
                // passes; the label then shows the looked-up prefix followed by 800.
                count++;
                items.Add(item);
            }
            deviceList2.Items.AddRange(items.ToArray());
            if (count > 0)
            {
                pocketReceiverStatus.Text = ResourceStrings.LookupString(141823) + count.ToString();
                pocketReceiverStatus.Visible = true;
            }

            TimeSpan dh2 = DateTime.Now - dh;
            // The elapsed time runs from the start of the handler and so includes row creation,
            // insertion and the label update.
            MessageBox.Show(ResourceStrings.LookupString(141700) + dh2.TotalSeconds.ToString());
        }

        /// <summary>
        /// Walks the controls under control depth first. For each one with tooltip text registered
        /// in toolTip, it subscribes MouseHover to a ToolTipContext made for that control. A null
        /// argument returns at once, and the control passed in is never checked itself, only its
        /// descendants.
        /// </summary>
        private void AttachTooltipHandlers(Control control)
        {
            try
            {
                if (control == null)
                {
                    return;
                }

                string toolTip;
                foreach (Control controlAsWindowComponent in control.Controls)
                {
                    // A new context for each control binds the handler to that control as Anchor
                    // and to this form as Owner, so hovering one control never uses another
                    // control's context.
                    ToolTipContext context = new ToolTipContext();
                    context.Owner = this;
                    context.Anchor = controlAsWindowComponent;
                    // GetToolTip returns the text stored for that control in the form's toolTip
                    // component, and the empty-string check below skips controls that have none.
                    toolTip = this.toolTip.GetToolTip(context.Anchor);

                    // if the control has a tool tip, show it on hover
                    if (toolTip != null && !String.IsNullOrEmpty(toolTip))
                    {
                        // Subscriptions add up. Running this method twice over the same tree
                        // attaches a second handler to each control, and both then run on every
                        // hover.
                        context.Anchor.MouseHover += new EventHandler(context.ShowToolTip);
                    }

                    // call the function again recursively to handle all controls
                    if (context.Anchor.HasChildren)
                    {
                        // Each recursive call has its own try block. An exception inside one
                        // subtree is shown and ends the walk of that subtree only, while the loop
                        // here goes on with the next sibling.
                        this.AttachTooltipHandlers(context.Anchor);
                    }
                }
            }
            catch (Exception E)
            {
                MessageBox.Show("E:" + E.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves tooltip display from the designer's toolTip to a new popupToolTip with the same
        /// timing. Setting Active to false stops toolTip from popping up by itself, but it keeps
        /// the per-control texts that AttachTooltipHandlers reads with GetToolTip.
        /// </summary>
        private void ResetToolTip()
        {
            try
            {
                this.toolTip.Active = false;
                // Each call assigns a new instance to popupToolTip, and the field no longer refers
                // to the earlier one.
                this.popupToolTip = new ToolTip();
                // The three delays and ShowAlways are copied so hovering behaves as configured on
                // toolTip.
                this.popupToolTip.InitialDelay = this.toolTip.InitialDelay;
                this.popupToolTip.ReshowDelay = this.toolTip.ReshowDelay;
                this.popupToolTip.AutoPopDelay = this.toolTip.AutoPopDelay;
                this.popupToolTip.ShowAlways = this.toolTip.ShowAlways;
                this.popupToolTip.Active = true;
            }
            catch (Exception E)
            {
                MessageBox.Show("E:" + E.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>设置名称(Set channelname)</summary>
        private void SetChannelName3(string channelname)
        {
            // The same name is written to two controls, so both show one value after the call.
            PocketGUIData.SetGUI_ChannelName(channelNameBox, channelname);
            PocketGUIData.SetGUI_ChannelName(TransmitterAddressBox, channelname);
        }

        /// <summary>设置组号(Set channelgroud)</summary>
        private void SetGroupId3(ushort channelgroupid)
        {
            // The group id follows the same pattern, and both boxes receive the same value.
            PocketGUIData.SetGUI_GroupID(groupIdBox, channelgroupid);
            PocketGUIData.SetGUI_GroupID(TransmitterIdBox, channelgroupid);
        }

        /// <summary>
        /// Turns the first toggle checkbox into a flag: checked gives 1, unchecked gives 0.
        /// </summary>
        private ushort GetFirstToggle()
        {
            ushort StereoChannelbit = 0;
            if (firstToggleCheckBox.Checked == true)
            {
                StereoChannelbit = 1;
            }
            else
            {
                StereoChannelbit = 0;
            }
            return StereoChannelbit;
        }

        private void SetFirstToggle(ushort stereo)
        {
            // Only exactly 1 checks the box, and 0 or any other value such as 2 clears it. A value
            // of 2 therefore comes back as 0 from GetFirstToggle.
            if (stereo == 1)
            {
                firstToggleCheckBox.Checked = true;
            }
            else
            {
                firstToggleCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Turns the second toggle checkbox into a 0 or 1 flag, in the same way as GetFirstToggle.
        /// </summary>
        private ushort GetSecondToggle()
        {
            ushort lineInmicd = 0;
            if (secondToggleCheckBox.Checked == true)
            {
                lineInmicd = 1;
            }
            else
            {
                lineInmicd = 0;
            }
            return lineInmicd;
        }

        private void SetSecondToggle(ushort lineInmicd)
        {
            // Same rule as SetFirstToggle: only 1 checks the box, and every other value clears it.
            if (lineInmicd == 1)
            {
                secondToggleCheckBox.Checked = true;
            }
            else
            {
                secondToggleCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Returns the selected index of wListComboBox as the setting value, so the order of the
        /// combo's items defines the numbers. With nothing selected it shows a message and returns
        /// 0, the same value the first item gives.
        /// </summary>
        private ushort GetWListSelection()
        {
            ushort selectmode = 0;
            try
            {
                // SelectedIndex is -1 when nothing is selected. Any other index is non-negative,
                // so the cast to ushort keeps it unchanged.
                if (wListComboBox.SelectedIndex != -1)
                {
                    selectmode = (ushort)wListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show("选项为空！");
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(141615) + E.Message, ResourceStrings.LookupString(141521), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return selectmode;
        }

        /// <summary>
        /// Selects the item whose index equals selectmode. Since a ushort cannot be negative, only
        /// the upper bound is checked: with three items, 0 to 2 are accepted, and 3 shows a message
        /// and leaves the current selection as it was.
        /// </summary>
        private void SetWListSelection(ushort selectmode)
        {
            try
            {
                if (selectmode < wListComboBox.Items.Count)
                {
                    wListComboBox.SelectedIndex = (int)selectmode;
                }
                else
                {
                    MessageBox.Show("选择模式是无效输入" + selectmode.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show("选择模式出错:" + E.Message, "异常:", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same index-as-value rule for mListComboBox. An empty selection shows a message and
        /// returns 0.
        /// </summary>
        private ushort GetMListSelection()
        {
            ushort micDoption = 0;
            try
            {
                if (mListComboBox.SelectedIndex != -1)
                {
                    micDoption = (ushort)mListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show("禁止选择为空！");
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(141439) + E.Message, ResourceStrings.LookupString(141342), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return micDoption;
        }

        /// <summary>
        /// Inverse of GetMListSelection. A value at or above the item count is rejected with a
        /// message, and the selection stays unchanged.
        /// </summary>
        private void SetMListSelection(ushort micDoption)
        {
            try
            {
                if (micDoption < mListComboBox.Items.Count)
                {
                    mListComboBox.SelectedIndex = (int)micDoption;
                }
                else
                {
                    MessageBox.Show("禁止选择(MIC降噪)是无效输入" + micDoption.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(143327) + E.Message, ResourceStrings.LookupString(143358), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps the kModeComboBox position to a stored value that differs from the index: item 0
        /// gives 255, item 1 gives 0 and item 2 gives 1. No selection, or any index above 2, shows
        /// a message and returns 0, which is also what item 1 returns.
        /// </summary>
        private ushort GetKModeSelection()
        {
            ushort standbypower = 0;
            try
            {
                if (kModeComboBox.SelectedIndex == -1)
                {
                    MessageBox.Show("待机功率选项为空！");
                }
                else if (kModeComboBox.SelectedIndex == 0)
                {
                    standbypower = 255;
                }
                else if (kModeComboBox.SelectedIndex == 1)
                {
                    standbypower = 0;
                }
                else if (kModeComboBox.SelectedIndex == 2)
                {
                    standbypower = 1;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(143291));
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(143105) + E.Message, ResourceStrings.LookupString(143136), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return standbypower;
        }

        /// <summary>
        /// Inverse of GetKModeSelection: 255 selects item 0, 0 selects item 1, and 1 selects item
        /// 2. Any other value, e.g. 2, shows a message and keeps the current selection, so only
        /// these three values survive a round trip.
        /// </summary>
        private void SetKModeSelection(ushort milliwatt)
        {
            try
            {
                // A change to this mapping has to be made in GetKModeSelection as well, or reading
                // back a setting would return a different number than was written.
                if (milliwatt == 255)
                {
                    kModeComboBox.SelectedIndex = 0;
                }
                else if (milliwatt == 0)
                {
                    kModeComboBox.SelectedIndex = 1;
                }
                else if (milliwatt == 1)
                {
                    kModeComboBox.SelectedIndex = 2;
                }
                else
                {
                    MessageBox.Show("待机功率是无效输入" + milliwatt.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(143073) + E.Message, ResourceStrings.LookupString(142976), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Index-as-value getter for cuListComboBox. An empty selection shows a message and returns
        /// 0.
        /// </summary>
        private ushort GetCuListSelection()
        {
            ushort autopower = 0;
            try
            {
                if (cuListComboBox.SelectedIndex != -1)
                {
                    autopower = (ushort)cuListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show("自动待机选项为空！");
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142925) + E.Message, ResourceStrings.LookupString(142964), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return autopower;
        }

        /// <summary>
        /// Accepts only indexes below cuListComboBox's item count, and anything else is reported
        /// and ignored.
        /// </summary>
        private void SetCuListSelection(ushort choise)
        {
            try
            {
                if (choise < cuListComboBox.Items.Count)
                {
                    cuListComboBox.SelectedIndex = (int)choise;
                }
                else
                {
                    MessageBox.Show("自动待机值是无效输入" + choise.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142789) + E.Message, ResourceStrings.LookupString(142828), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Index-as-value getter for cListComboBox, with the same empty-selection fallback to 0.
        /// </summary>
        private ushort GetCListSelection()
        {
            ushort powersavingmode = 0;
            try
            {
                if (cListComboBox.SelectedIndex != -1)
                {
                    powersavingmode = (ushort)cListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show("待机状态选项为空！");
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142783) + E.Message, ResourceStrings.LookupString(142693), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return powersavingmode;
        }

        /// <summary>
        /// Range check against cListComboBox's item count, as in the other combo setters.
        /// </summary>
        private void SetCListSelection(ushort choise)
        {
            try
            {
                if (choise < cListComboBox.Items.Count)
                {
                    cListComboBox.SelectedIndex = (int)choise;
                }
                else
                {
                    MessageBox.Show("待机状态是无效输入" + choise.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142644) + E.Message, ResourceStrings.LookupString(142562), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Index-as-value getter for aListComboBox. Its empty-selection message comes from
        /// ResourceStrings rather than a literal.
        /// </summary>
        private ushort GetAListSelection()
        {
            ushort selection = 0;
            try
            {
                if (aListComboBox.SelectedIndex != -1)
                {
                    selection = (ushort)aListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(142564));
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142517) + E.Message, ResourceStrings.LookupString(142439), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return selection;
        }

        /// <summary>
        /// Selects the matching aListComboBox item, or shows a looked-up message followed by the
        /// rejected value.
        /// </summary>
        private void SetAListSelection(ushort selection)
        {
            try
            {
                if (selection < aListComboBox.Items.Count)
                {
                    aListComboBox.SelectedIndex = (int)selection;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(142441) + selection.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(142398) + E.Message, ResourceStrings.LookupString(152552), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Index-as-value getter for yListComboBox, returning 0 after a message when nothing is
        /// selected.
        /// </summary>
        private ushort GetYListSelection()
        {
            ushort selection = 0;
            try
            {
                if (yListComboBox.SelectedIndex != -1)
                {
                    selection = (ushort)yListComboBox.SelectedIndex;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(152562));
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(152501) + E.Message, ResourceStrings.LookupString(152412), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return selection;
        }

        /// <summary>
        /// Selects the matching yListComboBox item when the value is below the item count, and
        /// otherwise reports it and leaves the selection unchanged.
        /// </summary>
        private void SetYListSelection(ushort selection)
        {
            try
            {
                if (selection < yListComboBox.Items.Count)
                {
                    yListComboBox.SelectedIndex = (int)selection;
                }
                else
                {
                    MessageBox.Show(ResourceStrings.LookupString(152422) + selection.ToString());
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(ResourceStrings.LookupString(152365) + E.Message, ResourceStrings.LookupString(152276), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// From here on, each getter and setter ties one form control to the matching PocketGUIData
        /// helper. Converting between the control's state and the value happens in that helper, not
        /// in the form.
        /// </summary>
        private ushort GetInputNoiseGate2()
        {
            return PocketGUIData.GetGUI_InputNoiseGate(inputNoiseGateCheckBox);
        }

        private void SetInputNoiseGate2(ushort InputNoiseGate)
        {
            PocketGUIData.SetGUI_InputNoiseGate(inputNoiseGateCheckBox, InputNoiseGate);
        }

        private ushort GetInputAutoEchoCanceller2()
        {
            return PocketGUIData.GetGUI_InputAutoEchoCanceller(inputAutoEchoCancellerCheckBox);
        }

        private void SetInputAutoEchoCanceller2(ushort AutoEchoCanceller)
        {
            PocketGUIData.SetGUI_InputAutoEchoCanceller(inputAutoEchoCancellerCheckBox, AutoEchoCanceller);
        }

        private string GetLockPin2()
        {
            return PocketGUIData.GetGUI_LockPin(transmitterLockPinBox);
        }

        /// <summary>
        /// The lock pin travels as a string in both directions, unlike the numeric settings around
        /// it.
        /// </summary>
        private void SetLockPin2(string LockPin)
        {
            PocketGUIData.SetGUI_LockPin(transmitterLockPinBox, LockPin);
        }

        private ushort GetButtonLock2()
        {
            return PocketGUIData.GetGUI_ButtonLock(buttonLockCheckBox);
        }

        private void SetButtonLock2(ushort ButtonLock)
        {
            PocketGUIData.SetGUI_ButtonLock(buttonLockCheckBox, ButtonLock);
        }

        private ushort GetPowerLock2()
        {
            return PocketGUIData.GetGUI_PowerLock(powerLockCheckBox);
        }

        private void SetPowerLock2(ushort PowerLock)
        {
            PocketGUIData.SetGUI_PowerLock(powerLockCheckBox, PowerLock);
        }

        private ushort GetChannelLock2()
        {
            return PocketGUIData.GetGUI_ChannelLock(channelLockCheckBox);
        }

        private void SetChannelLock2(ushort ChannelLock)
        {
            PocketGUIData.SetGUI_ChannelLock(channelLockCheckBox, ChannelLock);
        }

        private ushort GetMenuLock2()
        {
            return PocketGUIData.GetGUI_MenuLock(menuLockCheckBox);
        }

        private void SetMenuLock2(ushort MenuLock)
        {
            PocketGUIData.SetGUI_MenuLock(menuLockCheckBox, MenuLock);
        }

        private ushort GetFunctionLock2()
        {
            return PocketGUIData.GetGUI_FunctionLock(functionLockCheckBox);
        }

        private void SetFunctionLock2(ushort FunctionLock)
        {
            PocketGUIData.SetGUI_FunctionLock(functionLockCheckBox, FunctionLock);
        }

        private ushort GetAutoPowerOff2()
        {
            return PocketGUIData.GetGUI_AutoPowerOff(autoPowerOffBox);
        }

        private void SetAutoPowerOff2(ushort AutoPowerOff)
        {
            PocketGUIData.SetGUI_AutoPowerOff(autoPowerOffBox, AutoPowerOff);
        }

        private ushort GetLiftOffPowerState2()
        {
            return PocketGUIData.GetGUI_LiftOffPowerState(liftOffPowerStateBox);
        }

        private void SetLiftOffPowerState2(ushort LiftOffPowerState)
        {
            PocketGUIData.SetGUI_LiftOffPowerState(liftOffPowerStateBox, LiftOffPowerState);
        }

        private ushort GetTalkbackActivation2()
        {
            // Talkback activation is spread over three option controls that are passed together.
            // The getter derives one value from all three, and the setter sets all three from one
            // value.
            return PocketGUIData.GetGUI_TalkbackActivation(talkbackActivationOption1, talkbackActivationOption2, talkbackActivationOption3);
        }

        private void SetTalkbackActivation2(ushort talkbackState)
        {
            PocketGUIData.SetGUI_TalkbackActivation(talkbackActivationOption1, talkbackActivationOption2, talkbackActivationOption3, talkbackState);
        }

        private ushort GetTalkbackButtonFunction2()
        {
            // The talkback button function uses the same three-control pattern with its own set of
            // options.
            return PocketGUIData.GetGUI_TalkbackButtonFunction(talkbackButtonOption1, talkbackButtonOption2, talkbackButtonOption3);
        }

        private void SetTalkbackButtonFunction2(ushort TalkbackButtonState)
        {
            PocketGUIData.SetGUI_TalkbackButtonFunction(talkbackButtonOption1, talkbackButtonOption2, talkbackButtonOption3, TalkbackButtonState);
        }

        private void SetFirmwareVersion2(string FirmwareVersion)
        {
            // The firmware version is written to both a box and a label, so both always show the
            // last version passed in.
            PocketGUIData.SetGUI_FirmwareVersion(firmwareVersionBox, FirmwareVersion);
            PocketGUIData.SetGUI_FirmwareVersion(firmwareLabel, FirmwareVersion);
        }

        /// <summary>电池电量</summary>
        private void SetBatteryLevel2(ushort BatteryLevel)
        {
            // The battery level is likewise written to two controls, the box and the label.
            PocketGUIData.SetGUI_BatteryLevel(batteryLevelBox, BatteryLevel);
            PocketGUIData.SetGUI_BatteryLevel(batteryLabel, BatteryLevel);
        }

        private void SetBatteryHealth2(ushort BatteryHealth)
        {
            // Battery health goes to a single control.
            PocketGUIData.SetGUI_BatteryHealth(batteryHealthBox, BatteryHealth);
        }

        /// <summary>电池充电周期</summary>
        private void SetChargingCycles2(ushort ChargingCycles)
        {
            PocketGUIData.SetGUI_ChargingCycles(chargingCyclesBox, ChargingCycles);
        }

        private ushort GetMicLevelXlr2()
        {
            // Microphone and headphone levels each map to one control, and their values go through
            // the helper unchanged by the form.
            return PocketGUIData.GetGUI_MicLevelXLR(micLevelXlrBox);
        }

        private void SetMicLevelXlr2(ushort GainXLR)
        {
            PocketGUIData.SetGUI_MicLevelXLR(micLevelXlrBox, GainXLR);
        }

        private ushort GetHeadphoneInitialLevel2()
        {
            return PocketGUIData.GetGUI_HeadphoneInitialLevel(headphoneInitialLevelBox);
        }

        private void SetHeadphoneInitialLevel2(ushort HPOutput)
        {
            PocketGUIData.SetGUI_HeadphoneInitialLevel(headphoneInitialLevelBox, HPOutput);
        }

        private ushort GetMicLevelHeadset2()
        {
            return PocketGUIData.GetGUI_MicLevelHeadset(micLevelHeadsetBox);
        }

        private void SetMicLevelHeadset2(ushort HeadsetLevel)
        {
            PocketGUIData.SetGUI_MicLevelHeadset(micLevelHeadsetBox, HeadsetLevel);
        }

        private ushort GetMicLevelInternal2()
        {
            return PocketGUIData.GetGUI_MicLevelInternal(micLevelInternalBox);
        }

        private void SetMicLevelInternal2(ushort MicLevel)
        {
            PocketGUIData.SetGUI_MicLevelInternal(micLevelInternalBox, MicLevel);
        }

        private ushort GetVolumeSideTone2()
        {
            return PocketGUIData.GetGUI_VolumeSideTone(sideToneVolumeBox);
        }

        private void SetVolumeSideTone2(ushort SideToneLevel)
        {
            PocketGUIData.SetGUI_VolumeSideTone(sideToneVolumeBox, SideToneLevel);
        }

        private ushort GetDisplayBrightness2()
        {
            return PocketGUIData.GetGUI_DisplayBrightness(displayBrightnessBox);
        }

        private void SetDisplayBrightness2(ushort DisplayBrightness)
        {
            PocketGUIData.SetGUI_DisplayBrightness(displayBrightnessBox, DisplayBrightness);
        }

        private ushort GetDisplayDimLevel2()
        {
            return PocketGUIData.GetGUI_DisplayDimLevel(displayDimLevelBox);
        }

        private void SetDisplayDimLevel2(ushort DimLevel)
        {
            PocketGUIData.SetGUI_DisplayDimLevel(displayDimLevelBox, DimLevel);
        }

        private ushort GetDisplayDimTime2()
        {
            return PocketGUIData.GetGUI_DisplayDimTime(displayDimTimeBox);
        }

        private void SetDisplayDimTime2(ushort DimTime)
        {
            PocketGUIData.SetGUI_DisplayDimTime(displayDimTimeBox, DimTime);
        }

        private ushort GetAutoLevelControl2()
        {
            return PocketGUIData.GetGUI_AutoLevelControl(autoLevelControlCheckBox);
        }

        private void SetAutoLevelControl2(ushort AutoLevelControl)
        {
            PocketGUIData.SetGUI_AutoLevelControl(autoLevelControlCheckBox, AutoLevelControl);
        }

        private ushort GetInputHpFilter2()
        {
            return PocketGUIData.GetGUI_InputHPFilter(inputHpFilterBox);
        }

        private void SetInputHpFilter2(ushort InputHPFilter)
        {
            PocketGUIData.SetGUI_InputHPFilter(inputHpFilterBox, InputHPFilter);
        }

        private ushort GetInputEqPreset2()
        {
            return PocketGUIData.GetGUI_InputEQPreset(inputEqPresetBox);
        }

        private void SetInputEqPreset2(ushort InputEQPreset)
        {
            PocketGUIData.SetGUI_InputEQPreset(inputEqPresetBox, InputEQPreset);
        }

        /// <summary>
        /// The noise gate threshold is the only value here typed short instead of ushort, so it can
        /// carry negative numbers through both directions.
        /// </summary>
        private short GetNoiseGateThreshold2()
        {
            return PocketGUIData.GetGUI_NoiseGateThreshold(noiseGateThresholdBox);
        }

        private void SetNoiseGateThreshold2(short NoiseGateThreshold)
        {
            PocketGUIData.SetGUI_NoiseGateThreshold(noiseGateThresholdBox, NoiseGateThreshold);
        }

        private ushort GetNoiseSuppression2()
        {
            return PocketGUIData.GetGUI_NoiseSuppression(noiseSuppressionCheckBox);
        }

        private void SetNoiseSuppression2(ushort NoiseSuppression)
        {
            PocketGUIData.SetGUI_NoiseSuppression(noiseSuppressionCheckBox, NoiseSuppression);
        }

        private ushort GetInputCompressor2()
        {
            return PocketGUIData.GetGUI_InputCompressor(inputCompressorCheckBox);
        }

        private void SetInputCompressor2(ushort InputCompressor)
        {
            PocketGUIData.SetGUI_InputCompressor(inputCompressorCheckBox, InputCompressor);
        }

        private ushort GetDucker2()
        {
            return PocketGUIData.GetGUI_Ducker(duckerCheckBox);
        }

        private void SetDucker2(ushort Ducker)
        {
            PocketGUIData.SetGUI_Ducker(duckerCheckBox, Ducker);
        }

        private ushort GetOutputHpFilter2()
        {
            return PocketGUIData.GetGUI_OutputHpFilter(outputHpFilterBox);
        }

        private void SetOutputHpFilter2(ushort OutputHpFilt)
        {
            PocketGUIData.SetGUI_OutputHpFilter(outputHpFilterBox, OutputHpFilt);
        }

        private ushort GetOutputEqPreset2()
        {
            // The output EQ preset is read from eqPresetBox, the control used for this setting.
            return PocketGUIData.GetGUI_OutputEQPreset(eqPresetBox);
        }
    }
}
