/*
 * Manages the channel grid and several device list views on the main form. Grid rows come four per
 * multichannel or stationary device, added one serial at a time or rebuilt from receiverFooterList
 * using deviceRegistry. Column 1 holds the serial, column 2 the value stored as the matrix Group,
 * column 3 the group number, and column 5 the channel name. ApplyChannelSettings and
 * SaveDeviceSettings read the grid and text boxes, send the values to every listed device through
 * WriteKeyedTable, ApplyChargerSettings and SetDeviceConfig, then copy each successful write into
 * the registry objects. The remaining handlers fill charger lists, move items between the
 * available and chosen lists, and keep radio, checkbox and select-all states consistent.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using BoltConfig.Devices;
using nsoftware.IPWorksSNMP;
using System.Resources;

namespace BoltConfig
{
	public partial class BoltConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Appends four rows for the device with this serial and returns true once they are added.
		/// It warns and returns false when column 1 already holds the serial, when the registry has
		/// no device for it, when its kind is neither Multichannel nor Stationary, or when it
		/// reports other than four channel names. If lockButton is checked, the loop is skipped and
		/// the method returns true without adding anything. Any exception, including a null column
		/// 1 cell, is shown and gives false.
		/// </summary>
		private bool TryAddDeviceRow( string serial )
		{
			ExtendedDevice device;
			try {
				bool done = lockButton.Checked;
				while( !done ) {
					for( int row = 0; row < channelGrid.Rows.Count; row++ ) {
						if( ( channelGrid.Rows[ row ].Cells[ 1 ].Value.ToString( ) == serial ) ) {
							MessageBox.Show( ResourceStrings.LookupString( 7625 ) + serial + ResourceStrings.LookupString( 7629 ), ResourceStrings.LookupString( 7659 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							return false;
						}
					}
					if( !deviceRegistry.TryGetDevice( serial, out device ) ) {
						MessageBox.Show( ResourceStrings.LookupString( 7625 ) + serial + ResourceStrings.LookupString( 7667 ), ResourceStrings.LookupString( 7659 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return false;
					}
					if( device.Kind != Devices.DeviceType.Multichannel && device.Kind != Devices.DeviceType.Stationary ) {
						MessageBox.Show( ResourceStrings.LookupString( 7625 ) + serial + ResourceStrings.LookupString( 7560 ) + device.Kind.ToString( ), ResourceStrings.LookupString( 7659 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return false;
					}
					// If the registry object is not a MultichannelDevice, this cast throws and the
					// catch below reports it.
					MultichannelDevice multichannel = ( MultichannelDevice )device;
					// The new rows take the next group number after the existing ones. For
					// example, with 8 rows already present they get group "2".
					int group = channelGrid.Rows.Count / 4;
					String[] channelNames = multichannel.FindChannelNames( );
					// Each device fills exactly four grid rows, one per channel, so anything other
					// than four names is rejected before any row is added.
					if( channelNames.Length != 4 ) {
						MessageBox.Show( ResourceStrings.LookupString( 7587 ), ResourceStrings.LookupString( 7659 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return false;
					}
					for( int channel = 0; channel < 4; channel++ ) {
						channelGrid.Rows.Add( new Object[]{ multichannel.Id, serial, multichannel.ownerName, group.ToString( ), channel.ToString( ), channelNames[ channel ]} );
					}
					done = true;
				}
				return true;
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 7497 ) + ex.Message, ResourceStrings.LookupString( 7529 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
			return false;
		}

		/// <summary>
		/// Deletes every row whose column 1 equals the serial, then renumbers column 3 so the group
		/// numbers stay contiguous. Returns false with an error box if anything throws.
		/// </summary>
		private bool RemoveDeviceRow( string serial )
		{
			try {
				// Walks backward so that RemoveAt does not shift rows that have not been checked
				// yet.
				for( int row = channelGrid.Rows.Count - 1; row >= 0; row-- ) {
					if( channelGrid.Rows[ row ].Cells[ 1 ].Value.ToString( ) == serial ) {
						System.Windows.Forms.DataGridViewRowCollection rows=channelGrid.Rows;
						rows.RemoveAt(row);
					}
				}
				// Group is the row index divided by 4. If rows 4–7 are removed from 12 rows, the
				// remaining 8 rows get groups 0,0,0,0,1,1,1,1. The value is stored as an int here,
				// while the add paths store a string.
				for( int row = 0; row < channelGrid.Rows.Count; row++ ) {
					channelGrid.Rows[ row ].Cells[ 3 ].Value = ( row / 4 );
				}
				return true;
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 7539 ) + ex.Message, ResourceStrings.LookupString( 7440 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
				return false;
			}
		}

		/// <summary>
		/// Rebuilds the grid from receiverFooterList when unlocked. The grid is cleared first, so
		/// any early return leaves only the rows added before the failing item. More than 8 items
		/// is refused, which keeps the grid within 8 groups × 4 channels = 32 rows, the size of the
		/// arrays in ApplyChannelSettings.
		/// </summary>
		private void LoadGridFromList( object sender, System.EventArgs e )
		{
			try {
				if( !lockButton.Checked ) {
					channelGrid.Rows.Clear( );
					if( receiverFooterList.Items.Count > 8 ) {
						MessageBox.Show( ResourceStrings.LookupString( 7450 ), ResourceStrings.LookupString( 7371 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return;
					}
					for( int item = 0; item < receiverFooterList.Items.Count; item++ ) {
						int subItemCount = receiverFooterList.Items[ item ].SubItems.Count;
						string serial;
						// The serial is the second column of the list item. An item without it
						// stops the whole rebuild.
						if( subItemCount > 1 ) {
							serial = receiverFooterList.Items[ item ].SubItems[ 1 ].Text;
						}
						else {
							MessageBox.Show( ResourceStrings.LookupString( 7379 ) + receiverFooterList.Items[ item ].Text, ResourceStrings.LookupString( 7371 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							return;
						}
						ExtendedDevice device;
						if( !deviceRegistry.TryGetDevice( serial, out device ) ) {
							MessageBox.Show( ResourceStrings.LookupString( 7396 ) + serial + ResourceStrings.LookupString( 7400 ), ResourceStrings.LookupString( 7371 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							return;
						}
						if( device.Kind != Devices.DeviceType.Multichannel && device.Kind != Devices.DeviceType.Stationary ) {
							MessageBox.Show( ResourceStrings.LookupString( 7396 ) + serial + ResourceStrings.LookupString( 7301 ) + device.Kind.ToString( ), ResourceStrings.LookupString( 7371 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							return;
						}
						MultichannelDevice multichannel=( MultichannelDevice )device;
						for( int channel = 0; channel < 4; channel++ ) {
							// Each row is filled from the device's own Matrix at [list position,
							// channel]. The list position also becomes the group column, so item 1
							// reads Matrix[1,0..3] and gets group "1".
							channelGrid.Rows.Add( new Object[]{ multichannel.Id, serial, multichannel.Matrix[ item, channel ].Group, item.ToString( ), channel.ToString( ), multichannel.Matrix[ item, channel ].Label} );
						}
					}
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 7320 ) + ex.Message, ResourceStrings.LookupString( 7232 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Gathers up to 32 channel names (column 5) and values (column 2) in row order and
		/// validates each name. It then writes the same pair of tables to every device in
		/// receiverFooterList. A failed write warns and moves on to the next device. A list item
		/// without a serial column warns and stops the loop. After a successful write, the
		/// registry's copy of that device is updated so it matches what was sent.
		/// </summary>
		private void ApplyChannelSettings( object sender, System.EventArgs e )
		{
			String serial = "";
			String[] channelNames = new String[ 32 ];
			String[] channelValues = new String[ 32 ];
			try {
				if( !lockButton.Checked ) {
					if( receiverFooterList.Items.Count == 0 ) {
						MessageBox
						    .Show( ResourceStrings.LookupString( 7242 ), ResourceStrings.LookupString( 7257 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return;
					}
					Cursor.Current = Cursors.WaitCursor;
					// Pre-fills all 32 slots so that slots past the last grid row are sent as
					// empty names with the default value.
					for( int index = 0; index < 32; index++ ) {
						channelNames[ index ] = "";
						channelValues[ index ] = ResourceStrings.LookupString( 7265 );
					}
					for( int row = 0; row < channelGrid.Rows.Count; row++ ) {
						// A null name cell becomes an empty name and skips validation. A null
						// column 2 cell falls back to the same default value used for unused
						// slots.
						if( channelGrid.Rows[ row ].Cells[ 5 ].Value != null ) {
							channelNames[ row ] = channelGrid.Rows[ row ].Cells[ 5 ].Value.ToString( );
							if( !InputValidator.IsValidName( channelNames[ row ] ) ) {
								MessageBox.Show( ResourceStrings.LookupString( 7282 ) + channelNames[ row ], ResourceStrings.LookupString( 7257 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
								return;
							}
						}
						else {
							channelNames[ row ] = "";
						}
						if( channelGrid.Rows[ row ].Cells[ 2 ].Value != null ) {
							channelValues[ row ] = channelGrid.Rows[ row ].Cells[ 2 ].Value.ToString( );
						}
						else {
							channelValues[ row ] = ResourceStrings.LookupString( 7265 );
						}
					}
					bool success = true;
					for( int item = 0; item < receiverFooterList.Items.Count; item++ ) {
						if( receiverFooterList.Items[ item ].SubItems.Count > 1 ) {
							serial = receiverFooterList.Items[ item ].SubItems[ 1 ].Text;
							bool written = WriteKeyedTable( serial, channelNames, channelValues );
							// Once any write fails, success stays false, but the loop still goes
							// on to the remaining devices.
							success = success & written;
							if( !written ) {
								MessageBox.Show( ResourceStrings.LookupString( 961 ) + serial, ResourceStrings.LookupString( 7257 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							}
							else {
								MultichannelDevice multichannel;
								if( deviceRegistry.TryGetMultichannel( serial, out multichannel ) ) {
									// Maps the flat row index onto the 8×4 matrix as index =
									// (group−1)×4 + (channel−1). For example, row 9 lands in
									// Matrix[2,1].
									int index = 0;
									for( ushort group = 1; group <= 8; group++ ) {
										for( ushort channel = 1; channel <= 4; channel++ ) {
											multichannel.Matrix[ group - 1, channel - 1 ].Label = channelNames[ index ];
											multichannel.Matrix[ group - 1, channel - 1 ].Group = channelValues[ index ];
											// A channel with an empty label gets a fixed Group
											// string instead of the grid value. The string is five
											// copies of 255 formatted with a looked-up format and
											// joined by a looked-up separator.
											if( multichannel.Matrix[ group - 1, channel - 1 ].Label == "" ) {
												multichannel.Matrix[ group - 1, channel - 1 ].Group = 255.ToString( ResourceStrings.LookupString( 1005 ) ) + ResourceStrings.LookupString( 1010 ) + 255.ToString( ResourceStrings.LookupString( 1005 ) ) + ResourceStrings.LookupString( 1010 ) + 255.ToString( ResourceStrings.LookupString( 1005 ) ) + ResourceStrings.LookupString( 1010 ) + 255.ToString( ResourceStrings.LookupString( 1005 ) ) + ResourceStrings.LookupString( 1010 ) + 255.ToString( ResourceStrings.LookupString( 1005 ) );
											}
											index++;
										}
									}
								}
							}
						}
						else {
							MessageBox.Show( ResourceStrings.LookupString( 1008 ) + receiverFooterList.Items[ item ].Text, ResourceStrings.LookupString( 7257 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							success = false;
							break;
						}
					}
					// The success box appears only when every device was written. Per-device
					// failures were already reported inside the loop.
					if( success ) {
						MessageBox.Show( ResourceStrings.LookupString( 899 ), ResourceStrings.LookupString( 925 ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
					}
					Cursor.Current = Cursors.Default;
				}
			}
			catch( System.Exception ex ) {
				Cursor.Current = Cursors.Default;
				MessageBox.Show( ResourceStrings.LookupString( 928 ) + serial + ResourceStrings.LookupString( 858 ) + ex.Message, ResourceStrings.LookupString( 863 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Reads index, comment, tag and flags from the text boxes and sends them in two passes.
		/// The first pass covers every charger in availableListView through ApplyChargerSettings.
		/// The second covers every device in receiverFooterList through SetDeviceConfig. Each pass
		/// stops at its first failure and shows its own success box only if all of its devices
		/// succeeded. Successful devices get the same values copied into their registry objects.
		/// </summary>
		private void SaveDeviceSettings( object sender, System.EventArgs e )
		{
			String chargerSerial = "";
			String multichannelSerial = "";
			try {
				if( lockButton.Checked ) {
					return;
				}
				// At least one of the two lists must have items. With both empty there is nothing
				// to send.
				if( receiverFooterList.Items.Count == 0 && availableListView.Items.Count == 0 ) {
					MessageBox.Show( ResourceStrings.LookupString( 865 ), ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
				// An empty result from ParseIndex ends the save without a message.
				string index = MultichannelDevice.ParseIndex( idTextBox.Text );
				if( index == "" ) {
					return;
				}
				string comment = nameTextBox.Text;
				string tag = tagTextBox.Text;
				string flags = secondaryValueBox.Text;
				if( !InputValidator.IsValidName( comment ) ) {
					MessageBox.Show( ResourceStrings.LookupString( 773 ) + comment, ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
				int parsedIndex;
				// The index must parse as an int. Convert.ToUInt16 further down still throws for
				// values outside 0–65535, and the catch reports that.
				if( !int.TryParse( index, out parsedIndex ) ) {
					MessageBox.Show( ResourceStrings.LookupString( 724 ) + index, ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
				Cursor.Current = Cursors.WaitCursor;
				if( !modeRadio.Checked ) {
					MessageBox.Show( ResourceStrings.LookupString( 755 ), ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					return;
				}
				// The level passed to ApplyChargerSettings and stored on each charger is 1 when
				// modeRadio is checked and 0 otherwise.
				ushort level;
				if( modeRadio.Checked ) {
					level = 1;
				}
				else {
					level = 0;
				}
				// Starting false means an empty availableListView shows no success box for the
				// charger pass.
				bool success = false;
				for( int item = 0; item < availableListView.Items.Count; item++ ) {
					if( availableListView.Items[ item ].SubItems.Count > 1 ) {
						chargerSerial = availableListView.Items[ item ].SubItems[ 1 ].Text;
						success = ApplyChargerSettings( chargerSerial, index, comment, tag, flags, level );
						if( !success ) {
							break;
						}
						Device charger;
						if( deviceRegistry.TryGetCharger( chargerSerial, out charger ) ) {
							charger.Comment = comment;
							charger.Index = Convert.ToUInt16( index );
							charger.Tag2 = tag;
							// An empty flags box leaves the stored Flags unchanged. Non-empty text
							// must convert to ushort or the catch reports it.
							if( flags != "" ) {
								charger.Flags = Convert.ToUInt16( flags );
							}
							charger.Level = level;
						}
					}
					else {
						MessageBox.Show( ResourceStrings.LookupString( 670 ) + availableListView.Items[ item ].Text, ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						success = false;
						break;
					}
				}
				if( success ) {
					MessageBox.Show( ResourceStrings.LookupString( 681 ), ResourceStrings.LookupString( 588 ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				}
				Cursor.Current = Cursors.Default;
				Cursor.Current = Cursors.WaitCursor;
				// Reset for the receiver pass so its success box reflects only that pass, under
				// the same rules as the charger pass.
				success = false;
				for( int item = 0; item < receiverFooterList.Items.Count; item++ ) {
					if( receiverFooterList.Items[ item ].SubItems.Count > 1 ) {
						multichannelSerial = receiverFooterList.Items[ item ].SubItems[ 1 ].Text;
						success = SetDeviceConfig( multichannelSerial, index, tag, flags );
						if( !success ) {
							break;
						}
						MultichannelDevice multichannel;
						if( deviceRegistry.TryGetMultichannel( multichannelSerial, out multichannel ) ) {
							// Here the index is stored in channelCount, the tag in selectedName
							// and the flags in lastChannelIndex.
							multichannel.channelCount = Convert.ToUInt16( index );
							multichannel.selectedName = tag;
							if( flags != "" ) {
								multichannel.lastChannelIndex = Convert.ToUInt16( flags );
							}
						}
					}
					else {
						MessageBox.Show( ResourceStrings.LookupString( 670 ) + receiverFooterList.Items[ item ].Text, ResourceStrings.LookupString( 893 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						success = false;
						break;
					}
				}
				if( success ) {
					MessageBox.Show( ResourceStrings.LookupString( 599 ), ResourceStrings.LookupString( 588 ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				}
				Cursor.Current = Cursors.Default;
			}
			catch( System.Exception ex ) {
				Cursor.Current = Cursors.Default;
				MessageBox.Show( ResourceStrings.LookupString( 630 ) + chargerSerial + ResourceStrings.LookupString( 536 ) + ex.Message, ResourceStrings.LookupString( 541 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// When locked, hands off to PopulateTransmitterLists and returns. Otherwise it clears all
		/// three lists and refills them with every Charger-kind device from the registry.
		/// chosenListView is only cleared here, not refilled.
		/// </summary>
		private void RefreshDeviceLists3( )
		{
			try {
				if( lockButton.Checked ) {
					PopulateTransmitterLists( this, null );
					return;
				}
				availableListView2.Items.Clear( );
				chosenListView.Items.Clear( );
				TertiaryColumnList.Items.Clear( );
				foreach( ExtendedDevice device in deviceRegistry.Values ) {
					if( device.Kind != Devices.DeviceType.Charger ) {
						continue;
					}
					string serial;
					// The displayed serial is SerialNumber when the model matches a looked-up
					// string, and Owner otherwise.
					if( device.Model == ResourceStrings.LookupString( 551 ) ) {
						serial = device.SerialNumber;
					}
					else {
						serial = device.Owner;
					}
					Device charger = ( Device )device;
					// availableListView2 gets the id and serial. TertiaryColumnList gets state,
					// label, id, serial and title, in that column order.
					availableListView2.Items.Add( charger.Id ).SubItems.Add( serial );
					System.Windows.Forms.ListViewItem row = TertiaryColumnList.Items.Add( charger.DescribeState( ) );
					row.SubItems.Add( charger.Label );
					row.SubItems.Add( charger.Id );
					row.SubItems.Add( serial );
					row.SubItems.Add( charger.Title );
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 549 ) + ex.Message, ResourceStrings.LookupString( 461 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		private void OnRefreshClick3( object sender, System.EventArgs e )
		{
			try {
				RefreshDeviceLists3( );
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 471 ) + ex.Message, ResourceStrings.LookupString( 390 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Moves the selected items of availableListView2 into chosenListView. Only the text and
		/// the second column are carried over.
		/// </summary>
		private void MoveSelectedToChosen( object sender, System.EventArgs e )
		{
			try {
				// Copying happens in a separate pass before any removal, so every selected item is
				// copied while the source indices are still unchanged.
				for( int item = 0; item < availableListView2.Items.Count; item++ ) {
					if( availableListView2.Items[ item ].Selected ) {
						System.Windows.Forms.ListViewItem added = chosenListView.Items.Add( availableListView2.Items[ item ].Text );
						if( availableListView2.Items[ item ].SubItems.Count > 1 ) {
							added.SubItems.Add( availableListView2.Items[ item ].SubItems[ 1 ] );
						}
					}
				}
				// Removal runs backward so that deleting an item does not shift the ones not yet
				// checked.
				for( int item = availableListView2.Items.Count - 1; item >= 0; item-- ) {
					if( availableListView2.Items[ item ].Selected ) {
						availableListView2.Items[ item ].Remove( );
					}
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 392 ) + ex.Message, ResourceStrings.LookupString( 440 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Mirror of MoveSelectedToChosen: selected items go from chosenListView back to
		/// availableListView2, with the same copy-then-remove-backward order.
		/// </summary>
		private void MoveSelectedToAvailable( object sender, System.EventArgs e )
		{
			try {
				for( int item = 0; item < chosenListView.Items.Count; item++ ) {
					if( chosenListView.Items[ item ].Selected ) {
						System.Windows.Forms.ListViewItem added = availableListView2.Items.Add( chosenListView.Items[ item ].Text );
						if( chosenListView.Items[ item ].SubItems.Count > 1 ) {
							added.SubItems.Add( chosenListView.Items[ item ].SubItems[ 1 ] );
						}
					}
				}
				for( int item = chosenListView.Items.Count - 1; item >= 0; item-- ) {
					if( chosenListView.Items[ item ].Selected ) {
						chosenListView.Items[ item ].Remove( );
					}
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 322 ) + ex.Message, ResourceStrings.LookupString( 374 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		private void OnListSelectionIdle( object sender, System.EventArgs e )
		{
		}

		private void OnPanelPaintIdle( object sender, System.EventArgs e )
		{
		}

		private void OnTabChangedIdle( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// Keeps related radio buttons in step. Checking any of channelRadio11, 8, 5 or 2 checks
		/// channelRadio14. When 12, 9, 6 and 3 are all checked, channelRadio15 is checked. When 10,
		/// 7, 4 and 1 are all checked, boolRadioButton is checked. A sender that is not a
		/// RadioButton shows an error and does nothing.
		/// </summary>
		private void OnRadioCheckedChanged( object sender, System.EventArgs e )
		{
			try {
				RadioButton radio = sender as RadioButton;
				if( radio == null ) {
					MessageBox.Show( ResourceStrings.LookupString( 376 ), ResourceStrings.LookupString( 308 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
					return;
				}
				string name = radio.Name;
				if( name == channelRadio11.Name || name == channelRadio8.Name || name == channelRadio5.Name || name == channelRadio2.Name ) {
					if( radio.Checked ) {
						channelRadio14.Checked = true;
					}
				}
				if( channelRadio12.Checked && channelRadio9.Checked && channelRadio6.Checked && channelRadio3.Checked ) {
					channelRadio15.Checked = true;
				}
				if( channelRadio10.Checked && channelRadio7.Checked && channelRadio4.Checked && channelRadio1.Checked ) {
					boolRadioButton.Checked = true;
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 318 ) + ex.Message, ResourceStrings.LookupString( 308 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		private void OnGridCellClickIdle( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// Makes authNotifyCheckBox follow the four auth boxes. Checking any of them turns it on,
		/// and clearing all four turns it off. Clearing one while another is still checked leaves
		/// it as it is.
		/// </summary>
		private void OnCheckBoxCheckedChanged( object sender, System.EventArgs e )
		{
			try {
				CheckBox box = sender as CheckBox;
				if( box == null ) {
					MessageBox.Show( ResourceStrings.LookupString( 221 ), ResourceStrings.LookupString( 155 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
					return;
				}
				string name = box.Name;
				if( name == authWriteCheckBox.Name || name == authReadCheckBox.Name || name == authTrapCheckBox.Name || name == authSecurityCheckBox.Name ) {
					if( box.Checked ) {
						authNotifyCheckBox.Checked = true;
					}
				}
				if( !authWriteCheckBox.Checked && !authReadCheckBox.Checked && !authTrapCheckBox.Checked && !authSecurityCheckBox.Checked ) {
					authNotifyCheckBox.Checked = false;
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 157 ) + ex.Message, ResourceStrings.LookupString( 155 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		private void OnLabelClickIdle( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// A click on the Indeterminate state, which OnDeviceItemChecked sets, is turned into
		/// Unchecked. The resulting state is then copied to every item in TertiaryColumnList. Each
		/// assignment raises the list's check events.
		/// </summary>
		private void OnSelectAllCheckedChanged( object sender, System.EventArgs e )
		{
			try {
				if( selectAllCheck.CheckState == CheckState.Indeterminate ) {
					selectAllCheck.CheckState = CheckState.Unchecked;
				}
				bool isChecked = selectAllCheck.Checked;
				foreach( System.Windows.Forms.ListViewItem item in TertiaryColumnList.Items ) {
					item.Checked = isChecked;
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 67 ) + ex.Message, ResourceStrings.LookupString( 116 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// e.Index is the position of the item whose check is changing. That item is made selected
		/// before the change completes.
		/// </summary>
		private void OnDeviceItemCheck( object sender, System.Windows.Forms.ItemCheckEventArgs e )
		{
			try {
				TertiaryColumnList.Items[ e.Index ].Selected = true;
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 126 ) + ex.Message, ResourceStrings.LookupString( 53 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Skips items that have only one column. Otherwise applyButton2 is enabled only while
		/// something is checked, and selectAllCheck mirrors the checked count: all → Checked, none
		/// → Unchecked, anything in between → Indeterminate. For example, 3 of 5 checked gives
		/// Indeterminate.
		/// </summary>
		private void OnDeviceItemChecked( object sender, System.Windows.Forms.ItemCheckedEventArgs e )
		{
			try {
				if( e == null || e.Item == null || e.Item.SubItems.Count <= 1 ) {
					return;
				}
				e.Item.Selected = true;
				if( TertiaryColumnList.CheckedItems == null ) {
					return;
				}
				if( TertiaryColumnList.CheckedItems.Count != 0 ) {
					applyButton2.Enabled = true;
				}
				else {
					applyButton2.Enabled = false;
				}
				if( TertiaryColumnList.CheckedItems.Count == TertiaryColumnList.Items.Count ) {
					selectAllCheck.CheckState = CheckState.Checked;
				}
				else if( TertiaryColumnList.CheckedItems.Count == 0 ) {
					selectAllCheck.CheckState = CheckState.Unchecked;
				}
				else {
					selectAllCheck.CheckState = CheckState.Indeterminate;
				}
			}
			catch( System.Exception ex ) {
				MessageBox.Show( ResourceStrings.LookupString( 63 ) + ex.Message, ResourceStrings.LookupString( 2036 ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
		}
	}
}
