/*
 * Fills the form's device list and stationary grid from deviceRegistry, counts devices by type,
 * and handles check and selection changes in the other device lists. When lockButton is checked,
 * most methods hand off to another handler or routine and skip their own work. The refresh and
 * count methods rebuild the list, grid and labels from scratch on each call. The detail handlers
 * read the third cell of the first selected or checked row as an ID, look it up in deviceRegistry,
 * and copy that device's fields into the form's text boxes, labels and radio buttons. Each method
 * catches any exception and shows it in a message box, so a failure stops the rest of that step
 * but leaves the form running.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BoltConfig.Devices;
namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		//This function/step refills the channel list with the chargers and, in channel mode, their active transmitters.
		private void RefreshDeviceListView()
		{
			try
			{
				// In lock mode PopulateBoundaryItems fills the list instead, and channelList is
				// not touched here.
				if(lockButton.Checked)
				{
					PopulateBoundaryItems(this, null);
					return;
				}
				// Clearing first means every call rebuilds the list from the registry, so devices
				// no longer in the registry disappear.
				channelList.Items.Clear();
				foreach(ExtendedDevice entry in deviceRegistry.Values)
				{
					// Only charger entries become top-level rows; every other kind is skipped
					// here.
					if(entry.Kind!=DeviceType.Charger)
						continue;
					// The zone column shows the serial number when the model equals resource
					// string 2805, and the owner otherwise.
					string zone;
					//Grab which field we need to use as the zone field:
					if(entry.Model==ResourceStrings.LookupString(2805))
						zone=entry.SerialNumber;
					else
						zone=entry.Owner;
					// A Charger-kind entry that is not a global::Device throws
					// InvalidCastException here; the catch reports it and the rows after it are
					// not added.
					global::Device device=(global::Device)entry;
					//Device itself:
					ListViewItem item=channelList.Items.Add(device.Label);
					item.SubItems.Add(device.Id);
					item.SubItems.Add(zone);
					item.SubItems.Add(device.Title);
					// The comment cell's Tag holds a copy of the text as loaded, kept beside the
					// displayed Text.
					ListViewItem.ListViewSubItem commentCell=item.SubItems.Add(device.Comment);
					commentCell.Tag=commentCell.Text;
					// A NextIndex below 150 gets the 2811 text appended: 149 shows as "149" plus
					// that text, while 150 shows as plain "150".
					if(device.NextIndex<150)
						item.SubItems.Add(device.NextIndex.ToString()+ResourceStrings.LookupString(2811));
					else
						item.SubItems.Add(device.NextIndex.ToString());
					// Level 0 and 1 each have their own string; any other value, negatives
					// included, gets the third string.
					if(device.Level==0)
						item.SubItems.Add(ResourceStrings.LookupString(2688));
					else if(device.Level==1)
						item.SubItems.Add(ResourceStrings.LookupString(2696));
					else
						item.SubItems.Add(ResourceStrings.LookupString(2705));
					// Two empty cells give charger rows the same nine cells as the transmitter and
					// handheld rows, which put Level and Title2 there.
					item.SubItems.Add("");
					item.SubItems.Add("");
					// Child rows are added only when modeCombo2's selected index is 1; in any
					// other mode the list holds chargers alone.
					if(modeCombo2.SelectedIndex!=1)
						continue;
					// Only pocket transmitters and handhelds with Rank 1 produce rows; other
					// entries are ignored.
					foreach(DeviceBase channel in device.Entries.Values)
					{
						if(channel.Kind==DeviceType.PocketTransmitter)
						{
							PocketTransmitterDevice transmitter=(PocketTransmitterDevice)channel;
							if(transmitter.Rank==1)
							{
								item=channelList.Items.Add(transmitter.Label);
								item.SubItems.Add(transmitter.Id);
								// Child rows show the parent charger's zone followed by the 2719
								// text.
								item.SubItems.Add(zone+ResourceStrings.LookupString(2719));
								item.SubItems.Add(transmitter.Title);
								// Only the first label is shown; an empty Labels array throws and
								// ends the refresh through the catch.
								ListViewItem.ListViewSubItem transmitterCell=item.SubItems.Add(transmitter.Labels[0]);
								transmitterCell.Tag=transmitterCell.Text;
								// The same 150 boundary and suffix as the charger rows apply to
								// NextOrdinal(0).
								if(transmitter.NextOrdinal(0)<150)
									item.SubItems.Add(transmitter.NextOrdinal(0).ToString()+ResourceStrings.LookupString(2811));
								else
									item.SubItems.Add(transmitter.NextOrdinal(0).ToString());
								// Checksum uses the same three-way mapping that Level uses for
								// charger rows.
								if(transmitter.Checksum==0)
									item.SubItems.Add(ResourceStrings.LookupString(2688));
								else if(transmitter.Checksum==1)
									item.SubItems.Add(ResourceStrings.LookupString(2696));
								else
									item.SubItems.Add(ResourceStrings.LookupString(2705));
								// The raw Level number goes in a column that charger rows leave
								// blank.
								item.SubItems.Add(transmitter.Level.ToString());
								item.SubItems.Add(transmitter.Title2);
							}
						}
						else if(channel.Kind==DeviceType.Handheld)
						{
							// The handheld branch fills the same columns, in the same order, as
							// the transmitter branch above.
							HandheldDevice handheld=(HandheldDevice)channel;
							if(handheld.Rank==1)
							{
								item=channelList.Items.Add(handheld.Label);
								item.SubItems.Add(handheld.Id);
								item.SubItems.Add(zone+ResourceStrings.LookupString(2719));
								item.SubItems.Add(handheld.Title);
								ListViewItem.ListViewSubItem handheldCell=item.SubItems.Add(handheld.Labels[0]);
								handheldCell.Tag=handheldCell.Text;
								if(handheld.NextOrdinal(0)<150)
									item.SubItems.Add(handheld.NextOrdinal(0).ToString()+ResourceStrings.LookupString(2811));
								else
									item.SubItems.Add(handheld.NextOrdinal(0).ToString());
								if(handheld.Checksum==0)
									item.SubItems.Add(ResourceStrings.LookupString(2688));
								else if(handheld.Checksum==1)
									item.SubItems.Add(ResourceStrings.LookupString(2696));
								else
									item.SubItems.Add(ResourceStrings.LookupString(2705));
								item.SubItems.Add(handheld.Level.ToString());
								item.SubItems.Add(handheld.Title2);
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				// The error text is the 2722 prefix followed by the exception message.
				MessageBox.Show(ResourceStrings.LookupString(2722)+x.Message,ResourceStrings.LookupString(2635),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step refills the stationary device grid.
		private void RefreshStationaryGrid()
		{
			try
			{
				// In lock mode PopulateDataGridRows fills the grid instead.
				if(lockButton.Checked)
				{
					PopulateDataGridRows(this, null);
					return;
				}
				// The grid is rebuilt from scratch on each call, like the channel list.
				channelGrid2.Rows.Clear();
				foreach(ExtendedDevice entry in deviceRegistry.Values)
				{
					// Only multichannel and stationary entries get grid rows.
					if(entry.Kind!=DeviceType.Multichannel&&entry.Kind!=DeviceType.Stationary)
						continue;
					// The model compared here is resource string 2637, not the one the channel
					// list uses.
					string zone;
					//Determine which zone to show:
					if(entry.Model==ResourceStrings.LookupString(2637))
						zone=entry.SerialNumber;
					else
						zone=entry.Owner;
					// Both kinds are cast to MultichannelDevice; an entry that does not derive
					// from it throws, and the catch stops the refresh.
					global::MultichannelDevice station=(global::MultichannelDevice)entry;
					bool status;
					// Status is true only when Solo is exactly 1; 0, 2 or any other value gives
					// false.
					if(station.Solo==1)
						status=true;
					else
						status=false;
					string stateText;
					// ChannelMode 0 picks between two strings by Solo, mode 1 has one fixed
					// string, and any other mode shows its number, so mode 3 shows "3".
					if(station.ChannelMode==0)
					{
						if(station.Solo==1)
							stateText=ResourceStrings.LookupString(2643);
						else
							stateText=ResourceStrings.LookupString(2653);
					}
					else if(station.ChannelMode==1)
						stateText=ResourceStrings.LookupString(2670);
					else
						stateText=station.ChannelMode.ToString();
					// Values go in column order: an unchecked first cell, label, ID, zone, title,
					// owner name, state text, then status in column index 7.
					int row=channelGrid2.Rows.Add(false,station.Label,station.Id,zone,station.Title,
						station.ownerName,stateText,status);
					// Rows.Add returning -1 means no row index is available, so the Tag step is
					// skipped.
					if(row==-1)
						continue;
					// The status cell's Tag keeps the value as loaded beside the cell's own value.
					channelGrid2.Rows[row].Cells[7].Tag=status;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2560)+x.Message,ResourceStrings.LookupString(2591),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step shows the tooltip containing the listed devices and channels:
		private void ShowListTooltip()
		{
			try
			{
				// Without a tooltip object there is nothing to show.
				if(listToolTip==null)
					return;
				// Each non-empty list adds a header, its names joined by the 2606 separator, and
				// one more separator at the end. Two devices "A" and "B" give header, "A",
				// separator, "B", separator.
				string tipText="";
				if(deviceListView.Items.Count>0)
				{
					// Device names come from the first cell of deviceListView rows, while the
					// channel part uses the second cell of channelListView rows.
					tipText=ResourceStrings.LookupString(2593)+string.Join(ResourceStrings.LookupString(2606),deviceListView.Items.Cast<ListViewItem>().Select(x=>x.SubItems[0].Text));
					tipText+=ResourceStrings.LookupString(2606);
				}
				if(channelListView.Items.Count>0)
				{
					tipText=tipText+ResourceStrings.LookupString(2611)+string.Join(ResourceStrings.LookupString(2606),channelListView.Items.Cast<ListViewItem>().Select(x=>x.SubItems[1].Text));
					tipText+=ResourceStrings.LookupString(2606);
				}
				// The status label's own tooltip gets the 2618 prefix plus the same text, apart
				// from the timed popup below.
				selectionStatusLabel.ToolTipText=ResourceStrings.LookupString(2618)+tipText;
				// The popup appears just below the tool strip, offset right by the status label's
				// width, and closes after 2000 milliseconds.
				listToolTip.Show(tipText,this,toolStrip.Location.X+selectionStatusLabel.Width,toolStrip.Location.Y+toolStrip.Height,2000);
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2531)+x.Message,ResourceStrings.LookupString(2438),
					MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function updates the labels showing how many of each device type has been found.
		private void UpdateDeviceCounts()
		{
			try
			{
				// Eight counters, one per status label.
				int countChargers=0;
				int countPocketReceivers=0;
				int countPocketTransmitters=0;
				int countHandhelds=0;
				int countBoundary=0;
				int countMics=0;
				int countMultichannels=0;
				int countStationaries=0;

				//Clear all the labels first:
				multichannelStatus.Text="";
				stationaryStatus.Text="";
				chargerStatus.Text="";
				pocketTransmitterStatus.Text="";
				pocketReceiverStatus.Text="";
				handheldStatus.Text="";
				microphoneCountLabel.Text="";
				boundaryStatus.Text="";

				multichannelStatus.Visible=false;
				stationaryStatus.Visible=false;
				chargerStatus.Visible=false;
				pocketTransmitterStatus.Visible=false;
				pocketReceiverStatus.Visible=false;
				handheldStatus.Visible=false;
				microphoneCountLabel.Visible=false;
				boundaryStatus.Visible=false;

				// In lock mode no counting happens: the labels stay hidden and
				// AutoConnectIfEnabled runs instead.
				if(lockButton.Checked)
				{
					AutoConnectIfEnabled();
					return;
				}

				//Get the string from the combo box:
				string comboBoxText="";
				// The filter text is read once. Index 0 counts every type; any other index counts
				// only the type whose DeviceTypeName equals this text.
				if(deviceTypeFilter.SelectedItem!=null)
					comboBoxText=deviceTypeFilter.SelectedItem.ToString();

				//Loop through all the devices in the network:
				foreach(ExtendedDevice D in deviceRegistry.Values)
				{
					if(D.Kind==DeviceType.Charger)
					{
						// Chargers pass the filter here, but their entries are scanned whatever
						// the filter, so sub-devices are counted under their own filter tests.
						if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.Charger)
							countChargers++;
						// Receivers, transmitters, handhelds, microphones and boundary devices are
						// counted only as entries inside chargers, never as top-level registry
						// entries.
						foreach(DeviceBase A in ((global::Device)D).Entries.Values)
						{
							if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.PocketReceiver)
							{
								if(A.Kind==DeviceType.PocketReceiver)
									countPocketReceivers++;
							}
							if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.PocketTransmitter)
							{
								if(A.Kind==DeviceType.PocketTransmitter)
									countPocketTransmitters++;
							}
							if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.Handheld)
							{
								if(A.Kind==DeviceType.Handheld)
									countHandhelds++;
							}
							if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.MicrophoneUnit)
							{
								if(A.Kind==DeviceType.MicrophoneUnit)
									countMics++;
							}
							if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.Boundary)
							{
								if(A.Kind==DeviceType.Boundary)
									countBoundary++;
							}
						}
					}
					else if(D.Kind==DeviceType.Unknown)
						countChargers++;
					// Multichannel and stationary kinds are tested on the top-level entry itself.
					if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.Multichannel)
					{
						if(D.Kind==DeviceType.Multichannel)
							countMultichannels++;
					}
					if(deviceTypeFilter.SelectedIndex==0||comboBoxText==DeviceTypeName.Stationary)
					{
						if(D.Kind==DeviceType.Stationary)
							countStationaries++;
					}
				}
				// A label is shown only for a nonzero count, as its prefix plus the number; three
				// chargers show the 2440 text followed by "3".
				if(countChargers>0)
				{
					chargerStatus.Text=ResourceStrings.LookupString(2440)+countChargers.ToString();
					chargerStatus.Visible=true;
				}
				if(countPocketReceivers>0)
				{
					pocketReceiverStatus.Text=ResourceStrings.LookupString(2454)+countPocketReceivers.ToString();
					pocketReceiverStatus.Visible=true;
				}
				if(countPocketTransmitters>0)
				{
					pocketTransmitterStatus.Text=ResourceStrings.LookupString(2467)+countPocketTransmitters.ToString();
					pocketTransmitterStatus.Visible=true;
				}
				if(countHandhelds>0)
				{
					handheldStatus.Text=ResourceStrings.LookupString(2477)+countHandhelds.ToString();
					handheldStatus.Visible=true;
				}
				if(countBoundary>0)
				{
					boundaryStatus.Text=ResourceStrings.LookupString(2490)+countBoundary.ToString();
					boundaryStatus.Visible=true;
				}
				if(countMics>0)
				{
					microphoneCountLabel.Text=ResourceStrings.LookupString(74852)+countMics.ToString();
					microphoneCountLabel.Visible=true;
				}
				if(countMultichannels>0)
				{
					multichannelStatus.Text=ResourceStrings.LookupString(2375)+countMultichannels.ToString();
					multichannelStatus.Visible=true;
				}
				if(countStationaries>0)
				{
					stationaryStatus.Text=ResourceStrings.LookupString(2384)+countStationaries.ToString();
					stationaryStatus.Visible=true;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2403)+x.Message,
					ResourceStrings.LookupString(2319),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Empty handler: raising the event it is attached to does nothing.
		/// </summary>
		private void OnIgnoredEvent(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Empty handler: raising the event it is attached to does nothing.
		/// </summary>
		private void OnUnusedNotification(object sender, EventArgs e)
		{
		}
		//This function/step selects the item whose check state is changing.
		private void SelectCheckedListItem(object sender, ItemCheckEventArgs e)
		{
			try
			{
				// ItemCheck is raised before the check state changes; selecting the row lets
				// selection-based handlers react to the row being checked. An index outside the
				// list throws into the catch.
				ItemList.Items[e.Index].Selected=true;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2321)+x.Message,
					ResourceStrings.LookupString(2366),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step enables the apply button only when both lists have checked items.
		private void UpdateActionButtons(object sender, ItemCheckedEventArgs e)
		{
			try
			{
				// ItemChecked is raised after the change, so these counts already include the new
				// state.
				ListView.CheckedListViewItemCollection selectedChecked=SelectedDeviceList.CheckedItems;
				if(selectedChecked==null)
					return;
				ListView.CheckedListViewItemCollection itemChecked=ItemList.CheckedItems;
				if(itemChecked==null)
					return;
				// The apply button needs at least one checked row in each list; either count at
				// zero disables it.
				if(SelectedDeviceList.CheckedItems.Count!=0&&ItemList.CheckedItems.Count!=0)
					ApplyButton.Enabled=true;
				else
					ApplyButton.Enabled=false;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2240)+x.Message,
					ResourceStrings.LookupString(2291),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step shows the details of the selected device.
		private void ShowSelectedDeviceDetails(object sender, EventArgs e)
		{
			string boundaryID="";
			try
			{
				// In lock mode OnThresholdListSelected handles the selection instead.
				if(lockButton.Checked)
				{
					OnThresholdListSelected(sender, e);
					return;
				}
				//Check if anything is selected:
				if(ItemList.SelectedItems.Count==0)
					return;
				// Only the first selected row is used, even if several are selected.
				ListViewItem thisitem=ItemList.SelectedItems[0];
				// The ID comes from the third cell; rows with fewer than three cells keep an empty
				// ID and get the warning below.
				if(thisitem.SubItems.Count>2)
					boundaryID=thisitem.SubItems[2].Text;
				// An empty ID warns and puts focus back on ItemList.
				if(boundaryID=="")
				{
					MessageBox.Show(ResourceStrings.LookupString(2293),ResourceStrings.LookupString(2191),
						MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ItemList.Select();
					return;
				}
				// An ID missing from the registry shows a message with the ID placed between the
				// 2199 and 2203 texts.
				if(!deviceRegistry.TryGetDevice(boundaryID,out ExtendedDevice found))
				{
					MessageBox.Show(ResourceStrings.LookupString(2199)+boundaryID+ResourceStrings.LookupString(2203),
						ResourceStrings.LookupString(2191),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ItemList.Select();
					return;
				}
				// An entry that exists but is not a global::Device gets the same message with the
				// 2224 ending.
				if(!(found is global::Device))
				{
					MessageBox.Show(ResourceStrings.LookupString(2199)+boundaryID+ResourceStrings.LookupString(2224),
						ResourceStrings.LookupString(2191),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ItemList.Select();
					return;
				}
				global::Device device=(global::Device)found;
				titleTextBox.Text=device.Comment;
				descriptionTextBox.Text=device.NextIndex.ToString();
				// The threshold label is shown with a gray background only when NextIndex is below
				// 150, the same boundary the channel list uses for its suffix.
				if(device.NextIndex>=150)
				{
					thresholdLabel.BackColor=System.Drawing.Color.Transparent;
					thresholdLabel.Visible=false;
				}
				else
				{
					thresholdLabel.BackColor=System.Drawing.Color.LightGray;
					thresholdLabel.Visible=true;
				}
				// Levels 0 and 1 each check a radio button; any other level shows a warning and
				// leaves both radio buttons unchanged.
				if(device.Level==0)
					thresholdDefaultRadioButton.Checked=true;
				else if(device.Level==1)
					thresholdRadioButton.Checked=true;
				else
				{
					MessageBox.Show(ResourceStrings.LookupString(2116)+device.Level.ToString()+ResourceStrings.LookupString(2143),
						ResourceStrings.LookupString(2191),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				}
				// The tag and flags fields are still filled after an unknown-level warning.
				thresholdTagTextBox.Text=device.Tag2;
				thresholdFlagsTextBox.Text=device.Flags.ToString();
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2050)+x.Message,
					ResourceStrings.LookupString(2100),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step selects the channel whose check state is changing.
		private void SelectCheckedGridItem(object sender, ItemCheckEventArgs e)
		{
			try
			{
				// Same as SelectCheckedListItem, but for ChannelList.
				ChannelList.Items[e.Index].Selected=true;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(2110)+x.Message,
					ResourceStrings.LookupString(4074),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step enables the save button only when both lists have checked items.
		private void UpdateApplyButtonState(object sender, ItemCheckedEventArgs e)
		{
			try
			{
				// Same check as UpdateActionButtons, applied to SixthColumnList and ChannelList
				// for the save button.
				ListView.CheckedListViewItemCollection columnChecked=SixthColumnList.CheckedItems;
				if(columnChecked==null)
					return;
				ListView.CheckedListViewItemCollection channelChecked=ChannelList.CheckedItems;
				if(channelChecked==null)
					return;
				if(SixthColumnList.CheckedItems.Count!=0&&ChannelList.CheckedItems.Count!=0)
					SaveButton.Enabled=true;
				else
					SaveButton.Enabled=false;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(4076)+x.Message,
					ResourceStrings.LookupString(3998),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step shows the details of the selected channel.
		private void ShowSelectedChannelDetails(object sender, EventArgs e)
		{
			string boundaryID="";
			try
			{
				// In lock mode OnPollListSelected handles the selection instead.
				if(lockButton.Checked)
				{
					OnPollListSelected(sender, e);
					return;
				}
				//Check if anything is selected:
				if(ChannelList.SelectedItems.Count==0)
					return;
				// As with the device details, the ID is the third cell of the first selected row.
				ListViewItem thisitem=ChannelList.SelectedItems[0];
				if(thisitem.SubItems.Count>2)
					boundaryID=thisitem.SubItems[2].Text;
				if(boundaryID=="")
				{
					MessageBox.Show(ResourceStrings.LookupString(4000),ResourceStrings.LookupString(4026),
						MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ChannelList.Select();
					return;
				}
				if(!deviceRegistry.TryGetDevice(boundaryID,out ExtendedDevice found))
				{
					MessageBox.Show(ResourceStrings.LookupString(3906)+boundaryID+ResourceStrings.LookupString(3910),
						ResourceStrings.LookupString(4026),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ChannelList.Select();
					return;
				}
				if(!(found is global::Device))
				{
					MessageBox.Show(ResourceStrings.LookupString(3906)+boundaryID+ResourceStrings.LookupString(3939),
						ResourceStrings.LookupString(4026),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					ChannelList.Select();
					return;
				}
				global::Device device=(global::Device)found;
				// All four fields are filled before the level check, so they are set even when the
				// level is unknown.
				pollNameTextBox.Text=device.Comment;
				pollTargetTextBox.Text=device.NextIndex.ToString();
				pollIntervalTextBox.Text=device.Tag2;
				pollUnitTextBox.Text=device.Flags.ToString();
				// The same 150 boundary controls the poll label.
				if(device.NextIndex>=150)
				{
					pollLabel.BackColor=System.Drawing.Color.Transparent;
					pollLabel.Visible=false;
				}
				else
				{
					pollLabel.BackColor=System.Drawing.Color.LightGray;
					pollLabel.Visible=true;
				}
				// Levels other than 0 and 1 warn and leave the radio buttons as they were.
				if(device.Level==0)
					pollDefaultRadioButton.Checked=true;
				else if(device.Level==1)
					pollRadioButton.Checked=true;
				else
				{
					MessageBox.Show(ResourceStrings.LookupString(3959)+device.Level.ToString()+ResourceStrings.LookupString(3850),
						ResourceStrings.LookupString(4026),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3885)+x.Message,
					ResourceStrings.LookupString(3814),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step checks or unchecks every channel to match the select-all checkbox.
		private void SetAllItemsChecked(object sender, EventArgs e)
		{
			try
			{
				// Each assignment may raise ChannelList's check events, so any handlers on those
				// events can run once per row.
				foreach(ListViewItem item in ChannelList.Items)
				{
					item.Checked=selectAllCheckBox.Checked;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3816)+x.Message,
					ResourceStrings.LookupString(3749),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step keeps only one item checked and selects it.
		private void SyncItemCheckState(object sender, ItemCheckEventArgs e)
		{
			try
			{
				// Null arguments, an index of -1 or a missing row end the handler without changes.
				if(e==null)
					return;
				if(SixthColumnList.Items==null)
					return;
				if(e.Index==-1)
					return;
				if(SixthColumnList.Items[e.Index]==null)
					return;
				// Every other checked row is unchecked whether this row is being checked or
				// unchecked, since NewValue is never read. Each uncheck raises ItemCheck again: if
				// row 1 is checked and the user checks row 3, the nested call for row 1 selects
				// row 1, then this call selects row 3.
				for(int i=0; i<SixthColumnList.Items.Count;i++)
				{
					if(i==e.Index)
						continue;
					if(SixthColumnList.Items[i].Checked==true)
						SixthColumnList.Items[i].Checked=false;
				}
				// Selecting the row lets selection handlers such as EnsureSelectedItemChecked run.
				if(SixthColumnList.Items[e.Index].Selected==false)
					SixthColumnList.Items[e.Index].Selected=true;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3759)+x.Message,
					ResourceStrings.LookupString(3666),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step shows the details of the checked item.
		private void ShowCheckedItemDetails(object sender, ItemCheckedEventArgs e)
		{
			string boundaryID="";
			try
			{
				if(e==null)
					return;
				if(e.Item==null)
					return;
				// The save button state is worked out here as well as in UpdateApplyButtonState.
				if(SixthColumnList.CheckedItems!=null&&ChannelList.CheckedItems!=null)
				{
					if(SixthColumnList.CheckedItems.Count!=0&&ChannelList.CheckedItems.Count!=0)
						SaveButton.Enabled=true;
					else
						SaveButton.Enabled=false;
					// With no checked row, all detail fields are emptied and the warning is
					// hidden.
					if(SixthColumnList.CheckedItems.Count==0)
					{
						commentBox2.Text="";
						enabledCheck.Text="";
						enabledCheck.Checked=false;
						Code1Box.Text="";
						Code2Box.Text="";
						Code3Box.Text="";
						Code4Box.Text="";
						CountUpDown.Text="";
						SecondValueTextBox.Text="";
						FirstValueTextBox.Text="";
						WarningLabel.BackColor=System.Drawing.Color.Transparent;
						WarningLabel.Visible=false;
						CodeOutBox.Text="";
						ChannelOutBox.Text="";
					}
				}
				// This return comes before the lock check, so OnTrapListSelected runs only while a
				// row is checked.
				if(SixthColumnList.CheckedItems.Count==0)
					return;
				if(lockButton.Checked)
				{
					OnTrapListSelected(sender, e);
					return;
				}
				// The first checked row is used; SyncItemCheckState keeps it as the only one.
				ListViewItem thisitem=SixthColumnList.CheckedItems[0];
				if(thisitem.SubItems.Count>2)
					boundaryID=thisitem.SubItems[2].Text;
				if(boundaryID=="")
				{
					MessageBox.Show(ResourceStrings.LookupString(3668),ResourceStrings.LookupString(3690),
						MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					SixthColumnList.Select();
					return;
				}
				if(!deviceRegistry.TryGetDevice(boundaryID,out ExtendedDevice found))
				{
					MessageBox.Show(ResourceStrings.LookupString(3698)+boundaryID+ResourceStrings.LookupString(3702),
						ResourceStrings.LookupString(3690),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					SixthColumnList.Select();
					return;
				}
				// Either type is accepted, but both are cast to MultichannelDevice below; a
				// StationaryDevice that does not derive from it throws into the catch.
				if(!(found is global::MultichannelDevice)&&!(found is global::StationaryDevice))
				{
					MessageBox.Show(ResourceStrings.LookupString(3698)+boundaryID+ResourceStrings.LookupString(3603),
						ResourceStrings.LookupString(3690),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					SixthColumnList.Select();
					return;
				}
				global::MultichannelDevice station=(global::MultichannelDevice)found;
				// Solo equal to 1 ticks the checkbox and gives it the 3622 text; any other value
				// clears both.
				if(station.Solo==1)
				{
					enabledCheck.Text=ResourceStrings.LookupString(3622);
					enabledCheck.Checked=true;
				}
				else
				{
					enabledCheck.Text="";
					enabledCheck.Checked=false;
				}
				commentBox2.Text=station.Title;
				// The code boxes are emptied first, so a device with no matching matrix row shows
				// blanks.
				Code1Box.Text="";
				Code2Box.Text="";
				Code3Box.Text="";
				Code4Box.Text="";
				// Eight matrix rows are scanned and each row whose first cell's Group equals
				// ownerName overwrites the four boxes, so the last match wins. Trailing spaces are
				// trimmed, and a matrix with fewer rows or columns throws.
				for(int i=0; i<8;i++)
				{
					if(station.Matrix[i,0].Group==station.ownerName)
					{
						Code1Box.Text=station.Matrix[i,0].Label.TrimEnd();
						Code2Box.Text=station.Matrix[i,1].Label.TrimEnd();
						Code3Box.Text=station.Matrix[i,2].Label.TrimEnd();
						Code4Box.Text=station.Matrix[i,3].Label.TrimEnd();
					}
				}
				CountUpDown.Text=station.ChannelCount.ToString();
				SecondValueTextBox.Text=station.selectedName;
				FirstValueTextBox.Text=station.lastChannelIndex.ToString();
				// The warning label follows the same 150 boundary, here applied to ChannelCount.
				if(station.ChannelCount>=150)
				{
					WarningLabel.BackColor=System.Drawing.Color.Transparent;
					WarningLabel.Visible=false;
				}
				else
				{
					WarningLabel.BackColor=System.Drawing.Color.LightGray;
					WarningLabel.Visible=true;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3626)+x.Message,
					ResourceStrings.LookupString(3539),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step makes sure the selected item is also checked.
		private void EnsureSelectedItemChecked(object sender, EventArgs e)
		{
			try
			{
				// This return comes before the lock check, so OnTrapListSelected runs only when a
				// row is selected.
				if(SixthColumnList.SelectedItems.Count==0)
					return;
				if(lockButton.Checked)
				{
					OnTrapListSelected(sender, e);
					return;
				}
				if(SixthColumnList.SelectedItems.Count!=0)
				{
					ListViewItem item=SixthColumnList.SelectedItems[0];
					// Setting Checked raises SixthColumnList's check events, so the handlers on
					// those events run next.
					if(item.Checked==false)
						item.Checked=true;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3541)+x.Message,
					ResourceStrings.LookupString(3461),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step makes sure the selected device is also checked.
		private void EnsureSelectedGroupChecked(object sender, EventArgs e)
		{
			try
			{
				if(SelectedDeviceList.SelectedItems.Count==0)
					return;
				// In lock mode OnAlarmListSelected handles the selection instead.
				if(lockButton.Checked)
				{
					OnAlarmListSelected(sender, e);
					return;
				}
				if(SelectedDeviceList.SelectedItems.Count!=0)
				{
					// As in EnsureSelectedItemChecked, checking the selected row raises the list's
					// check events.
					ListViewItem item=SelectedDeviceList.SelectedItems[0];
					if(item.Checked==false)
						item.Checked=true;
				}
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3471)+x.Message,
					ResourceStrings.LookupString(3512),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		//This function/step keeps only one device checked and selects it.
		private void SyncGroupCheckState(object sender, ItemCheckEventArgs e)
		{
			try
			{
				if(e==null)
					return;
				if(SelectedDeviceList.Items==null)
					return;
				if(e.Index==-1)
					return;
				if(SelectedDeviceList.Items[e.Index]==null)
					return;
				// Same single-check rule as SyncItemCheckState, applied to SelectedDeviceList;
				// each uncheck raises ItemCheck for that row in turn.
				for(int i=0; i<SelectedDeviceList.Items.Count;i++)
				{
					if(i==e.Index)
						continue;
					if(SelectedDeviceList.Items[i].Checked==true)
						SelectedDeviceList.Items[i].Checked=false;
				}
				// The row whose check is changing ends up selected, whether it is being checked or
				// unchecked.
				if(SelectedDeviceList.Items[e.Index].Selected==false)
					SelectedDeviceList.Items[e.Index].Selected=true;
			}
			catch(Exception x)
			{
				MessageBox.Show(ResourceStrings.LookupString(3394)+x.Message,
					ResourceStrings.LookupString(3430),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
	}
}
