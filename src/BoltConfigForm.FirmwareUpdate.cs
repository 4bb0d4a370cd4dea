/*
 * Lists the devices in deviceRegistry by the category chosen in categoryComboBox, lets the user
 * pick and check a firmware file, uploads it to matching devices one at a time, and can also pack
 * chosen files into a password-protected zip. The category index means the same thing in all of
 * these methods: 0 is chargers, 1 multichannel, 2 stationary and 3 the devices reached through
 * chargers. RefreshDeviceList3 builds the rows of SecondaryColumnList with a fixed column layout,
 * with progress text at SubItems[3]. For categories 0 to 2 it also names the serial or owner
 * subitem so rows can be found by that key. BrowseFirmwareFile stores an accepted path in
 * firmwarePathBox, and StartFirmwareUpdate reads it, checks it again and calls UpdateDevices,
 * which finds each device's row and writes the result into the progress column. The openFileDialog
 * is shared by the file browser and the zip builder, so each one sets up its multiselect and
 * filter before showing it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using nsoftware.IPWorksZip;
using ChannelDevice = Device;
using Channel = DeviceRecord;
using ConfiguredDevice = ExtendedDevice;
namespace BoltConfig
{
    using Device = DeviceBase;

    public partial class BoltConfigForm : Form
    {
        #region Private Functions
        /// <summary>
        /// Thin wrappers that bind one fixed form control to the matching PocketGUIData getter or
        /// setter, so callers pass and receive only the UInt16 preset value.
        /// </summary>
        private void SetEqPreset(UInt16 Preset)
        {
            PocketGUIData.SetGUI_OutputEQPreset(eqPresetBox, Preset);
        }

        /// <summary>
        /// The getters return whatever PocketGUIData reads from the box at call time; the form
        /// keeps no copy of the value.
        /// </summary>
        private UInt16 GetAudioQuality2()
        {
            return PocketGUIData.GetGUI_AudioQuality(audioQualityBox);
        }

        private void SetAudioQuality2(UInt16 Preset)
        {
            PocketGUIData.SetGUI_AudioQuality(audioQualityBox, Preset);
        }

        private UInt16 GetMicSource2()
        {
            return PocketGUIData.GetGUI_MicSource(micSourceBox);
        }

        private void SetMicSource2(UInt16 Preset)
        {
            PocketGUIData.SetGUI_MicSource(micSourceBox, Preset);
        }

        private UInt16 GetBluetooth2()
        {
            return PocketGUIData.GetGUI_Bluetooth(bluetoothBox);
        }

        private void SetBluetooth2(UInt16 Preset)
        {
            PocketGUIData.SetGUI_Bluetooth(bluetoothBox, Preset);
        }

        private UInt16 GetDectRegion2()
        {
            return PocketGUIData.GetGUI_DectRegion(dectRegionBox);
        }

        private void SetDectRegion2(UInt16 Preset)
        {
            PocketGUIData.SetGUI_DectRegion(dectRegionBox, Preset);
        }
        #endregion

        #region GUI Events
        /// <summary>
        /// Handler for the about message; any exception while showing it is caught here and shown
        /// with the about-error prefix, so it does not leave the event handler.
        /// </summary>
        private void ShowAbout(Object sender, EventArgs ev)
        {
            try
            {
                MessageBox.Show(Resource.MainForm_MSG_HelpAbout);
            }
            catch (Exception e)
            {
                MessageBox.Show(Resource.MainForm_MSG_HelpAbout_Exception_Prefix + e.Message, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds SecondaryColumnList from deviceRegistry for the selected category and shows
        /// per-kind counts in the status labels. Rows for categories 0 to 2 get checkboxes and a
        /// Name on their serial or owner subitem, and both are used later by UpdateDevices and
        /// MarkUpdatedDevice. Any exception is reported in a message box and leaves the list partly
        /// filled.
        /// </summary>
        private void RefreshDeviceList3(Object sender, EventArgs ev)
        {
            // Per-kind counters start at zero on every call and only ever grow, so each label
            // written below shows the total counted during this refresh.
            int num_charger = 0;
            int num_multi = 0;
            int num_stationary = 0;
            int num_pt = 0;
            int num_pr = 0;
            int num_hhm = 0;
            int num_mm = 0;
            int num_b = 0;
            // Scratch strings for the charger version summary; each one is reassigned for every
            // charger before it is read.
            String TypeSubsystemID = "";
            String TypeSubsystemIDBackup = "";
            String TypeSubsystemIDBounadry = "";
            String TypeSubsystemIDPremier = "";
            String TypeSubsystemIDLocation = "";
            ListViewItem lvi;

            try
            {
                // The lead column is hidden by default and only widened, to 30, for category 3
                // below.
                leadColumnHeader.Width = 0;

                // The subsystem versions column is only filled for chargers. Its width is set to
                // 200 only when it is collapsed, so a width the user dragged stays as it is. It is
                // collapsed for every other index, including -1.
                if (this.categoryComboBox.SelectedIndex == 0)
                {
                    if (this.subsystemVersionsColumn.Width == 0)
                    {
                        this.subsystemVersionsColumn.Width = 200;
                    }
                }
                else
                {
                    this.subsystemVersionsColumn.Width = 0;
                }

                // With the lock button checked, RefreshDeviceList2 takes over and this method
                // returns. The column widths above are already set, so they apply in both cases.
                if (this.lockButton.Checked)
                {
                    RefreshDeviceList2(sender, ev);
                    return;
                }

                // When nothing is selected (-1) the existing rows stay; every valid category
                // starts from an empty list.
                if (this.categoryComboBox.SelectedIndex >= 0)
                {
                    SecondaryColumnList.Items.Clear();
                }

                // The status labels are cleared and hidden only while the browse tab is showing.
                // On other tabs they keep their old text unless a non-zero count below overwrites
                // it.
                if (mainTabs.SelectedTab == browseTab)
                {
                    multichannelStatus.Text = "";
                    chargerStatus.Text = "";
                    boundaryStatus.Text = "";
                    pocketTransmitterStatus.Text = "";
                    pocketReceiverStatus.Text = "";
                    handheldStatus.Text = "";
                    stationaryStatus.Text = "";
                    microphoneCountLabel.Text = "";
                    multichannelStatus.Visible = false;
                    chargerStatus.Visible = false;
                    boundaryStatus.Visible = false;
                    pocketTransmitterStatus.Visible = false;
                    pocketReceiverStatus.Visible = false;
                    handheldStatus.Visible = false;
                    stationaryStatus.Visible = false;
                    microphoneCountLabel.Visible = false;
                }

                // Checkboxes default to off; categories 0 to 2 turn them on because UpdateDevices
                // uploads only to checked rows of those kinds.
                SecondaryColumnList.CheckBoxes = false;

                if (this.categoryComboBox.SelectedIndex == 0)
                {
                    SecondaryColumnList.CheckBoxes = true;
                    // Inside this namespace Device means DeviceBase, while ChannelDevice is the
                    // top-level Device type. So the casts (Device)d and (ChannelDevice)d on the
                    // same registry entry reach members of two different types.
                    foreach (ConfiguredDevice d in this.deviceRegistry.Values)
                    {
                        if (d.Kind == BoltConfig.Devices.DeviceType.Charger)
                        {
                            // Row layout shared with the firmware code: item text, Id, serial or
                            // owner, progress at SubItems[3], a blank, Description, Title, then
                            // the version summary at SubItems[7]. Charger rows show the device's
                            // DescribeState text instead of a fixed type name.
                            lvi = SecondaryColumnList.Items.Add(((ChannelDevice)d).DescribeState());
                            lvi.ImageKey = Resource.IMAGE_KEY_ADR;
                            lvi.SubItems.Add(((Device)d).Id);

                            // IP entries are keyed by serial number and all others by owner. The
                            // subitem Name is set to the same text, which lets Items.Find locate
                            // the row by that key.
                            if (d.Model == Resource.Label_IP)
                            {
                                lvi.SubItems.Add(d.SerialNumber).Name = d.SerialNumber;
                            }
                            else
                            {
                                lvi.SubItems.Add(d.Owner).Name = d.Owner;
                            }

                            lvi.SubItems.Add(""); // for % progress
                            lvi.SubItems.Add("");
                            lvi.SubItems.Add(((Device)d).Description);
                            lvi.SubItems.Add(((Device)d).Title);

                            // Each of the five raw identifiers goes through NormalizeVersion
                            // before it is compared or displayed.
                            TypeSubsystemID = ChannelDevice.NormalizeVersion(((ChannelDevice)d).Serial);
                            TypeSubsystemIDBackup = ChannelDevice.NormalizeVersion(((ChannelDevice)d).Title3);
                            TypeSubsystemIDBounadry = ChannelDevice.NormalizeVersion(((ChannelDevice)d).Model2);
                            TypeSubsystemIDPremier = ChannelDevice.NormalizeVersion(((ChannelDevice)d).Firmware);
                            TypeSubsystemIDLocation = ChannelDevice.NormalizeVersion(((ChannelDevice)d).Location2);

                            // In IP mode the raw value is added in brackets after its normalized
                            // form, but only when the raw value is non-empty. For example,
                            // normalized N with raw R becomes N, open bracket, R, close bracket.
                            if (this.currentMode == Resource.Label_IP)
                            {
                                if (((ChannelDevice)d).Serial != "")
                                {
                                    TypeSubsystemID += Resource.Label_Bracket_Open + ((ChannelDevice)d).Serial + Resource.Label_Bracket_Close;
                                }
                                if (((ChannelDevice)d).Title3 != "")
                                {
                                    TypeSubsystemIDBackup += Resource.Label_Bracket_Open + ((ChannelDevice)d).Title3 + Resource.Label_Bracket_Close;
                                }
                                if (((ChannelDevice)d).Model2 != "")
                                {
                                    TypeSubsystemIDBounadry += Resource.Label_Bracket_Open + ((ChannelDevice)d).Model2 + Resource.Label_Bracket_Close;
                                }
                                if (((ChannelDevice)d).Firmware != "")
                                {
                                    TypeSubsystemIDPremier += Resource.Label_Bracket_Open + ((ChannelDevice)d).Firmware + Resource.Label_Bracket_Close;
                                }
                                if (((ChannelDevice)d).Location2 != "")
                                {
                                    TypeSubsystemIDLocation += Resource.Label_Bracket_Open + ((ChannelDevice)d).Location2 + Resource.Label_Bracket_Close;
                                }
                            }

                            // The primary identifier always comes first. Each other identifier is
                            // appended after the comma resource only if it is non-empty, differs
                            // from the default ID resource and differs from the primary. Example:
                            // primary A, backup A, boundary B, premier empty and location equal to
                            // the default ID gives A, comma, B. In IP mode the comparison uses the
                            // bracketed strings, so entries whose normalized forms match but whose
                            // raw values differ are both shown.
                            String subItemData = TypeSubsystemID;

                            if (TypeSubsystemIDBackup != "" && TypeSubsystemIDBackup != Resource.ID_Default && TypeSubsystemIDBackup != TypeSubsystemID)
                            {
                                subItemData += Resource.Label_Comma + TypeSubsystemIDBackup;
                            }

                            if (TypeSubsystemIDBounadry != "" && TypeSubsystemIDBounadry != Resource.ID_Default && TypeSubsystemIDBounadry != TypeSubsystemID)
                            {
                                subItemData += Resource.Label_Comma + TypeSubsystemIDBounadry;
                            }

                            if (TypeSubsystemIDPremier != "" && TypeSubsystemIDPremier != Resource.ID_Default && TypeSubsystemIDPremier != TypeSubsystemID)
                            {
                                subItemData += Resource.Label_Comma + TypeSubsystemIDPremier;
                            }

                            if (TypeSubsystemIDLocation != "" && TypeSubsystemIDLocation != Resource.ID_Default && TypeSubsystemIDLocation != TypeSubsystemID)
                            {
                                subItemData += Resource.Label_Comma + TypeSubsystemIDLocation;
                            }

                            lvi.SubItems.Add(subItemData);

                            // Every charger row starts checked, so after a refresh all chargers
                            // are selected for the next update.
                            num_charger++;
                            lvi.Checked = true;
                        }
                    }

                    // A kind's label becomes visible only when at least one row of that kind was
                    // added.
                    if (num_charger > 0)
                    {
                        chargerStatus.Text = Resource.Label_Chargers + num_charger.ToString();
                        chargerStatus.Visible = true;
                    }
                }

                // Multichannel rows use the charger layout, but the item text is the fixed type
                // name and the version column is blank.
                if (this.categoryComboBox.SelectedIndex == 1)
                {
                    SecondaryColumnList.CheckBoxes = true;

                    foreach (ConfiguredDevice d in this.deviceRegistry.Values)
                    {
                        if (d.Kind == Devices.DeviceType.Multichannel)
                        {
                            lvi = SecondaryColumnList.Items.Add(Devices.DeviceTypeName.Multichannel);
                            lvi.ImageKey = Resource.IMAGE_KEY_MUTIICON;
                            lvi.SubItems.Add(((Device)d).Id);

                            if (d.Model == Resource.Label_IP)
                            {
                                lvi.SubItems.Add(d.SerialNumber).Name = d.SerialNumber;
                            }
                            else
                            {
                                lvi.SubItems.Add(d.Owner).Name = d.Owner;
                            }

                            lvi.SubItems.Add(""); // for % progress
                            lvi.SubItems.Add("");
                            lvi.SubItems.Add(((Device)d).Description);
                            lvi.SubItems.Add(((Device)d).Title);
                            lvi.SubItems.Add("");
                            num_multi++;
                            lvi.Checked = true;
                        }
                    }
                    // The switch has one case, which matches the enclosing condition, so the text
                    // is always set before the label is shown.
                    if (num_multi > 0)
                    {
                        switch (this.categoryComboBox.SelectedIndex)
                        {
                            case 1:
                                this.multichannelStatus.Text = Resource.Label_Multichans + num_multi.ToString();
                                break;
                        }
                        this.multichannelStatus.Visible = true;
                    }
                }

                // Stationary rows mirror the multichannel ones, with their own icon, type name and
                // label.
                if (this.categoryComboBox.SelectedIndex == 2)
                {
                    SecondaryColumnList.CheckBoxes = true;

                    foreach (ConfiguredDevice d in this.deviceRegistry.Values)
                    {
                        if (d.Kind == Devices.DeviceType.Stationary)
                        {
                            lvi = SecondaryColumnList.Items.Add(Devices.DeviceTypeName.Stationary);
                            lvi.ImageKey = Resource.IMAGE_KEY_STATIONARYICON;
                            lvi.SubItems.Add(((Device)d).Id);

                            if (d.Model == Resource.Label_IP)
                            {
                                lvi.SubItems.Add(d.SerialNumber).Name = d.SerialNumber;
                            }
                            else
                            {
                                lvi.SubItems.Add(d.Owner).Name = d.Owner;
                            }

                            lvi.SubItems.Add("");
                            lvi.SubItems.Add("");
                            lvi.SubItems.Add(((Device)d).Description);
                            lvi.SubItems.Add(((Device)d).Title);
                            lvi.SubItems.Add("");
                            num_stationary++;
                            lvi.Checked = true;
                        }
                    }
                    if (num_stationary > 0)
                    {
                        switch (this.categoryComboBox.SelectedIndex)
                        {
                            case 2:
                                this.stationaryStatus.Text = Resource.Label_Stationarychans + num_stationary.ToString();
                                break;
                        }
                        this.stationaryStatus.Visible = true;
                    }
                }

                // Category 3 lists the entries held in each charger's Entries, with no checkboxes.
                // Their owner column is the charger's serial or owner plus the via-adapter suffix
                // and gets no Name, and SubItems[4] holds the entry's Level instead of a blank.
                if (this.categoryComboBox.SelectedIndex == 3)
                {
                    this.leadColumnHeader.Width = 30;
                    SecondaryColumnList.CheckBoxes = false;
                    foreach (ConfiguredDevice d in this.deviceRegistry.Values)
                    {
                        // Only chargers are expanded; registry entries of other kinds add no rows
                        // in this category.
                        if (d.Kind == Devices.DeviceType.Charger)
                        {
                            foreach (Channel sub_d in ((ChannelDevice)d).Entries.Values)
                            {
                                // The five kind checks are separate ifs, and each entry has one
                                // Kind, so it gets at most one row. Entries of any other kind are
                                // skipped.
                                if (sub_d.Kind == Devices.DeviceType.PocketReceiver)
                                {
                                    lvi = SecondaryColumnList.Items.Add(sub_d.GetDeviceTypeName());
                                    lvi.ImageKey = Resource.IMAGE_KEY_PR;
                                    lvi.SubItems.Add(sub_d.Id);

                                    if (d.Model == Resource.Label_IP)
                                    {
                                        lvi.SubItems.Add(d.SerialNumber + Resource.Via_ADAPTER);
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(d.Owner + Resource.Via_ADAPTER);
                                    }

                                    lvi.SubItems.Add("");
                                    lvi.SubItems.Add(sub_d.Level.ToString());
                                    lvi.SubItems.Add(sub_d.FullCode);
                                    lvi.SubItems.Add(sub_d.Title);
                                    lvi.SubItems.Add("");
                                    num_pr++;
                                }
                                if (sub_d.Kind == Devices.DeviceType.PocketTransmitter)
                                {
                                    lvi = SecondaryColumnList.Items.Add(sub_d.GetDeviceTypeName());
                                    lvi.ImageKey = Resource.IMAGE_KEY_PT;
                                    lvi.SubItems.Add(sub_d.Id);

                                    if (d.Model == Resource.Label_IP)
                                    {
                                        lvi.SubItems.Add(d.SerialNumber + Resource.Via_ADAPTER);
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(d.Owner + Resource.Via_ADAPTER);
                                    }

                                    lvi.SubItems.Add("");
                                    lvi.SubItems.Add(sub_d.Level.ToString());
                                    lvi.SubItems.Add(sub_d.FullCode);
                                    lvi.SubItems.Add(sub_d.Title);
                                    lvi.SubItems.Add("");
                                    num_pt++;
                                }
                                if (sub_d.Kind == Devices.DeviceType.Handheld)
                                {
                                    lvi = SecondaryColumnList.Items.Add(sub_d.GetDeviceTypeName());
                                    lvi.ImageKey = Resource.IMAGE_KEY_HHM;
                                    lvi.SubItems.Add(sub_d.Id);

                                    if (d.Model == Resource.Label_IP)
                                    {
                                        lvi.SubItems.Add(d.SerialNumber + Resource.Via_ADAPTER);
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(d.Owner + Resource.Via_ADAPTER);
                                    }

                                    lvi.SubItems.Add("");
                                    lvi.SubItems.Add(sub_d.Level.ToString());
                                    lvi.SubItems.Add(sub_d.FullCode);
                                    lvi.SubItems.Add(sub_d.Title);
                                    lvi.SubItems.Add("");
                                    num_hhm++;
                                }
                                if (sub_d.Kind == Devices.DeviceType.MicrophoneUnit)
                                {
                                    lvi = SecondaryColumnList.Items.Add(sub_d.GetDeviceTypeName());
                                    lvi.ImageKey = Resource.IMAGE_KEY_MM;
                                    lvi.SubItems.Add(sub_d.Id);

                                    if (d.Model == Resource.Label_IP)
                                    {
                                        lvi.SubItems.Add(d.SerialNumber + Resource.Via_ADAPTER);
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(d.Owner + Resource.Via_ADAPTER);
                                    }

                                    lvi.SubItems.Add("");
                                    lvi.SubItems.Add(sub_d.Level.ToString());
                                    lvi.SubItems.Add(sub_d.FullCode);
                                    lvi.SubItems.Add(sub_d.Title);
                                    lvi.SubItems.Add("");
                                    num_mm++;
                                }
                                if (sub_d.Kind == Devices.DeviceType.Boundary)
                                {
                                    lvi = SecondaryColumnList.Items.Add(sub_d.GetDeviceTypeName());
                                    lvi.ImageKey = Resource.IMAGE_KEY_B;
                                    lvi.SubItems.Add(sub_d.Id);

                                    if (d.Model == Resource.Label_IP)
                                    {
                                        lvi.SubItems.Add(d.SerialNumber + Resource.Via_ADAPTER);
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(d.Owner + Resource.Via_ADAPTER);
                                    }

                                    lvi.SubItems.Add("");
                                    lvi.SubItems.Add(sub_d.Level.ToString());
                                    lvi.SubItems.Add(sub_d.FullCode);
                                    lvi.SubItems.Add(sub_d.Title);
                                    lvi.SubItems.Add("");
                                    num_b++;
                                }
                            }
                            // These two labels are rewritten inside the charger branch after each
                            // charger, using counts that keep running across chargers, so the last
                            // write shows the total.
                            if (num_pr > 0)
                            {
                                pocketReceiverStatus.Text = Resource.Label_Pocketreceivers + num_pr.ToString();
                                pocketReceiverStatus.Visible = true;
                            }

                            if (num_pt > 0)
                            {
                                pocketTransmitterStatus.Text = Resource.Label_Pockettransmitters + num_pt.ToString();
                                pocketTransmitterStatus.Visible = true;
                            }
                        }

                        // These three labels are rewritten after every registry entry, charger or
                        // not. Because the counters only grow, the final text is the total over
                        // all chargers.
                        if (num_hhm > 0)
                        {
                            handheldStatus.Text = Resource.Label_Handheldmics + num_hhm.ToString();
                            handheldStatus.Visible = true;
                        }

                        if (num_mm > 0)
                        {
                            microphoneCountLabel.Text = Resource.Label_Micunits + num_mm.ToString();
                            microphoneCountLabel.Visible = true;
                        }

                        if (num_b > 0)
                        {
                            boundaryStatus.Text = Resource.Label_Inclusionboundarys + num_b.ToString();
                            boundaryStatus.Visible = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while building the list is shown with the device-list prefix; rows
                // added before the exception stay in the list.
                MessageBox.Show(Resource.MainForm_MSG_DeviceList_Exception_Prefix + e.Message, Resource.MainForm_Caption_Bolt, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lets the user pick one firmware file and clears the progress column. The path is stored
        /// in firmwarePathBox only if the file exists and TryScanArchive accepts it. Every failure
        /// here, including an exception, empties the box, so the box holds either an accepted path
        /// or an empty string.
        /// </summary>
        private void BrowseFirmwareFile(Object sender, EventArgs ev)
        {
            String filename;
            String errorMsg = "";

            try
            {
                // CreateFirmwareZip turns Multiselect on and sets its own filter on the same
                // dialog, so both are reset here on every call.
                this.openFileDialog.Multiselect = false;
                this.openFileDialog.FileName = "";
                this.openFileDialog.InitialDirectory = defaultDirectory;
                this.openFileDialog.Filter = Resource.MainForm_FilterText_AnyFileType;

                DialogResult dialogResult = this.openFileDialog.ShowDialog();
                // Clear Progress message per each device
                foreach (ListViewItem lvi in this.SecondaryColumnList.Items)
                {
                    // Progress text is cleared on every row whether or not the dialog was
                    // accepted. Setting UseItemStyleForSubItems back to true also removes the
                    // green or red backgrounds that UpdateDevices put on SubItems[3].
                    lvi.UseItemStyleForSubItems = true;
                    if (lvi.SubItems.Count >= 3)
                    {
                        lvi.SubItems[3].Text = "";
                    }
                }

                // Cancelling also clears the path box, so any file picked earlier is dropped.
                if (dialogResult != DialogResult.OK)
                {
                    this.firmwarePathBox.Text = "";
                    return;
                }

                filename = this.openFileDialog.FileName;
                if (!File.Exists(filename))
                {
                    MessageBox.Show(Resource.Label_UpdateFile + filename + Resource.Label_DoesNotExist, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.firmwarePathBox.Text = "";
                    return;
                }

                // A false result rejects the file. A true result with a non-empty errorMsg still
                // accepts it, but first shows a warning with the checksum message prefix.
                if (this.TryScanArchive(filename, out errorMsg) == false)
                {
                    MessageBox.Show(Path.GetFileName(filename) + Resource.MainForm_MSG_FileBrowser_InvalidFile_Text, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.firmwarePathBox.Text = "";
                    return;
                }
                else
                {
                    if (errorMsg != "")
                    {
                        MessageBox.Show(Resource.MainForm_MSG_FileBrowser_ChecksumError_Text + errorMsg, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                firmwarePathBox.Text = filename;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resource.MainForm_MSG_FileBrowser_Exception_Prefix + ex.Message, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.firmwarePathBox.Text = "";
            }
        }

        /// <summary>
        /// Checks the request in a fixed order: a category is selected, the path is non-empty, the
        /// file exists, its extension matches the bin resource, the archive scan passes, and the
        /// device-type scan passes. Then it hands off to UpdateDevices. Each failed check shows a
        /// warning and returns before any device is contacted.
        /// </summary>
        private void StartFirmwareUpdate(Object sender, EventArgs ev)
        {
            String filename;
            Devices.DeviceType deviceType;
            String errorMsg;

            try
            {
                if (this.categoryComboBox.SelectedIndex == -1)
                {
                    MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_UnknownDeviceType_Text, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Maps the combo index to a device type: 0 charger, 1 multichannel, 2 stationary,
                // 3 pocket receiver. Any other index gives Unknown, which UpdateDevices rejects.
                switch (this.categoryComboBox.SelectedIndex)
                {
                    case 0:
                        deviceType = Devices.DeviceType.Charger;
                        break;
                    case 1:
                        deviceType = Devices.DeviceType.Multichannel;
                        break;
                    case 2:
                        deviceType = Devices.DeviceType.Stationary;
                        break;
                    case 3:
                        deviceType = Devices.DeviceType.PocketReceiver;
                        break;
                    default:
                        deviceType = Devices.DeviceType.Unknown;
                        break;
                }

                filename = firmwarePathBox.Text;

                // Check if no filename
                if (filename == "")
                {
                    MessageBox.Show(Resource.Label_NoFilename, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Check if file exists
                if (!File.Exists(filename))
                {
                    MessageBox.Show(Resource.Label_UpdateFile + filename + Resource.DoesNotExitIn, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Check the file extension
                if (Path.GetExtension(filename).ToLower() != Resource.Extension_Bin)
                {
                    MessageBox.Show(Resource.MainForm_MSG_FileBrowser_ApproveUploadExtension_Text + filename, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Check if file contents are valid
                if (this.TryScanArchive(filename, out errorMsg) == false)
                {
                    MessageBox.Show(Path.GetFileName(filename) + Resource.MainForm_MSG_FileBrowser_InvalidFile_Text, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Check if there're devices in the selected group
                if (this.TryScanDeviceArchive(filename, deviceType, out errorMsg) == false)
                {
                    // When TryScanDeviceArchive fails, the user is asked whether to go on. Only a
                    // No answer falls through to the update; Yes and Cancel both return here.
                    if (MessageBox.Show(Path.GetFileName(filename) + Resource.MainForm_MSG_FirmwareUpload_NoDevices_Text + this.categoryComboBox.Text + Resource.Comma_FirmwareUpload_Text, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.No) return;
                }

                // The errorMsg text from the scans is not passed on; UpdateDevices repeats the
                // basic path and type checks itself.
                this.UpdateDevices(deviceType, filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resource.MainForm_MSG_FileBrowser_Exception_Prefix + ex.Message, Resource.MainForm_MSG_Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Chooses the remote update command from the device type and file name, then walks
        /// deviceRegistry and calls UploadFirmwareFile for each matching device. Each call returns
        /// before the next one starts, and the result is written into that device's progress
        /// column. cancelRequested is checked before each registry entry, so a device already being
        /// uploaded is finished before the loop stops.
        /// </summary>
        private void UpdateDevices(Devices.DeviceType deviceType, String filename)
        {
            // UpdateOneDeviceAtLeast records that any upload was attempted, and
            // UpdateOneDeviceSuccessful that any upload succeeded; together they choose the
            // closing message.
            Boolean UpdateOneDeviceAtLeast = false;
            Boolean UpdateOneDeviceSuccessful = false;
            Boolean UpdateResult;
            String ssh_command_firmware_update;
            String Serial;
            String downloadFW = "";

            try
            {
                ssh_command_firmware_update = "";

                // These checks repeat the caller's so the method does not depend on them; each
                // failure shows a warning and returns before any upload.
                if (filename == "")
                {
                    MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_NoFile, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!File.Exists(filename))
                {
                    MessageBox.Show(Resource.Label_UpdateFile + filename + Resource.DoesNotExitIn, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (deviceType == Devices.DeviceType.Unknown)
                {
                    MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_NoFile, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // A zip file whose path is not already the remote zip name sets downloadFW to that
                // name, and the same value is passed to every upload; any other file leaves it
                // empty.
                if (Path.GetExtension(filename).ToLower() == Resource.Extension_Zip && filename != Globals.SSHRemoteFilenameFirmwareUpdateZIP)
                {
                    downloadFW = Globals.SSHRemoteFilenameFirmwareUpdateZIP;
                }

                // The command depends on the type and on substrings anywhere in the full path, not
                // only at its end.
                switch (deviceType)
                {
                    case Devices.DeviceType.Unknown:
                        MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_NoFile, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    case Devices.DeviceType.Charger:
                        // Chargers use the general devices command unless the path contains the
                        // atomic-zip resource, in which case they use the charger atomic command.
                        if (!filename.Contains(Resource.Extension_AtomicZip))
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                        }
                        else
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteChargerAtomicFirmwareUpdatePath;
                        }
                        break;
                    case Devices.DeviceType.PocketReceiver:
                        ssh_command_firmware_update = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                        break;
                    case Devices.DeviceType.Multichannel:
                        // Order matters: a path that contains the zip resource takes the general
                        // devices command before the atomic-zip test runs. Otherwise a path
                        // without the atomic-zip marker gets the antenna command, and one with it
                        // gets the atomic antenna command.
                        if (filename.Contains(Resource.Extension_Zip))
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                        }
                        else if (!filename.Contains(Resource.Extension_AtomicZip))
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteAntennaFirmwareUpdatePath;
                        }
                        else
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteAntennaAtomicFirmwareUpdatePath;
                        }
                        break;
                    case Devices.DeviceType.Stationary:
                        // Stationary devices choose their command by the same three tests, in the
                        // same order, as multichannel devices.
                        if (filename.Contains(Resource.Extension_Zip))
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteDevicesFirmwareUpdatePath;
                        }
                        else if (!filename.Contains(Resource.Extension_AtomicZip))
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteAntennaFirmwareUpdatePath;
                        }
                        else
                        {
                            ssh_command_firmware_update = Globals.SSHRemoteAntennaAtomicFirmwareUpdatePath;
                        }
                        break;
                    default:
                        // Any other type only shows a warning at this point and does not return,
                        // so the loop below still runs with an empty command.
                        MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_UnknownDeviceType_Text, Resource.MainForm_MSG_Warning_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                // Serial starts as the default name box text and is overwritten for each matching
                // device before it is used.
                Serial = this.defaultNameBox.Text;
                UpdateOneDeviceAtLeast = false;
                foreach (ConfiguredDevice d in this.deviceRegistry.Values)
                {
                    if (this.cancelRequested == true)
                    {
                        break;
                    }
                    // For the three top-level kinds, only registry entries of exactly that kind
                    // are considered, and only when their row is found and checked.
                    if (deviceType == Devices.DeviceType.Charger || deviceType == Devices.DeviceType.Multichannel || deviceType == Devices.DeviceType.Stationary)
                    {
                        if (d.Kind == deviceType)
                        {
                            // The key is chosen as in RefreshDeviceList3: serial number for IP
                            // entries, otherwise owner, with serial number used instead when the
                            // owner is empty.
                            if (d.Model == Resource.Label_IP)
                            {
                                Serial = d.SerialNumber;
                            }
                            else
                            {
                                Serial = d.Owner;
                                if (d.Owner == "")
                                {
                                    Serial = d.SerialNumber;
                                }
                            }
                            // Only the first row returned by FindRows is read or changed.
                            ListViewItem[] devicesListArray = FindRows(SecondaryColumnList, Serial);
                            if (devicesListArray.Length != 0)
                            {
                                if (devicesListArray[0].Checked)
                                {
                                    UpdateOneDeviceAtLeast = true;
                                    // This call passes false where the pocket receiver branch
                                    // passes true; the boolean result sets the row's text and
                                    // colour.
                                    UpdateResult = UploadFirmwareFile(Serial, filename, ssh_command_firmware_update, d.Kind, ((Device)d).Description, false, downloadFW);

                                    if (UpdateResult == true)
                                    {
                                        // UseItemStyleForSubItems must be false for a subitem's
                                        // BackColor to show; BrowseFirmwareFile sets it back to
                                        // true, which removes the colour.
                                        devicesListArray[0].UseItemStyleForSubItems = false;
                                        devicesListArray[0].SubItems[3].BackColor = Color.LimeGreen;
                                        devicesListArray[0].SubItems[3].Text = Resource.MainForm_ProgressText_Success;
                                        UpdateOneDeviceSuccessful = true;
                                    }
                                    else
                                    {
                                        devicesListArray[0].UseItemStyleForSubItems = false;
                                        devicesListArray[0].SubItems[3].BackColor = Color.Red;
                                        devicesListArray[0].SubItems[3].Text = Resource.MainForm_ProgressText_Failed;
                                    }
                                }
                            }
                        }
                    }
                    else if (deviceType == Devices.DeviceType.PocketReceiver)
                    {
                        // Pocket receivers are updated through their chargers. Every charger in
                        // the registry gets an upload with no checkbox test, and it counts as an
                        // attempt even if no row is found for it.
                        if (d.Kind == Devices.DeviceType.Charger)
                        {
                            UpdateOneDeviceAtLeast = true;

                            if (d.Model == Resource.Label_IP)
                            {
                                Serial = d.SerialNumber;
                            }
                            else
                            {
                                Serial = d.Owner;
                                if (d.Owner == "")
                                {
                                    Serial = d.SerialNumber;
                                }
                            }

                            // Here the upload runs before the row lookup, and a found row gets
                            // only Success or Failed text, with no background colour.
                            UpdateResult = UploadFirmwareFile(Serial, filename, ssh_command_firmware_update, d.Kind, ((Device)d).Description, true, downloadFW);
                            ListViewItem[] devicesListArray = FindRows(SecondaryColumnList, Serial);
                            if (devicesListArray.Length != 0)
                            {
                                if (UpdateResult == true)
                                {
                                    devicesListArray[0].SubItems[3].Text = Resource.MainForm_ProgressText_Success;
                                    UpdateOneDeviceSuccessful = true;
                                }
                                else
                                {
                                    devicesListArray[0].SubItems[3].Text = Resource.MainForm_ProgressText_Failed;
                                }
                            }
                        }
                    }
                }

                // If no upload was attempted, a nothing-selected notice appears. If at least one
                // succeeded, a finished message appears, using the no-reboot variant for
                // multichannel and stationary. If every attempt failed, no summary is shown and
                // only the Failed row texts remain.
                if (UpdateOneDeviceAtLeast == false)
                {
                    MessageBox.Show(Resource.MainForm_MSG_FirmwareUplad_NoDevicesSelected, Resource.MainForm_Caption_Bolt, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    if (UpdateOneDeviceSuccessful == true)
                    {
                        if ((deviceType == Devices.DeviceType.Multichannel) || (deviceType == Devices.DeviceType.Stationary))
                        {
                            MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_Finished_NoReboot, Resource.MainForm_Caption_Bolt, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_Finished, Resource.MainForm_Caption_Bolt, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(Resource.MainForm_MSG_FirmwareUpload_Error_Prefix + e.Message, Resource.MainForm_Caption_Evolve_Toolkit, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Changes a row's progress text from waiting-start to started for the given serial. It
        /// acts only on the browse tab, only for the three top-level kinds, and only when the kind
        /// matches categories 0 to 2; other category indexes pass those checks. Items.Find with
        /// searchAllSubItems true matches the Name given to the serial or owner subitem in
        /// RefreshDeviceList3. Any other progress text is left as it is.
        /// </summary>
        private void MarkUpdatedDevice(Devices.DeviceType deviceType, String serial)
        {
            if (mainTabs.SelectedTab != browseTab) return;

            Devices.DeviceType devtype = deviceType;
            switch (devtype)
            {
                case Devices.DeviceType.Charger:
                case Devices.DeviceType.Multichannel:
                case Devices.DeviceType.Stationary:
                    break;
                default:
                    // Any other type shows a warning naming the type and stops before the list is
                    // touched.
                    MessageBox.Show(Resource.Label_FirmwareUpdate + deviceType.ToString(), Resource.MainForm_MSG_Device_Unsupported_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
            }

            if (this.categoryComboBox.SelectedIndex == 0 && deviceType != Devices.DeviceType.Charger)
            {
                return;
            }

            if (this.categoryComboBox.SelectedIndex == 1 && deviceType != Devices.DeviceType.Multichannel)
            {
                return;
            }

            if (this.categoryComboBox.SelectedIndex == 2 && deviceType != Devices.DeviceType.Stationary)
            {
                return;
            }

            if (this.SecondaryColumnList.Items.Count == 0)
            {
                return;
            }

            ListViewItem[] devicesListArray = SecondaryColumnList.Items.Find(serial, true);
            if (devicesListArray.Length == 0) return;
            // A row with three or fewer subitems has no progress column, so nothing is read or
            // changed.
            if (devicesListArray[0].SubItems.Count <= 3) return;
            if (devicesListArray[0].SubItems[3].Text == Resource.MainForm_ProgressText_WaitingStart)
            {
                devicesListArray[0].SubItems[3].Text = Resource.MainForm_ProgressText_Started;
            }
        }

        // Create a zip from the selected files
        private void CreateFirmwareZip(Object sender, EventArgs ev)
        {
            // Packs the selected files into one archive in defaultDirectory, named by
            // Globals.zipFilename, using the form's archive component. Each file is stored under
            // its bare file name, without its directory.
            try
            {
                // The shared dialog is left in single-select mode with an empty filter on both the
                // cancel path and the accept path.
                this.openFileDialog.Multiselect = true;
                this.openFileDialog.FileName = "";
                this.openFileDialog.InitialDirectory = defaultDirectory;
                this.openFileDialog.Filter = Resource.MainForm_FilterText_ZipArchive;

                if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    this.openFileDialog.Multiselect = false;
                    this.openFileDialog.Filter = "";
                    return;
                }

                this.openFileDialog.Filter = "";
                String[] backupFiles = this.openFileDialog.FileNames;
                this.openFileDialog.Multiselect = false;

                // If no file names are returned, the method returns here and Compress is never
                // called.
                if (backupFiles.Length == 0) return;

                this.archive.ArchiveFile = defaultDirectory + Resource.Label_PathSeparator + Globals.zipFilename;
                // Files is cleared so entries from an earlier run are not packed again.
                this.archive.Files.Clear();
                foreach (String backupFile in backupFiles)
                {
                    // A missing file stops the whole run before Compress, so no archive is
                    // written. Entries added before it stay in Files until the next run clears
                    // them.
                    if (!File.Exists(backupFile))
                    {
                        MessageBox.Show(Resource.Label_Backupfile + backupFile + Resource.DoesNotExitIn, Resource.Label_Path_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    String strippedFilename = Path.GetFileName(backupFile);

                    this.archive.Files.Add(new ZIPFile(strippedFilename, backupFile));
                }
                // Encryption always uses Globals.zipEncryption. The password box is used when it
                // is non-empty, otherwise the global password.
                this.archive.EncryptionAlgorithm = Globals.zipEncryption;
                if (this.passwordBox.Text != "")
                {
                    this.archive.Password = this.passwordBox.Text;
                }
                else
                {
                    this.archive.Password = Globals.zipPassword;
                }
                // An empty comment box leaves ZipComment as it is on the component.
                if (this.commentBox.Text != "")
                {
                    this.archive.ZipComment = this.commentBox.Text;
                }
                // Compress writes the archive to ArchiveFile, and the message then shows that full
                // path.
                this.archive.Compress();

                MessageBox.Show(Resource.Label_Compress + this.archive.ArchiveFile, Resource.MainForm_MSG_ConfigurationBackup_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // The component is reset only after a successful compress and message; an
                // exception skips this and goes straight to the error box.
                this.archive.Reset();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resource.Label_Backup_Exception + ex.Message, Resource.Title_Compress, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
