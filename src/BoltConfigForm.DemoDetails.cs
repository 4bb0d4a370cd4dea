/*
 * Fills two device lists with fixed rows built from ResourceStrings lookups. When a row of
 * deviceList2 is selected, it rebuilds detailTabs with the tab pages and default field values for
 * that row's device type. ShowSelectedDeviceDetails2 reads model, unit id, firmware and detail
 * from fixed sub-item columns and takes the branch for the first device type name that the row
 * text contains. Inside a branch, the model text picks variant strings. Setting a page's Parent to
 * detailTabs shows it, and an empty currentMode detaches some pages again. Each handler reports
 * any exception in a message box, and each does its work only while lockButton is checked.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using System;
using System.CodeDom.Compiler;
using System.Net.NetworkInformation;

using BoltConfig.Devices;
using System.Collections.Generic;
namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Handles a selection in deviceList2 by resetting the detail controls for the selected
		/// row's device type. Each call writes its defaults again, so fields a branch writes never
		/// keep values from an earlier selection. Fields a branch does not touch keep whatever they
		/// held.
		/// </summary>
		private void ShowSelectedDeviceDetails2(object sender, System.EventArgs e)
		{
			try
			{
				// While lockButton is unchecked, the handler changes nothing, not even when the
				// selection is cleared.
				if (!lockButton.Checked)
					return;
				// With no selected row, the pages are cleared and the handler stops.
				// deviceNameLabel keeps its last text.
				if (deviceList2.SelectedItems.Count == 0)
				{
					ClearDetailTabs(detailTabs);
					return;
				}
				// Only the first selected item is read. Any further selected rows are ignored.
				ListViewItem item = deviceList2.SelectedItems[0];
				string typeName = item.Text;
				// Empty strings stand in for columns the row lacks. A row with only its type text
				// yields an empty model, unit id, firmware and detail.
				string model = "";
				string unitId = "";
				string firmware = "";

				string detail;
				detail = "";

				// Each read is guarded by SubItems.Count, which counts the item's own text at
				// index 0. For example, a row with a count of 5 gives model (index 1) and unit id
				// (index 4), but firmware and detail stay empty. Column 3 is never read here.
				if (item.SubItems.Count > 1)
					model = item.SubItems[1].Text;
				if (item.SubItems.Count > 4)
					unitId = item.SubItems[4].Text;
				if (item.SubItems.Count > 5)
					firmware = item.SubItems[5].Text;
				if (item.SubItems.Count > 6)
					detail = item.SubItems[6].Text;


				// Column 2 holds the device name. A row too short to have it shows a fixed lookup
				// string instead.
				if (item.SubItems.Count > 2)
				{
					deviceNameLabel.Text = item.SubItems[2].Text;
				}
				else
				{
					deviceNameLabel.Text = ResourceStrings.LookupString(76676);
				}

				// Pages are cleared only after the name label is set and before any branch
				// attaches its own pages. Each branch therefore builds on the state that
				// ClearDetailTabs leaves.
				ClearDetailTabs(detailTabs);

				// Branches are tested in order and the first match wins, so a type name that
				// contains several DeviceTypeName values takes the earliest branch. The second
				// test upper-cases both sides, making it a case-insensitive search for typeName
				// inside the DumpConstants text. Any typeName found there in any letter case takes
				// this branch, and an empty typeName always passes because every string contains
				// the empty string.
				if (typeName.Contains(DeviceTypeName.Charger) || Device.DumpConstants().ToUpper().Contains(typeName.ToUpper()) == true)
				{
					InputValidator.ParentRemove(generalTab);
					InputValidator.ParentRemove(chargerTab);
					// Setting Parent appends a page to detailTabs. The assignments below therefore
					// fix the tab order: chargerTab, detailTab, summaryTab, then generalTab.
					chargerTab.Parent = detailTabs;
					deviceNameBox.Text = model;
					ChannelNameBox.Text = "";
					detailTab.Parent = detailTabs;
					headerNameLabel.Text = model;
					PrimaryColumnList.Items.Clear();
					resultCountTextBox.Text = ResourceStrings.LookupString(76684);
					scanCountTextBox.Text = ResourceStrings.LookupString(76684);
					summaryTab.Parent = detailTabs;
					summaryNameLabel.Text = model;
					chargerModelLabel.Text = firmware;
					ChannelIdBox.Text = ResourceStrings.LookupString(76690);
					ChannelAddressBox.Text = ResourceStrings.LookupString(76694);
					ChannelOffRadio.Checked = true;
					primaryLabel.Text = ResourceStrings.LookupString(76698);
					secondaryLabel.Text = ResourceStrings.LookupString(76698);
					// With an empty currentMode, the two pages just attached are detached again,
					// leaving chargerTab and generalTab. The values written into controls on the
					// detached pages stay in place.
					if (currentMode == "")
					{
						detailTab.Parent = null;
						summaryTab.Parent = null;
					}

					generalTab.Parent = detailTabs;
					currentValueLabel.Text = model;
					// currentValueLabel is written three times in this branch (model, empty,
					// model). Only the final assignment of model below remains visible.
					currentValueLabel.Text = "";

					portTextBox.Text = ResourceStrings.LookupString(76721);
					remarksTextBox.Text = ResourceStrings.LookupString(76733);
					onRadio.Checked = true;

					statusTextBox.Text = ResourceStrings.LookupString(76617);
					extraTextBox.Text = ResourceStrings.LookupString(76633);
					uniqueTextBox.Text = ResourceStrings.LookupString(76651);
					// detail comes from column 6 and firmware from column 5 of the selected row.
					nameLabel3.Text = detail;
					titleLabel.Text = firmware;
					modelLabel.Text = ResourceStrings.LookupString(76661);

					currentValueLabel.Text = model;

					// The model text picks one of five variant string sets. A model that matches
					// none of them gets no write at all to channelTextBox, defaultNameBox,
					// slotLabel or repeatLabel in this call. Some later variants also overwrite
					// ChannelAddressBox and modelLabel, replacing the defaults set above.
					if (model == ResourceStrings.LookupString(76665))
					{
						channelTextBox.Text = ResourceStrings.LookupString(76553);
						defaultNameBox.Text = ResourceStrings.LookupString(76575);
						slotLabel.Text = ResourceStrings.LookupString(76587);
						repeatLabel.Text = ResourceStrings.LookupString(76584);
					}
					else if (model == ResourceStrings.LookupString(76590))
					{
						channelTextBox.Text = ResourceStrings.LookupString(76606);
						defaultNameBox.Text = ResourceStrings.LookupString(76492);
						slotLabel.Text = ResourceStrings.LookupString(76504);
						repeatLabel.Text = ResourceStrings.LookupString(76509);
					}
					else if (model == ResourceStrings.LookupString(76515))
					{
						ChannelAddressBox.Text = ResourceStrings.LookupString(76531);
						modelLabel.Text = ResourceStrings.LookupString(76533);
						channelTextBox.Text = ResourceStrings.LookupString(76537);
						defaultNameBox.Text = ResourceStrings.LookupString(76431);
						slotLabel.Text = ResourceStrings.LookupString(76443);
						repeatLabel.Text = ResourceStrings.LookupString(76684);

					}
					else if (model == ResourceStrings.LookupString(76441))
					{
						ChannelAddressBox.Text = ResourceStrings.LookupString(76531);
						modelLabel.Text = ResourceStrings.LookupString(76533);
						channelTextBox.Text = ResourceStrings.LookupString(76463);
						defaultNameBox.Text = ResourceStrings.LookupString(76477);
						slotLabel.Text = ResourceStrings.LookupString(76509);
						repeatLabel.Text = ResourceStrings.LookupString(76684);
					}
					else if (model == ResourceStrings.LookupString(76361))
					{
						ChannelAddressBox.Text = ResourceStrings.LookupString(76531);
						channelTextBox.Text = ResourceStrings.LookupString(76372);
						defaultNameBox.Text = ResourceStrings.LookupString(76394);
						slotLabel.Text = ResourceStrings.LookupString(76406);
						repeatLabel.Text = ResourceStrings.LookupString(76684);
					}

					// Keyboard focus returns to the device list once the pages have been swapped.
					deviceList2.Select();

					return;
				}
				else if (typeName.Contains(DeviceTypeName.Multichannel))
				{

					// The multichannel branch resets every field of its pages to fixed defaults
					// and builds three grids with four rows each.
					InputValidator.ParentRemove(generalTab);
					InputValidator.ParentRemove(multichannelTab);
					InputValidator.ParentRemove(matrixTab);
					InputValidator.ParentRemove(valuesTab);

					// The pages are attached in this order: multichannelTab, matrixTab, valuesTab,
					// multichannelFirmwareTab, generalTab.
					multichannelTab.Parent = detailTabs;
					multichannelSerialLabel.Text = detail;
					multichannelFirmwareLabel.Text = firmware;
					multichannelTypeLabel.Text = ResourceStrings.LookupString(76411);
					matrixTab.Parent = detailTabs;

					valuesTab.Parent = detailTabs;
					LabelTextBox.Text = model;
					nameLabel.Text = model;

					multichannelFirmwareTab.Parent = detailTabs;
					nameValueLabel.Text = model;
					multichannelModelLabel.Text = firmware;
					generalTab.Parent = detailTabs;
					currentValueLabel.Text = model;
					detailsGrid.Rows.Clear();
					secondaryGrid.Rows.Clear();
					matrixGrid.Rows.Clear();

					// With an empty currentMode, only multichannelTab, valuesTab and generalTab
					// stay attached.
					if (currentMode == "")
					{
						matrixTab.Parent = null;
						multichannelFirmwareTab.Parent = null;
					}

					multichannelCodeLabel.Text = ResourceStrings.LookupString(76414);

					multichannelModeLabel.Text = ResourceStrings.LookupString(76303);
					StatusLabel2.Text = ResourceStrings.LookupString(76300);
					// A model equal to the string for key 76325 changes these type and status
					// labels. Further down, the same model also changes the channel texts, the
					// group, source and version selections. Every other model keeps the defaults.
					if (model == ResourceStrings.LookupString(76325))
					{
						multichannelTypeLabel.Text = ResourceStrings.LookupString(76335);
						StatusLabel2.Text = ResourceStrings.LookupString(76338);
					}

					secondNameBox.Text = ResourceStrings.LookupString(76690);
					combinedCodeBox.Text = ResourceStrings.LookupString(76233);

					currentValueLabel.Text = "";

					portTextBox.Text = ResourceStrings.LookupString(76721);
					remarksTextBox.Text = ResourceStrings.LookupString(76733);
					onRadio.Checked = true;

					statusTextBox.Text = ResourceStrings.LookupString(76250);
					extraTextBox.Text = ResourceStrings.LookupString(76633);
					uniqueTextBox.Text = ResourceStrings.LookupString(76651);

					currentValueLabel.Text = model;

					if (model == ResourceStrings.LookupString(76266))
					{
						channelTextBox.Text = ResourceStrings.LookupString(76268);
						defaultNameBox.Text = ResourceStrings.LookupString(76162);
					}
					else if (model == ResourceStrings.LookupString(76174))
					{
						channelTextBox.Text = ResourceStrings.LookupString(76176);
						defaultNameBox.Text = ResourceStrings.LookupString(76198);
					}
					else if (model == ResourceStrings.LookupString(76325))
					{
						channelTextBox.Text = ResourceStrings.LookupString(76210);
						defaultNameBox.Text = ResourceStrings.LookupString(76096);
					}

					// A SelectedIndex assignment throws ArgumentOutOfRangeException when the combo
					// holds no item at that index. For example, index 1 needs at least two items.
					// Such an exception ends the handler through the catch block, and controls
					// later in the branch keep their old values.
					deviceTypeCombo.SelectedIndex = 0;
					groupCombo.SelectedIndex = 0;

					if (model == ResourceStrings.LookupString(76325))
						groupCombo.SelectedIndex = 1;

					groupIdTextBox.Text = ResourceStrings.LookupString(76684);
					groupNameTextBox.Text = ResourceStrings.LookupString(76108);

					modeCombo.SelectedIndex = 1;
					channelIdTextBox.Text = ResourceStrings.LookupString(76684);
					channelNameTextBox.Text = ResourceStrings.LookupString(76108);
					speedCombo.SelectedIndex = 0;

					// detailsGrid is cleared again right before filling, so exactly four rows
					// remain. Each Rows.Add passes four cell values (name, label, an empty combo
					// value, false) and returns the new row's index, which is then used to reach
					// that row's third cell.
					detailsGrid.Rows.Clear();
					int newindex = -1;
					newindex = detailsGrid.Rows.Add(ResourceStrings.LookupString(76118), ResourceStrings.LookupString(76139), null, false);
					// The as cast yields null if column 2 is not a combo box column, and the
					// AddRange below would then throw into the catch block. The item list comes
					// from GetChannelLabels, keyed by the row's first-column string, and it is
					// filled before Value is set. A DataGridViewComboBoxCell whose Value is not
					// among its items raises the grid's DataError event when displayed.
					var cell = detailsGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76118)));
					cell.Value = ResourceStrings.LookupString(76684);
					newindex = detailsGrid.Rows.Add(ResourceStrings.LookupString(76136), ResourceStrings.LookupString(76157), null, false);
					var cell1 = detailsGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell1.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76136)));
					cell1.Value = ResourceStrings.LookupString(76684);
					newindex = detailsGrid.Rows.Add(ResourceStrings.LookupString(76034), ResourceStrings.LookupString(76055), null, false);
					var cell2 = detailsGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell2.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76034)));
					cell2.Value = ResourceStrings.LookupString(76684);
					newindex = detailsGrid.Rows.Add(ResourceStrings.LookupString(76052), ResourceStrings.LookupString(76073), null, false);
					var cell3 = detailsGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell3.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76052)));
					cell3.Value = ResourceStrings.LookupString(76684);

					// secondaryGrid repeats the four second-column labels of detailsGrid (keys
					// 76139, 76157, 76055, 76073) but uses different first-column keys. Its
					// channel lists therefore come from different GetChannelLabels calls.
					secondaryGrid.Rows.Clear();
					newindex = secondaryGrid.Rows.Add(ResourceStrings.LookupString(76078), ResourceStrings.LookupString(76139), null, false);
					var cell4 = secondaryGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell4.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76078)));
					cell4.Value = ResourceStrings.LookupString(76684);
					newindex = secondaryGrid.Rows.Add(ResourceStrings.LookupString(75971), ResourceStrings.LookupString(76157), null, false);
					var cell5 = secondaryGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell5.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(75971)));
					cell5.Value = ResourceStrings.LookupString(76684);
					newindex = secondaryGrid.Rows.Add(ResourceStrings.LookupString(75984), ResourceStrings.LookupString(76055), null, false);
					var cell6 = secondaryGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell6.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(75984)));
					cell6.Value = ResourceStrings.LookupString(76684);
					newindex = secondaryGrid.Rows.Add(ResourceStrings.LookupString(76005), ResourceStrings.LookupString(76073), null, false);
					var cell7 = secondaryGrid.Rows[newindex].Cells[2] as DataGridViewComboBoxCell;
					cell7.Items.AddRange(MultichannelDevice.GetChannelLabels(ResourceStrings.LookupString(76005)));
					cell7.Value = ResourceStrings.LookupString(76684);

					// matrixGrid reuses the same four labels in its last column. Row n of each
					// grid, and valueNameBox n below, carry the same label string.
					matrixGrid.Rows.Clear();
					matrixGrid.Rows.Add(ResourceStrings.LookupString(76684), ResourceStrings.LookupString(76684), ResourceStrings.LookupString(76414), ResourceStrings.LookupString(76139));
					matrixGrid.Rows.Add(ResourceStrings.LookupString(76684), ResourceStrings.LookupString(76026), ResourceStrings.LookupString(76414), ResourceStrings.LookupString(76157));
					matrixGrid.Rows.Add(ResourceStrings.LookupString(76684), ResourceStrings.LookupString(76024), ResourceStrings.LookupString(76414), ResourceStrings.LookupString(76055));
					matrixGrid.Rows.Add(ResourceStrings.LookupString(76684), ResourceStrings.LookupString(76030), ResourceStrings.LookupString(76414), ResourceStrings.LookupString(76073));


					routeTextBox1.Text = "";
					routeTextBox2.Text = "";
					routeTextBox3.Text = "";
					routeTextBox4.Text = "";

					routeChannelTextBox.Text = ResourceStrings.LookupString(76414);
					routeNameTextBox.Text = ResourceStrings.LookupString(76690);
					locationTextBox.Text = "";
					levelTextBox.Text = "";

					priorityCombo.SelectedIndex = 0;
					// The file path box starts out holding the model text.
					FilePathTextBox.Text = model;

					SourceComboBox.SelectedIndex = 0;

					// For the model with key 76325, SourceComboBox moves to index 1 and
					// VersionComboBox to index 0. Every other model gets source 0 and version 1.
					if (model == ResourceStrings.LookupString(76325))
					{
						SourceComboBox.SelectedIndex = 1;
						VersionComboBox.SelectedIndex = 0;
					}
					else
						VersionComboBox.SelectedIndex = 1;
					TargetComboBox.SelectedIndex = 0;

					CompressCheckBox.Checked = true;

					valuesHeaderLabel.Text = ResourceStrings.LookupString(76028);
					valueNameBox1.Text = ResourceStrings.LookupString(76139);
					valueNameBox2.Text = ResourceStrings.LookupString(76157);
					valueNameBox3.Text = ResourceStrings.LookupString(76055);
					valueNameBox4.Text = ResourceStrings.LookupString(76073);

					// The labels copy the box text only after the boxes are set, so each label
					// pair shows the same string at this point. Later edits to a box do not reach
					// its label through this code.
					valueNameLabel1.Text = valueNameBox1.Text;
					valueNameLabel2.Text = valueNameBox2.Text;
					valueNameLabel3.Text = valueNameBox3.Text;
					valueNameLabel4.Text = valueNameBox4.Text;


					// Eight level labels take the current Value of their level controls at
					// selection time. Later changes to those controls do not update the labels
					// from here.
					valueLevelLabel1.Text = valueLevelControl1.Value.ToString();
					valueLevelLabel2.Text = valueLevelControl2.Value.ToString();
					valueLevelLabel3.Text = valueLevelControl3.Value.ToString();
					valueLevelLabel4.Text = valueLevelControl4.Value.ToString();
					valueLevelLabel5.Text = valueLevelControl5.Value.ToString();
					valueLevelLabel6.Text = valueLevelControl6.Value.ToString();
					valueLevelLabel7.Text = valueLevelControl7.Value.ToString();
					valueLevelLabel8.Text = valueLevelControl8.Value.ToString();
					deviceList2.Select();
					return;
				}
				else if (typeName.Contains(DeviceTypeName.Stationary))
				{
					// The stationary branch sets up the same pages and header fields as the
					// multichannel branch. Its grids are only cleared, not refilled, and none of
					// the multichannel default settings are written.
					InputValidator.ParentRemove(generalTab);
					InputValidator.ParentRemove(multichannelTab);
					InputValidator.ParentRemove(matrixTab);
					InputValidator.ParentRemove(valuesTab);
					multichannelTab.Parent = detailTabs;
					multichannelSerialLabel.Text = detail;
					multichannelFirmwareLabel.Text = firmware;
					multichannelTypeLabel.Text = ResourceStrings.LookupString(76411);
					matrixTab.Parent = detailTabs;
					valuesTab.Parent = detailTabs;
					LabelTextBox.Text = model;
					nameLabel.Text = model;
					multichannelFirmwareTab.Parent = detailTabs;
					nameValueLabel.Text = model;
					multichannelModelLabel.Text = firmware;
					generalTab.Parent = detailTabs;
					currentValueLabel.Text = model;
					detailsGrid.Rows.Clear();
					secondaryGrid.Rows.Clear();
					matrixGrid.Rows.Clear();
					if (currentMode == "")
					{
						matrixTab.Parent = null;
						multichannelFirmwareTab.Parent = null;
					}

					deviceList2.Select();
					return;
				}
				else if (typeName.Contains(DeviceTypeName.PocketReceiver))
				{
					// The pocket receiver branch shows the shared deviceInfoTab under a receiver
					// heading and attaches ReceiverTab after it.
					InputValidator.ParentRemove(deviceInfoTab);
					InputValidator.ParentRemove(ReceiverTab);
					deviceInfoTab.Parent = detailTabs;
					deviceInfoTab.Text = ResourceStrings.LookupString(75918);
					infoModelLabel.Text = model;
					UnitIdLabel.Text = unitId;
					firmwareLabel.Text = firmware;
					infoDetailLabel.Text = detail;
					resultLabel.Text = ResourceStrings.LookupString(76303);

					// inputPanel is hidden for receivers. The transmitter and handheld branches
					// make it visible again, so its state always follows the last selected type
					// among these three.
					inputPanel.Visible = false;

					ReceiverTab.Parent = detailTabs;
					firstLabel.Text = model;
					thirdLabel.Text = unitId;

					// With an empty currentMode, only deviceInfoTab remains for a receiver.
					if (currentMode == "")
					{
						ReceiverTab.Parent = null;
					}

					batteryLabel.Text = ResourceStrings.LookupString(75946);
					channelNameBox.Text = ResourceStrings.LookupString(76531);
					groupIdBox.Text = ResourceStrings.LookupString(76690);
					UnitOffRadio.Checked = true;
					ReceiverAddressBox.Text = ResourceStrings.LookupString(76531);
					ReceiverIdBox.Text = ResourceStrings.LookupString(76690);

					// These indexes are positions in each combo's item list.
					// headphoneInitialLevelCombo at 12 needs at least 13 items, and
					// displayBrightnessCombo at 9 needs at least 10. A shorter list throws into
					// the catch block.
					micLevelXlrCombo.SelectedIndex = 0;
					headphoneInitialLevelCombo.SelectedIndex = 12;
					volumeSideToneCombo.SelectedIndex = 6;
					micLevelInternalCombo.SelectedIndex = 6;
					micLevelHeadsetCombo.SelectedIndex = 6;
					inputGainCombo.SelectedIndex = 1;
					autoLevelControlCombo.SelectedIndex = 0;
					inputHpFilterCombo.SelectedIndex = 1;
					inputEqPresetCombo.SelectedIndex = 0;
					noiseGateBox.Checked = false;
					noiseGateThresholdCombo.SelectedIndex = 4;
					autoEchoCancellerCheck.Checked = false;
					noiseSuppressionCombo.SelectedIndex = 0;
					inputCompressorCombo.SelectedIndex = 0;
					duckerCombo.SelectedIndex = 0;
					outputHpFilterCombo.SelectedIndex = 0;
					outputEqPresetCombo.SelectedIndex = 0;
					lockEnabledCheck.Checked = false;
					lockPinBox.Text = "";
					displayBrightnessCombo.SelectedIndex = 9;
					displayDimLevelCombo.SelectedIndex = 5;
					displayDimTimeCombo.SelectedIndex = 4;
					batteryLevelLabelA.Text = ResourceStrings.LookupString(75946);
					batteryHealthLabel.Text = ResourceStrings.LookupString(75948);
					chargingCyclesLabel.Text = ResourceStrings.LookupString(75959);
					firmwareVersionLabelA.Text = ResourceStrings.LookupString(75963);
					hardwareVersionLabelA.Text = ResourceStrings.LookupString(75966);
					deviceList2.Select();
					return;
				}
				else if (typeName.Contains(DeviceTypeName.PocketTransmitter))
				{
					// The pocket transmitter branch follows the receiver layout with
					// TransmitterTab. It shares deviceInfoTab, batteryLabel, channelNameBox,
					// groupIdBox and UnitOffRadio with the receiver and handheld branches.
					InputValidator.ParentRemove(deviceInfoTab);
					InputValidator.ParentRemove(TransmitterTab);
					deviceInfoTab.Parent = detailTabs;
					deviceInfoTab.Text = ResourceStrings.LookupString(75843);
					infoModelLabel.Text = model;
					UnitIdLabel.Text = unitId;
					firmwareLabel.Text = firmware;
					infoDetailLabel.Text = detail;
					resultLabel.Text = ResourceStrings.LookupString(76303);

					inputPanel.Visible = true;
					detailLabel.Text = ResourceStrings.LookupString(75868);
					// Only the model with key 75877 replaces the default detail label text.
					if (model == ResourceStrings.LookupString(75877))
					{
						detailLabel.Text = ResourceStrings.LookupString(75893);
					}

					TransmitterTab.Parent = detailTabs;
					firstValueLabel.Text = model;
					secondLabel.Text = unitId;

					// With an empty currentMode, TransmitterTab is detached and only deviceInfoTab
					// remains.
					if (currentMode == "")
					{
						TransmitterTab.Parent = null;
					}

					batteryLabel.Text = ResourceStrings.LookupString(75946);
					channelNameBox.Text = ResourceStrings.LookupString(76531);
					groupIdBox.Text = ResourceStrings.LookupString(76690);
					UnitOffRadio.Checked = true;
					TransmitterAddressBox.Text = ResourceStrings.LookupString(76531);
					TransmitterIdBox.Text = ResourceStrings.LookupString(76690);

					// These are the same default positions the receiver branch uses for its
					// matching controls, so both pages start with identical settings.
					micLevelXlrBox.SelectedIndex = 0;
					headphoneInitialLevelBox.SelectedIndex = 12;
					sideToneVolumeBox.SelectedIndex = 6;
					micLevelInternalBox.SelectedIndex = 6;
					micLevelHeadsetBox.SelectedIndex = 6;
					transmitterInputGainCombo.SelectedIndex = 1;
					autoLevelControlCheckBox.SelectedIndex = 0;
					inputHpFilterBox.SelectedIndex = 1;
					inputEqPresetBox.SelectedIndex = 0;
					inputNoiseGateCheckBox.Checked = false;
					noiseGateThresholdBox.SelectedIndex = 4;
					inputAutoEchoCancellerCheckBox.Checked = false;
					noiseSuppressionCheckBox.SelectedIndex = 0;
					inputCompressorCheckBox.SelectedIndex = 0;
					duckerCheckBox.SelectedIndex = 0;
					outputHpFilterBox.SelectedIndex = 0;
					eqPresetBox.SelectedIndex = 0;
					transmitterLockEnabledCheck.Checked = false;
					transmitterLockPinBox.Text = "";
					displayBrightnessBox.SelectedIndex = 9;
					displayDimLevelBox.SelectedIndex = 5;
					displayDimTimeBox.SelectedIndex = 4;
					batteryLevelBox.Text = ResourceStrings.LookupString(75946);
					batteryHealthBox.Text = ResourceStrings.LookupString(75948);
					chargingCyclesBox.Text = ResourceStrings.LookupString(75959);
					firmwareVersionBox.Text = ResourceStrings.LookupString(75963);
					transmitterHardwareVersionLabel.Text = ResourceStrings.LookupString(75966);
					// Channel, flag and extra combo defaults are written only for transmitter and
					// handheld pages. The receiver branch has no matching controls.
					transmitterChannelComboBox.SelectedIndex = 6;
					transmitterPrimaryFlagBox.Checked = false;
					transmitterFlagModeCombo.SelectedIndex = 1;
					transmitterSecondaryFlagBox.Checked = false;
					transmitterExtraCombo1.SelectedIndex = 0;
					transmitterExtraCombo2.SelectedIndex = 0;
					transmitterExtraCombo3.SelectedIndex = 0;
					transmitterExtraCombo4.SelectedIndex = 2;
					deviceList2.Select();
					return;
				}
				else if (typeName.Contains(DeviceTypeName.Handheld))
				{
					// The handheld branch uses the same structure as the transmitter branch, with
					// HandheldTab and its own controls. Its detail label variant depends on the
					// model with key 75797.
					InputValidator.ParentRemove(deviceInfoTab);
					InputValidator.ParentRemove(HandheldTab);
					deviceInfoTab.Parent = detailTabs;
					deviceInfoTab.Text = ResourceStrings.LookupString(75778);
					infoModelLabel.Text = model;
					UnitIdLabel.Text = unitId;
					firmwareLabel.Text = firmware;
					infoDetailLabel.Text = detail;
					resultLabel.Text = ResourceStrings.LookupString(76303);

					inputPanel.Visible = true;
					detailLabel.Text = ResourceStrings.LookupString(75868);
					if (model == ResourceStrings.LookupString(75797))
					{
						detailLabel.Text = ResourceStrings.LookupString(75813);
					}


					HandheldTab.Parent = detailTabs;
					targetLabel.Text = model;
					nameLabel2.Text = unitId;

					// With an empty currentMode, HandheldTab is detached and only deviceInfoTab
					// remains.
					if (currentMode == "")
					{
						HandheldTab.Parent = null;
					}

					batteryLabel.Text = ResourceStrings.LookupString(75946);
					channelNameBox.Text = ResourceStrings.LookupString(76531);
					groupIdBox.Text = ResourceStrings.LookupString(76690);
					UnitOffRadio.Checked = true;
					HandheldAddressBox.Text = ResourceStrings.LookupString(76531);
					HandheldIdBox.Text = ResourceStrings.LookupString(76690);

					// These index and checkbox defaults match the transmitter branch position for
					// position, with the de-esser combo in the place of the input compressor.
					cb_Antenna_MicLevel.SelectedIndex = 0;
					cb_Kopfhoerer_Lautstaerke.SelectedIndex = 12;
					cb_Kopfhoerer_SideTone.SelectedIndex = 6;
					cb_Antenna_MicLevel_Internal.SelectedIndex = 6;
					cb_Antenna_MicLevel_Headset.SelectedIndex = 6;
					handheldInputGainCombo.SelectedIndex = 1;
					cb_Antenna_LevelControl.SelectedIndex = 0;
					cb_Antenna_HP_GrundEinstellung.SelectedIndex = 1;
					cb_Antenna_EQ_GrundEinstellung.SelectedIndex = 0;
					cb_Antenna_NoiseGate.Checked = false;
					cb_Antenna_NG_Schwellwert.SelectedIndex = 4;
					cb_Antenna_AutoEchoCanceller.Checked = false;
					cb_Antenna_NoiseSuppression.SelectedIndex = 0;
					cb_Antenna_DeEsser.SelectedIndex = 0;
					cb_Antenna_Ducker.SelectedIndex = 0;
					cb_OutputHpFilterGrundEinstellung.SelectedIndex = 0;
					cb_OutputEqGrundEinstellung.SelectedIndex = 0;
					handheldLockEnabledCheck.Checked = false;
					cb_lockpin.Text = "";
					cb_Display_Helligkeit.SelectedIndex = 9;
					cb_Display_DimmHelligkeit.SelectedIndex = 5;
					cb_Display_DimmTimeout.SelectedIndex = 4;
					txt_VolumesBatteryLevelPercent.Text = ResourceStrings.LookupString(75946);
					txt_VolumesBatteryHealthPercent.Text = ResourceStrings.LookupString(75948);
					txt_VolumesBatteryChargeCycles.Text = ResourceStrings.LookupString(75959);
					textBox_status_firmware.Text = ResourceStrings.LookupString(75963);
					handheldHardwareVersionLabel.Text = ResourceStrings.LookupString(75966);
					// Channel index 6 and extra combo 4 at index 2 mirror the transmitter
					// defaults. The other extra combos start at index 0.
					channelComboBox.SelectedIndex = 6;
					primaryFlagBox.Checked = false;
					handheldFlagModeCombo.SelectedIndex = 1;
					secondaryFlagBox.Checked = false;
					handheldExtraCombo1.SelectedIndex = 0;
					handheldExtraCombo2.SelectedIndex = 0;
					handheldExtraCombo3.SelectedIndex = 0;
					handheldExtraCombo4.SelectedIndex = 2;
					deviceList2.Select();
					return;
				}
				else if (typeName.Contains(DeviceTypeName.MicrophoneUnit))
				{
					// The microphone unit and boundary branches attach only their own page and set
					// two labels. They pass deviceInfoTab to ParentRemove but never reattach it.
					// They do not return, so they continue to the common Select call below.
					InputValidator.ParentRemove(deviceInfoTab);
					InputValidator.ParentRemove(microphoneUnitTab);

					microphoneUnitTab.Parent = detailTabs;
					microphoneModelLabel.Text = model;
					microphoneUnitIdLabel.Text = unitId;
				}
				else if (typeName.Contains(DeviceTypeName.Boundary))
				{
					InputValidator.ParentRemove(deviceInfoTab);
					InputValidator.ParentRemove(boundaryTab);

					// The boundary page shows the model and unit id taken from columns 1 and 4.
					boundaryTab.Parent = detailTabs;
					boundaryModelLabel.Text = model;
					boundaryUnitIdLabel.Text = unitId;
				}
				// This line is reached by the microphone unit and boundary cases and by a type
				// name that matches no branch. In the no-match case, detailTabs stays as
				// ClearDetailTabs left it, and only deviceNameLabel has changed.
				deviceList2.Select();
			}
			catch (Exception ex)
			{
				// Any exception is reported here, including a combo index out of range or a null
				// combo cell. The message is the exception text after a lookup prefix. Controls
				// written before the failure keep their new values, and MessageBoxIcon.Hand shows
				// the stop icon.
				MessageBox.Show(ResourceStrings.LookupString(75830) + ex.Message, ResourceStrings.LookupString(77801), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}


		/// <summary>
		/// Rebuilds deviceList from seven fixed rows. When lockButton is unchecked, the list stays
		/// empty after the clear. Each row has a type name plus seven sub-items, giving a
		/// SubItems.Count of 8. That is the layout ShowSelectedDeviceDetails2 reads from
		/// deviceList2 rows through index 6.
		/// </summary>
		private void PopulateDeviceList(object sender, System.EventArgs e)
		{
			try
			{
				deviceList.Items.Clear();
				if (lockButton.Checked)
				{
					// Items.Add returns the new item, so ImageKey is set on it directly. The
					// sub-items are then reached through Items[n]. That index matches the row just
					// added only because the list was cleared first and rows are added in order
					// from 0 to 6.
					deviceList.Items.Add(DeviceTypeName.PocketTransmitter).ImageKey = ResourceStrings.LookupString(77811);
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77699));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77715));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77725));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77731));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77735));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77737));
					deviceList.Items[0].SubItems.Add(ResourceStrings.LookupString(77741));

					// Rows of the same type share one image key lookup, so all receiver rows show
					// the same image.
					deviceList.Items.Add(DeviceTypeName.PocketReceiver).ImageKey = ResourceStrings.LookupString(77757);
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77640));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77715));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77656));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77662));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77735));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77666));
					deviceList.Items[1].SubItems.Add(ResourceStrings.LookupString(77741));
					// The same type text can appear in several rows. Such rows differ only in
					// their sub-item strings.
					deviceList.Items.Add(DeviceTypeName.PocketReceiver).ImageKey = ResourceStrings.LookupString(77757);
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77671));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77687));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77569));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77575));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77578));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77581));
					deviceList.Items[2].SubItems.Add(ResourceStrings.LookupString(77585));
					deviceList.Items.Add(DeviceTypeName.PocketTransmitter).ImageKey = ResourceStrings.LookupString(77811);
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77601));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77687));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77617));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77623));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77626));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77629));
					deviceList.Items[3].SubItems.Add(ResourceStrings.LookupString(77585));
					deviceList.Items.Add(DeviceTypeName.PocketTransmitter).ImageKey = ResourceStrings.LookupString(77811);
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77510));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77687));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77526));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77524));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77535));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77538));
					deviceList.Items[4].SubItems.Add(ResourceStrings.LookupString(77585));
					deviceList.Items.Add(DeviceTypeName.PocketReceiver).ImageKey = ResourceStrings.LookupString(77757);
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77541));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77687));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77557));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77562));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77578));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77581));
					deviceList.Items[5].SubItems.Add(ResourceStrings.LookupString(77585));
					deviceList.Items.Add(DeviceTypeName.Handheld).ImageKey = ResourceStrings.LookupString(77565);
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77448));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77687));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77464));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77469));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77735));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77472));
					deviceList.Items[6].SubItems.Add(ResourceStrings.LookupString(77585));
					// elapsedBox is written only when rows are added. When lockButton is
					// unchecked, it keeps its previous text.
					elapsedBox.Text = ResourceStrings.LookupString(77617);
				}
			}
			catch (Exception except)
			{

				MessageBox.Show(ResourceStrings.LookupString(77476) + except.Message, ResourceStrings.LookupString(77407), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Fills PrimaryColumnList with six fixed rows, each a type name plus six sub-items. The
		/// third column copies deviceNameLabel.Text as it is when this handler runs. That label is
		/// set by ShowSelectedDeviceDetails2, whose charger branch also clears this list. A later
		/// selection does not update rows that already exist.
		/// </summary>
		private void PopulateSecondaryDeviceList(object sender, System.EventArgs e)
		{
			try
			{
				PrimaryColumnList.Items.Clear();
				if (lockButton.Checked)
				{
					// The item returned by Add is kept in a variable, so sub-items attach to the
					// right row without relying on an index into the list.
					ListViewItem i = PrimaryColumnList.Items.Add(DeviceTypeName.PocketTransmitter);
					i.ImageKey = ResourceStrings.LookupString(77409);
					i.SubItems.Add(ResourceStrings.LookupString(77425));
					i.SubItems.Add(deviceNameLabel.Text);
					i.SubItems.Add(ResourceStrings.LookupString(77313));
					i.SubItems.Add(ResourceStrings.LookupString(77319));
					i.SubItems.Add(ResourceStrings.LookupString(77323));
					i.SubItems.Add(ResourceStrings.LookupString(77325));

					// Receiver rows use a different image key lookup from transmitter rows, so the
					// two types show different images.
					ListViewItem r1 = PrimaryColumnList.Items.Add(DeviceTypeName.PocketReceiver);
					r1.ImageKey = ResourceStrings.LookupString(77329);
					r1.SubItems.Add(ResourceStrings.LookupString(77340));
					r1.SubItems.Add(deviceNameLabel.Text);
					r1.SubItems.Add(ResourceStrings.LookupString(77356));
					r1.SubItems.Add(ResourceStrings.LookupString(77362));
					r1.SubItems.Add(ResourceStrings.LookupString(77323));
					r1.SubItems.Add(ResourceStrings.LookupString(77366));
					ListViewItem r2 = PrimaryColumnList.Items.Add(DeviceTypeName.PocketReceiver);
					r2.ImageKey = ResourceStrings.LookupString(77329);
					r2.SubItems.Add(ResourceStrings.LookupString(77371));
					r2.SubItems.Add(deviceNameLabel.Text);
					r2.SubItems.Add(ResourceStrings.LookupString(77259));
					r2.SubItems.Add(ResourceStrings.LookupString(77257));
					r2.SubItems.Add(ResourceStrings.LookupString(77260));
					r2.SubItems.Add(ResourceStrings.LookupString(77271));

					// Several transmitter and receiver rows share sub-item keys, such as 77323 and
					// 77260, so those columns can show the same text across rows.
					ListViewItem t = PrimaryColumnList.Items.Add(DeviceTypeName.PocketTransmitter);
					t.ImageKey = ResourceStrings.LookupString(77409);
					t.SubItems.Add(ResourceStrings.LookupString(77275));
					t.SubItems.Add(deviceNameLabel.Text);
					t.SubItems.Add(ResourceStrings.LookupString(77291));
					t.SubItems.Add(ResourceStrings.LookupString(77289));
					t.SubItems.Add(ResourceStrings.LookupString(77292));
					t.SubItems.Add(ResourceStrings.LookupString(77303));

					ListViewItem t2 = PrimaryColumnList.Items.Add(DeviceTypeName.PocketTransmitter);
					t2.ImageKey = ResourceStrings.LookupString(77409);
					t2.SubItems.Add(ResourceStrings.LookupString(77304));
					t2.SubItems.Add(deviceNameLabel.Text);
					t2.SubItems.Add(ResourceStrings.LookupString(77192));
					t2.SubItems.Add(ResourceStrings.LookupString(77198));
					t2.SubItems.Add(ResourceStrings.LookupString(77201));
					t2.SubItems.Add(ResourceStrings.LookupString(77204));


					// The last receiver row ends the list. With lockButton checked, the list
					// always holds six rows after this handler runs.
					ListViewItem r3 = PrimaryColumnList.Items.Add(DeviceTypeName.PocketReceiver);
					r3.ImageKey = ResourceStrings.LookupString(77329);
					r3.SubItems.Add(ResourceStrings.LookupString(77215));
					r3.SubItems.Add(deviceNameLabel.Text);
					r3.SubItems.Add(ResourceStrings.LookupString(77231));
					r3.SubItems.Add(ResourceStrings.LookupString(77323));
					r3.SubItems.Add(ResourceStrings.LookupString(77260));
					r3.SubItems.Add(ResourceStrings.LookupString(77271));
				}
			}
			catch (Exception except)
			{
				// A failure while adding rows leaves the rows added so far in the list and shows
				// the exception text after a lookup prefix.
				MessageBox.Show(ResourceStrings.LookupString(77228) + except.Message, ResourceStrings.LookupString(77170), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
