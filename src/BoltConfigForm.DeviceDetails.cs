/*
 * Fills the form's detail tabs for the row selected in the device list, and re-sorts the form's
 * list views when a column header is clicked. ShowSelectedDevice reads the selected row's subitems
 * and clears the tab control. It then picks one branch by testing the row's type text in a fixed
 * order. Most branches attach a type-specific set of tabs, look the device up in deviceRegistry by
 * the key from subitem 2, and pass the device or one of its entries to BuildDevice. Each sort
 * handler owns one comparer field that keeps the column and direction between clicks, and attaches
 * it to its list only around one Sort call. Exceptions in ShowSelectedDevice and the sort handlers
 * are caught and shown in a message box rather than propagated.
 */
using System;
using System.Timers;
using System.Windows.Forms;
using System.Data;


using BoltConfig.Devices;
using ChannelDevice = Device;
using Channel = DeviceRecord;
using UnknownChannel = AuxiliaryDevice;
using SwitchDevice = StationaryDevice;
using DeviceFault = LabeledDevice;
using ConfiguredDevice = ExtendedDevice;
using StringTable = ResourceStrings;


namespace BoltConfig
{
	public partial class BoltConfigForm : System.Windows.Forms.Form
	{
        #region Main form event handlers

        /// <summary>
        /// Shows the details of the device currently selected in the device list
        /// on the detail tabs that belong to its device type.
        /// </summary>
        private void ShowSelectedDevice(object sender, System.EventArgs e)
        {
            // device receives the registry lookup result for the row's key. record receives the
            // matching entry in the branches that search a device's entries. szAdd starts empty,
            // so the two message-only branches still build their text when no extra detail is
            // found.
            ConfiguredDevice device = null;
            Channel record = null;
            string szAdd = "";
            bool found;

            // szdt is the registry key taken from subitem 2. It is empty when the row has fewer
            // than three subitems. The receiver, transmitter, handheld and one message branch
            // remove a string-table text from it before the lookup.
            string szdt;

            try
            {
                // When the lock button is checked, ShowSelectedDeviceDetails2 does all the work
                // and nothing below runs, so changes to this method do not affect the locked
                // display.
                if(lockButton.Checked)
                {
                    this.ShowSelectedDeviceDetails2(sender,e);
                    return;
                }

                // The count is read once; every decision below uses this value and the first
                // selected item.
                int nsels = deviceList2.SelectedItems.Count;

                // With nothing selected, the tabs are emptied and the method returns, so the
                // details of the previously selected device do not stay on screen.
                if(nsels == 0)
                {
                    ClearDetailTabs(detailTabs);
                    return;
                }

                // Only the first selected item is shown, even when several rows are selected.
                if(nsels > 0)
                {
                    ListViewItem li = deviceList2.SelectedItems[0];

                    // Every branch test below runs against this first-column text with
                    // String.Contains. That is a substring test, so a type text that merely
                    // contains a tested name still matches it.
                    string szDeviceType = li.Text;          // Friendly device type description
                    string szFriendlyName = "";
                    string szDeviceModel = "";
                    string szBoltReference = "";
                    string szBoltIndex = "";

                    // Each subitem read is guarded by the count, so a short row leaves the value
                    // empty instead of throwing. The columns read are 1 friendly name, 2 registry
                    // key, 4 model, 5 reference and 6 index.
                    if (li.SubItems.Count > 1)
                    {
                        szFriendlyName = li.SubItems[1].Text;
                    }

                    if (li.SubItems.Count > 4)
                    {
                        szDeviceModel = li.SubItems[4].Text;
                    }

                    if (li.SubItems.Count > 5)
                    {
                        szBoltReference = li.SubItems[5].Text;
                    }

                    if (li.SubItems.Count > 6)
                    {
                        szBoltIndex = li.SubItems[6].Text;
                    }

                    // The name label and the lookup key come from the same subitem. When it is
                    // missing, the label shows a string-table placeholder and szdt is left empty
                    // for the lookups below.
                    if(li.SubItems.Count > 2)
                    {
                        deviceNameLabel.Text = li.SubItems[2].Text;
                        szdt = deviceNameLabel.Text;
                    }
                    else
                    {
                        deviceNameLabel.Text = StringTable.LookupString(48438);
                        szdt = "";
                    }

                    // The tabs are cleared before branching, so each branch starts from an empty
                    // tab control and adds back only the tabs for its own device type.
                    ClearDetailTabs(detailTabs);

                    // The branches form an else-if chain tested in this order, so a type text
                    // containing several tested names is handled only by the first one. The second
                    // test also matches when the upper-cased type text appears anywhere in the
                    // upper-cased DumpConstants string. An empty type text always matches there,
                    // because every string contains the empty string.
                    if(szDeviceType.Contains(DeviceTypeName.Charger) || ChannelDevice.DumpConstants().ToUpper().Contains(szDeviceType.ToUpper()))
                    {
                        // Before any tab is reattached, RemoveFromParent is called on generalTab
                        // and on the branch's own tab. The Parent assignments below then add the
                        // charger, detail, summary and general tabs in that order.
                        AppUtils.RemoveFromParent(generalTab);
                        AppUtils.RemoveFromParent(chargerTab);
                        chargerTab.Parent = this.detailTabs;

                        // ChannelNameBox is blanked here and not set again in this branch.
                        deviceNameBox.Text = szFriendlyName;
                        ChannelNameBox.Text = "";

                        detailTab.Parent = this.detailTabs;
                        headerNameLabel.Text = szFriendlyName;
                        PrimaryColumnList.Items.Clear();
                        // Both count boxes start with the same string-table text.
                        resultCountTextBox.Text = StringTable.LookupString(48446);
                        scanCountTextBox.Text = StringTable.LookupString(48446);
                        summaryTab.Parent = this.detailTabs;
                        summaryNameLabel.Text = szFriendlyName;
                        chargerModelLabel.Text = szBoltReference;
                        // The firmware label and all six firmware path boxes are blanked, so
                        // values from a charger shown earlier do not carry over.
                        chargerFirmwareLabel.Text = "";
                        chargerFirmwarePathOne.Text = "";
                        chargerFirmwarePathTwo.Text = "";
                        chargerFirmwarePathThree.Text = "";
                        chargerFirmwarePathFour.Text = "";
                        chargerFirmwarePathFive.Text = "";
                        chargerFirmwarePathSix.Text = "";

                        // With no current mode, the detail and summary tabs are detached again
                        // right after being filled. Only the charger and general tabs stay
                        // visible.
                        if (currentMode == "")
                        {
                            detailTab.Parent = null;
                            summaryTab.Parent = null;
                        }

                        generalTab.Parent = this.detailTabs;
                        currentValueLabel.Text = szFriendlyName;

                        // On a failed lookup, a message naming the key is shown, focus returns to
                        // the list and the method exits. That skips BuildDevice and the Select
                        // call at the end of the method, which is why Select is called here as
                        // well.
                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();
                            return;
                        }

                        // The charger branch hands the whole registry object to BuildDevice once
                        // the header fields are set.
                        BuildDevice(szdt, device);

                    }
                    else if (szDeviceType.Contains(DeviceTypeName.Multichannel))
                    {
                        // This branch attaches the multichannel, matrix, values, firmware and
                        // general tabs in that order. It then fills their header labels from the
                        // row before looking the device up.
                        AppUtils.RemoveFromParent(generalTab);
                        AppUtils.RemoveFromParent(multichannelTab);
                        AppUtils.RemoveFromParent(matrixTab);
                        AppUtils.RemoveFromParent(valuesTab);
                        multichannelTab.Parent = this.detailTabs;

                        // Index and reference are shown in two places each: the labels on the
                        // multichannel tab and the value labels.
                        indexLabel.Text = szBoltIndex;
                        referenceLabel.Text = szBoltReference;

                        matrixTab.Parent = this.detailTabs;
                        valuesTab.Parent = this.detailTabs;

                        LabelTextBox.Text = szFriendlyName;
                        nameLabel.Text = szFriendlyName;
                        indexValueLabel.Text = szBoltIndex;
                        referenceValueLabel.Text = szBoltReference;

                        multichannelFirmwareTab.Parent = this.detailTabs;
                        nameValueLabel.Text = szFriendlyName;
                        multichannelModelLabel.Text = szBoltReference;
                        multichannelFirmwarePath.Text = "";
                        multichannelFirmwareLabel.Text = "";

                        generalTab.Parent = this.detailTabs;
                        currentValueLabel.Text = szFriendlyName;

                        // All three grids are emptied before this device is shown, so rows from
                        // the previous device do not remain alongside the new ones.
                        detailsGrid.Rows.Clear();
                        secondaryGrid.Rows.Clear();
                        matrixGrid.Rows.Clear();

                        // Without a current mode, the matrix and firmware tabs are detached again;
                        // the multichannel, values and general tabs remain.
                        if (currentMode == "")
                        {
                            matrixTab.Parent = null;
                            multichannelFirmwareTab.Parent = null;
                        }

                        // The lookup uses the unmodified szdt; unlike the pocket and handheld
                        // branches, no text is removed from the key here.
                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();
                            return;
                        }

                        // This is a direct cast. If the registry returns another type for this
                        // key, an InvalidCastException reaches the outer catch, and the tabs
                        // attached so far stay in place with partial data.
                        MultichannelDevice multi = (MultichannelDevice)device;
                        ownerNameLabel.Text = multi.ownerName;
                        errorMessageLabel.Text = multi.GetErrorMessage();
                        // Label2 fills both the model label and the model value label.
                        modelLabel.Text = multi.Label2;
                        modelValueLabel.Text = multi.Label2;

                        // Level selects one of four status strings. The values 0, 1 and 2 each
                        // have their own string, and every other value, negatives included, shares
                        // the last one.
                        if (multi.Level == 0)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48357);
                        }
                        else if (multi.Level == 1)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48382);
                        }
                        else if (multi.Level == 2)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48277);
                        }
                        else
                        {
                            StatusLabel2.Text = StringTable.LookupString(48314);
                        }

                        // Channel count and last channel index are shown as decimal text;
                        // selectedName is shown as stored.
                        secondNameBox.Text = multi.ChannelCount.ToString();
                        secondFourthBox.Text = multi.selectedName;
                        secondValueBox.Text = multi.lastChannelIndex.ToString();

                        // Add channels
                        combinedCodeBox.Text = "";
                        // Scans the 8 by 4 matrix row by row, with w outer and x inner. It joins
                        // the labels of cells whose Group equals the device's ownerName, using the
                        // string-table separator. For example, if only cells [0,1] labelled A and
                        // [2,3] labelled B match, the box reads A, then A + separator + B. A
                        // Matrix smaller than 8 by 4 throws an index error into the outer catch.
                        for (int w = 0; w < 8; w++)
                        {
                            for (int x = 0; x < 4; x++)
                            {
                                if (multi.Matrix[w, x].Group == multi.ownerName)
                                {
                                    // The empty-box test decides whether a separator is needed. If
                                    // the first matching cell has an empty Label, the box stays
                                    // empty, and the next match is also written without a leading
                                    // separator.
                                    if (combinedCodeBox.Text == "")
                                    {
                                        combinedCodeBox.Text = multi.Matrix[w, x].Label;
                                    }
                                    else
                                    {
                                        combinedCodeBox.Text = combinedCodeBox.Text + StringTable.LookupString(48192) + multi.Matrix[w, x].Label;
                                    }
                                }
                            }
                        }

                        // The multichannel branch passes the whole device to BuildDevice after the
                        // status fields and the combined code box are filled.
                        BuildDevice(szdt, device);

                    }
                    else if (szDeviceType.Contains(DeviceTypeName.Stationary))
                    {
                        // Stationary devices use the same tabs, header labels and status mapping
                        // as multichannel devices. The channel count, selected name, last index
                        // and combined code boxes are not written in this branch.
                        AppUtils.RemoveFromParent(generalTab);
                        AppUtils.RemoveFromParent(multichannelTab);
                        AppUtils.RemoveFromParent(matrixTab);
                        AppUtils.RemoveFromParent(valuesTab);
                        multichannelTab.Parent = this.detailTabs;

                        indexLabel.Text = szBoltIndex;
                        referenceLabel.Text = szBoltReference;

                        matrixTab.Parent = this.detailTabs;
                        valuesTab.Parent = this.detailTabs;

                        LabelTextBox.Text = szFriendlyName;
                        nameLabel.Text = szFriendlyName;
                        indexValueLabel.Text = szBoltIndex;
                        referenceValueLabel.Text = szBoltReference;

                        multichannelFirmwareTab.Parent = this.detailTabs;
                        nameValueLabel.Text = szFriendlyName;
                        multichannelModelLabel.Text = szBoltReference;
                        multichannelFirmwarePath.Text = "";
                        multichannelFirmwareLabel.Text = "";

                        generalTab.Parent = this.detailTabs;
                        currentValueLabel.Text = szFriendlyName;

                        detailsGrid.Rows.Clear();
                        secondaryGrid.Rows.Clear();
                        matrixGrid.Rows.Clear();

                        if (currentMode == "")
                        {
                            matrixTab.Parent = null;
                            multichannelFirmwareTab.Parent = null;
                        }

                        // The same failure handling as the other lookups applies: a message,
                        // refocus, then return before BuildDevice.
                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        // The direct cast throws into the outer catch when the registry object for
                        // this key is not that type.
                        SwitchDevice stat = (SwitchDevice)device;
                        ownerNameLabel.Text = stat.ownerName;
                        errorMessageLabel.Text = stat.GetErrorMessage();
                        modelLabel.Text = stat.Label2;
                        modelValueLabel.Text = stat.Label2;

                        if (stat.Level == 0)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48357);
                        }
                        else if (stat.Level == 1)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48382);
                        }
                        else if (stat.Level == 2)
                        {
                            StatusLabel2.Text = StringTable.LookupString(48277);
                        }
                        else
                        {
                            StatusLabel2.Text = StringTable.LookupString(48314);
                        }

                        // The whole device goes to BuildDevice, as in the multichannel branch.
                        BuildDevice(szdt, device);
                    }
                    else if (szDeviceType.Contains(DeviceTypeName.PocketReceiver))
                    {
                        // The receiver, transmitter and handheld branches share one pattern. Each
                        // shows the info tab with its own title and its own tab, removes a
                        // string-table text from the key, and looks up the parent device. It then
                        // looks for the entry whose Id equals the row's friendly name.
                        AppUtils.RemoveFromParent(deviceInfoTab);
                        AppUtils.RemoveFromParent(ReceiverTab);
                        deviceInfoTab.Parent = this.detailTabs;
                        // The shared info tab gets a title that depends on the device type,
                        // because the same tab page is reused by three branches.
                        deviceInfoTab.Text = StringTable.LookupString(48197);
                        infoNameLabel.Text = szFriendlyName;
                        UnitIdLabel.Text = szDeviceModel;
                        firmwareLabel.Text = szBoltReference;
                        infoIndexLabel.Text = szBoltIndex;

                        ReceiverTab.Parent = this.detailTabs;
                        firstLabel.Text = szFriendlyName;
                        thirdLabel.Text = szDeviceModel;

                        if (currentMode == "")
                        {
                            ReceiverTab.Parent = null;
                        }

                        // Replace removes every occurrence of the text, not just a trailing one,
                        // and the stripped key is what the error message shows. When the text is
                        // empty, Replace throws ArgumentException, which the outer catch reports.
                        szdt = szdt.Replace(StringTable.LookupString(48225), "");

                        // Load device

                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        // This is a linear scan of Entries.Values. The first entry whose Id equals
                        // the friendly name (ordinal string equality) is used. With duplicate Ids,
                        // the one chosen depends on the collection's enumeration order. The cast
                        // to the device base type throws into the outer catch when the object is
                        // not one.
                        found = false;
                        record = null;
                        foreach (Channel entry in ((ChannelDevice)device).Entries.Values)
                        {
                            if (entry.Id == szFriendlyName)
                            {
                                record = entry;
                                found = true;
                                break;
                            }
                        }

                        // found and record are reset before the scan, so a match from an earlier
                        // branch or call cannot leak into this decision.
                        if (found)
                        {
                            // Unlike the charger and multichannel branches, BuildDevice receives
                            // the matched entry rather than the parent device.
                            BuildDevice(szdt, record);
                        }
                        else
                        {
                            // When the parent is found but no entry matches, the message names
                            // both the friendly name and the stripped key.
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48228) + szFriendlyName + StringTable.LookupString(48240) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();
                            return;
                        }

                    }
                    else if (szDeviceType.Contains(DeviceTypeName.PocketTransmitter))
                    {
                        // The transmitter branch follows the receiver branch step for step. Only
                        // the info tab title, the type-specific tab and the two labels it fills
                        // differ.
                        AppUtils.RemoveFromParent(deviceInfoTab);
                        AppUtils.RemoveFromParent(TransmitterTab);
                        deviceInfoTab.Parent = this.detailTabs;
                        deviceInfoTab.Text = StringTable.LookupString(48244);
                        infoNameLabel.Text = szFriendlyName;
                        UnitIdLabel.Text = szDeviceModel;
                        firmwareLabel.Text = szBoltReference;
                        infoIndexLabel.Text = szBoltIndex;

                        TransmitterTab.Parent = this.detailTabs;
                        firstValueLabel.Text = szFriendlyName;
                        secondLabel.Text = szDeviceModel;

                        if (currentMode == "")
                        {
                            TransmitterTab.Parent = null;
                        }

                        // The same string-table text is removed from the key as in the receiver
                        // branch, so both types are looked up under the bare device key.
                        szdt = szdt.Replace(StringTable.LookupString(48225), "");

                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        found = false;
                        record = null;
                        // The first entry whose Id equals the friendly name is used, as in the
                        // receiver branch.
                        foreach (Channel entry in ((ChannelDevice)device).Entries.Values)
                        {
                            if (entry.Id == szFriendlyName)
                            {
                                record = entry;
                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            // The matched transmitter entry, not its parent device, goes to
                            // BuildDevice.
                            BuildDevice(szdt, record);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48228) + szFriendlyName + StringTable.LookupString(48240) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();
                            return;
                        }

                    }
                    else if (szDeviceType.Contains(DeviceTypeName.Handheld))
                    {
                        // The handheld branch repeats the same pattern with its own tab, info tab
                        // title and target and name labels.
                        AppUtils.RemoveFromParent(deviceInfoTab);
                        AppUtils.RemoveFromParent(HandheldTab);
                        deviceInfoTab.Parent = this.detailTabs;
                        deviceInfoTab.Text = StringTable.LookupString(48149);
                        infoNameLabel.Text = szFriendlyName;
                        UnitIdLabel.Text = szDeviceModel;
                        firmwareLabel.Text = szBoltReference;
                        infoIndexLabel.Text = szBoltIndex;

                        HandheldTab.Parent = this.detailTabs;
                        targetLabel.Text = szFriendlyName;
                        nameLabel2.Text = szDeviceModel;

                        if (currentMode == "")
                        {
                            HandheldTab.Parent = null;
                        }

                        // The key is stripped before the lookup, exactly as for receivers and
                        // transmitters.
                        szdt = szdt.Replace(StringTable.LookupString(48225), "");

                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        found = false;
                        record = null;
                        // A handheld entry is selected by the same first-match rule on Id.
                        foreach (Channel entry in ((ChannelDevice)device).Entries.Values)
                        {
                            if (entry.Id == szFriendlyName)
                            {
                                record = entry;
                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            BuildDevice(szdt, record);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48228) + szFriendlyName + StringTable.LookupString(48240) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }
                    }
                    else if (szDeviceType.Contains(DeviceTypeName.MicrophoneUnit))
                    {
                        // The microphone unit and boundary branches only attach one tab and copy
                        // the name and model from the row. They do no registry lookup and do not
                        // call BuildDevice, so a device missing from the registry is not reported
                        // for these types.
                        AppUtils.RemoveFromParent(deviceInfoTab);

                        AppUtils.RemoveFromParent(microphoneUnitTab);

                        microphoneUnitTab.Parent = this.detailTabs;

                        unitNameLabel.Text = szFriendlyName;

                        unitModelLabel.Text = szDeviceModel;
                    }
                    else if (szDeviceType.Contains(DeviceTypeName.Boundary))
                    {
                        // The boundary branch mirrors the microphone unit branch with its own tab
                        // and labels.
                        AppUtils.RemoveFromParent(deviceInfoTab);

                        AppUtils.RemoveFromParent(boundaryTab);

                        boundaryTab.Parent = this.detailTabs;

                        boundaryNameLabel.Text = szFriendlyName;

                        boundaryModelLabel.Text = szDeviceModel;
                    }

                    else if(szDeviceType.Contains(StringTable.LookupString(48168)))
                    {
                        // This branch only reports the device: it removes generalTab, adds no
                        // tabs, and shows a message built from the key and an optional note.
                        AppUtils.RemoveFromParent(generalTab);

                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        // The note is appended only when the registry object is of the noted type;
                        // for any other type szAdd stays empty and the message ends without it.
                        if (device != null && device is DeviceFault)
                        {
                            szAdd = ((DeviceFault)device).Note;
                        }

                        // An exclamation box is shown even though the lookup succeeded, because
                        // this branch's purpose is the report itself.
                        System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48191) + szdt + StringTable.LookupString(41932) + szAdd, StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    else if(szDeviceType.Contains(StringTable.LookupString(41943)))
                    {
                        // This branch strips the key, finds the parent device and searches its
                        // entries by friendly name. The message is shown whether or not an entry
                        // matched.
                        AppUtils.RemoveFromParent(deviceInfoTab);

                        szdt = szdt.Replace(StringTable.LookupString(48225), "");

                        found = deviceRegistry.TryGetDevice(szdt, out device);

                        if (found == false)
                        {
                            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(48320), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            deviceList2.Select();

                            return;
                        }

                        found = false;
                        record = null;
                        // Whether or not an entry matches, the message below is still shown.
                        foreach (Channel entry in ((ChannelDevice)device).Entries.Values)
                        {
                            if (entry.Id == szFriendlyName)
                            {
                                record = entry;
                                found = true;
                                break;
                            }
                        }

                        // Extra text is added only when the matched entry is of that specific
                        // type; with no match or another entry type, szAdd stays empty.
                        if (record != null && record is UnknownChannel)
                        {
                            szAdd = ((UnknownChannel)record).Extra;
                        }

                        // The message combines the stripped key, the model from the row and the
                        // optional extra text.
                        System.Windows.Forms.MessageBox.Show(StringTable.LookupString(48444) + szdt + StringTable.LookupString(41956) + szDeviceModel + StringTable.LookupString(41932) + szAdd, StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    else if(szDeviceType.Contains(StringTable.LookupString(41862)))
                    {
                        // This branch shows a fixed string-table message and touches no tabs.
                        System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41870), StringTable.LookupString(48349), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }

                    // Reached by every branch that did not return early, including when no branch
                    // matched at all. It puts focus back on the device list.
                    deviceList2.Select();

                }
            }
            catch(Exception err6)
            {
                // Any exception from the branches, such as an invalid cast or an index error, ends
                // up here and is shown with its message. Tabs attached before the failure stay
                // attached.
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41885) + err6.Message, StringTable.LookupString(41801), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// event triggered when the user clicks on a column
        /// to sort the device list.
        /// </summary>
        private void SortDevicesByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // The device list has its own comparer and, unlike most other lists here, a
            // three-state cycle for specially tagged columns.
            try
            {
                // A sender that is not a ListView, null arguments or a negative column index end
                // the handler silently.
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // In WinForms, assigning a non-null ListViewItemSorter already sorts the list with
                // the comparer's current settings. The explicit Sort further down then applies the
                // updated column and order.
                this.deviceList2.ListViewItemSorter = sorter;

                // Columns whose Tag text equals the string-table value cycle Ascending, then
                // Descending, then None, then Ascending again; all other columns toggle between
                // Ascending and Descending. Columns[e.Column] throws for an index past the column
                // count, which the catch reports.
                if (deviceList2.Columns[e.Column].Tag != null && deviceList2.Columns[e.Column].Tag.ToString() == StringTable.LookupString(41811))
                {
                    // A click on the column the comparer already holds changes the direction; a
                    // click on any other column restarts at Ascending.
                    if (e.Column == (int)sorter.SortColumn)
                    {
                        // Invert the sort order with each click, then drop the sorting
                        if (sorter.Order == System.Windows.Forms.SortOrder.Ascending) 
                        { 
                            sorter.Order = System.Windows.Forms.SortOrder.Descending; 
                        }
                        else if (sorter.Order == System.Windows.Forms.SortOrder.Descending) 
                        { 
                            sorter.Order = System.Windows.Forms.SortOrder.None; 
                        }
                        else
                        {
                            // From None, or any other order value, the cycle starts again at
                            // Ascending.
                            sorter.Order = System.Windows.Forms.SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        // Set an initial sort order on a new column
                        sorter.SortColumn = e.Column;
                        // A new column always starts Ascending, whatever direction the previous
                        // column was in.
                        sorter.Order = System.Windows.Forms.SortOrder.Ascending;
                    }
                }
                else
                {
                    // Untagged columns have no None step: for example, three clicks on column 3
                    // give Ascending, Descending, Ascending.
                    if (e.Column == (int)sorter.SortColumn)
                    {
                        // Invert the sort order with each click
                        if (sorter.Order == System.Windows.Forms.SortOrder.Ascending) 
                        { 
                            sorter.Order = System.Windows.Forms.SortOrder.Descending; 
                        }
                        else
                        {
                            sorter.Order = System.Windows.Forms.SortOrder.Ascending; 
                        }
                    }
                    else
                    {
                        // Set an initial sort order on a new column
                        sorter.SortColumn = e.Column;
                        sorter.Order = System.Windows.Forms.SortOrder.Ascending;
                    }
                }

                // Perform the sort now
                this.deviceList2.Sort();
                // After sorting, the comparer is detached from the list. The items stay in sorted
                // order, but the list stops using the comparer. The comparer object keeps its
                // column and order, so the next click continues from them.
                this.deviceList2.ListViewItemSorter = null;
            }
            catch(Exception err)
            { 
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41821) + err.Message, StringTable.LookupString(41730), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

		// This event occurs when a column is clicked in the ListView control.

		private void SortChannelsByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
            // deviceList, with sorterOlv, uses only the two-state toggle and does not check column
            // tags.
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // Assigning the comparer here also triggers an immediate sort with its previous
                // settings before the new ones are applied.
                this.deviceList.ListViewItemSorter = sorterOlv;
				// Example: with SortColumn at 0, a click on column 2 sets column 2 to Ascending.
				// The next click on column 2 gives Descending, and a third gives Ascending again.
				if (e.Column == (int)sorterOlv.SortColumn)
				{
					// Invert the sort order with each click
					if (sorterOlv.Order == System.Windows.Forms.SortOrder.Ascending) { sorterOlv.Order = System.Windows.Forms.SortOrder.Descending; }
					else { sorterOlv.Order = System.Windows.Forms.SortOrder.Ascending; }
				}
				else
				{
					// Set an initial sort order on a new column
					sorterOlv.SortColumn = e.Column; 
					sorterOlv.Order = System.Windows.Forms.SortOrder.Ascending;
				}
				// Perform the sort now
				this.deviceList.Sort();
				// Detaching the comparer stops the list from using it after this sort, while
				// sorterOlv keeps its state for the next click.
				this.deviceList.ListViewItemSorter = null;
            }
            catch(Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41732) + err.Message, StringTable.LookupString(41778), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
		}

        /// <summary>
        /// Sorts SecondaryColumnList with sorterTxs. It follows the same rules as the device list
        /// handler: three states for columns tagged with its own string-table value, two states for
        /// the rest.
        /// </summary>
        private void SortRecordsByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // As in the other handlers, attaching the comparer sorts once with its old
                // settings before the explicit Sort applies the new ones.
                this.SecondaryColumnList.ListViewItemSorter = sorterTxs;

                // The tag is compared against a different string-table value from the one the
                // device list uses, so the two lists mark their three-state columns independently.
                if (SecondaryColumnList.Columns[e.Column].Tag != null && SecondaryColumnList.Columns[e.Column].Tag.ToString() == StringTable.LookupString(41780))
                {
                    if (e.Column == (int)sorterTxs.SortColumn)
                    {
                        // Invert the sort order with each click, then drop the sorting
                        if (sorterTxs.Order == System.Windows.Forms.SortOrder.Ascending) { sorterTxs.Order = System.Windows.Forms.SortOrder.Descending; }
                        else if (sorterTxs.Order == System.Windows.Forms.SortOrder.Descending) { sorterTxs.Order = System.Windows.Forms.SortOrder.None; }
                        else { sorterTxs.Order = System.Windows.Forms.SortOrder.Ascending; }
                    }
                    else
                    {
                        // Set an initial sort order on a new column
                        sorterTxs.SortColumn = e.Column;
                        sorterTxs.Order = System.Windows.Forms.SortOrder.Ascending;
                    }
                }
                else
                {
                    // Untagged columns toggle between Ascending and Descending only.
                    if (e.Column == (int)sorterTxs.SortColumn)
                    {
                        // Invert the sort order with each click
                        if (sorterTxs.Order == System.Windows.Forms.SortOrder.Ascending) { sorterTxs.Order = System.Windows.Forms.SortOrder.Descending; }
                        else { sorterTxs.Order = System.Windows.Forms.SortOrder.Ascending; }
                    }
                    else
                    {
                        // Set an initial sort order on a new column
                        sorterTxs.SortColumn = e.Column;
                        sorterTxs.Order = System.Windows.Forms.SortOrder.Ascending;
                    }
                }
                // Perform the sort now
                this.SecondaryColumnList.Sort();
                // The comparer is detached after the sort, but sorterTxs keeps its column and
                // order between clicks.
                this.SecondaryColumnList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41670) + err.Message, StringTable.LookupString(41709), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }


        }
        /// <summary>
        /// Sorts TertiaryColumnList with sorterRll using only the two-state toggle; column tags are
        /// not checked.
        /// </summary>
        private void SortEventsByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // Each list has its own comparer field, so sort state on one list never affects
                // another.
                this.TertiaryColumnList.ListViewItemSorter = sorterRll;

                // A repeated click on the same column flips the direction; any order other than
                // Ascending becomes Ascending.
                if (e.Column == (int)sorterRll.SortColumn)
                {
                    // Invert the sort order with each click
                    if (sorterRll.Order == System.Windows.Forms.SortOrder.Ascending) { sorterRll.Order = System.Windows.Forms.SortOrder.Descending; }
                    else { sorterRll.Order = System.Windows.Forms.SortOrder.Ascending; }
                }
                else
                {
                    // Set an initial sort order on a new column
                    sorterRll.SortColumn = e.Column;
                    sorterRll.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                // Perform the sort now
                this.TertiaryColumnList.Sort();
                // The comparer is removed once the list has been sorted, as in every sort handler
                // here.
                this.TertiaryColumnList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41719) + err.Message, StringTable.LookupString(41644), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Sorts ItemList with sorterAlr using the two-state toggle.
        /// </summary>
        private void SortLogByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // sorterAlr keeps SortColumn and Order between clicks; the ListView itself holds
                // it only during this handler.
                this.ItemList.ListViewItemSorter = sorterAlr;

                if (e.Column == (int)sorterAlr.SortColumn)
                {
                    // Invert the sort order with each click
                    if (sorterAlr.Order == System.Windows.Forms.SortOrder.Ascending) { sorterAlr.Order = System.Windows.Forms.SortOrder.Descending; }
                    else { sorterAlr.Order = System.Windows.Forms.SortOrder.Ascending; }
                }
                else
                {
                    // Set an initial sort order on a new column
                    sorterAlr.SortColumn = e.Column;
                    sorterAlr.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                // Perform the sort now
                this.ItemList.Sort();
                // The comparer is cleared after the sort, leaving the items in their sorted order.
                this.ItemList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41654) + err.Message, StringTable.LookupString(41569), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Sorts ChannelList with sorterRss using the two-state toggle.
        /// </summary>
        private void SortAlarmsByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // Assigning the comparer triggers one sort with its old settings; the Sort call
                // below repeats it with the new ones.
                this.ChannelList.ListViewItemSorter = sorterRss;

                if (e.Column == (int)sorterRss.SortColumn)
                {
                    // Invert the sort order with each click
                    if (sorterRss.Order == System.Windows.Forms.SortOrder.Ascending) { sorterRss.Order = System.Windows.Forms.SortOrder.Descending; }
                    else { sorterRss.Order = System.Windows.Forms.SortOrder.Ascending; }
                }
                else
                {
                    // Set an initial sort order on a new column
                    sorterRss.SortColumn = e.Column;
                    sorterRss.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                // Perform the sort now
                this.ChannelList.Sort();
                this.ChannelList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41579) + err.Message, StringTable.LookupString(41493), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Sorts SixthColumnList with sorterControls using the two-state toggle.
        /// </summary>
        private void SortTagsByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // The guards above run before this assignment, so an ignored click leaves the
                // list's sorter untouched.
                this.SixthColumnList.ListViewItemSorter = sorterControls;

                if (e.Column == (int)sorterControls.SortColumn)
                {
                    // Invert the sort order with each click
                    if (sorterControls.Order == System.Windows.Forms.SortOrder.Ascending) { sorterControls.Order = System.Windows.Forms.SortOrder.Descending; }
                    else { sorterControls.Order = System.Windows.Forms.SortOrder.Ascending; }
                }
                else
                {
                    // Set an initial sort order on a new column
                    sorterControls.SortColumn = e.Column;
                    sorterControls.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                // Perform the sort now
                this.SixthColumnList.Sort();
                this.SixthColumnList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41503) + err.Message, StringTable.LookupString(41408), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Sorts SelectedDeviceList with sorterLink using the two-state toggle.
        /// </summary>
        private void SortUsersByColumn(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is System.Windows.Forms.ListView)) { return; }
                if (e == null) { return; }
                if (e.Column < 0) { return; }

                // Like the others, this handler changes only its own comparer's column and order.
                this.SelectedDeviceList.ListViewItemSorter = sorterLink;

                if (e.Column == (int)sorterLink.SortColumn)
                {
                    // Invert the sort order with each click
                    if (sorterLink.Order == System.Windows.Forms.SortOrder.Ascending) { sorterLink.Order = System.Windows.Forms.SortOrder.Descending; }
                    else { sorterLink.Order = System.Windows.Forms.SortOrder.Ascending; }
                }
                else
                {
                    // Set an initial sort order on a new column
                    sorterLink.SortColumn = e.Column;
                    sorterLink.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                // Perform the sort now
                this.SelectedDeviceList.Sort();
                // After sorting, the list no longer holds a comparer; sorterLink carries the state
                // to the next click.
                this.SelectedDeviceList.ListViewItemSorter = null;
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41418) + err.Message, StringTable.LookupString(41452), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows a single string-table text in a plain message box with no caption and the default
        /// OK button.
        /// </summary>
        private void ShowHelpNotice(Device device)
        {
            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41462));
        }

        /// <summary>
        /// Shows a single string-table text in a plain message box with no caption and the default
        /// OK button.
        /// </summary>
        private void ShowAboutNotice(Device device)
        {
            System.Windows.Forms.MessageBox.Show(StringTable.LookupString(41465));
        }
        #endregion

    }
}
