/*
 * Fills the form's controls with fixed sample values and reports failures in a message box. The
 * list-selection handlers read which row is selected and write preset text, colors, visibility and
 * radio or check states into the matching detail controls. Two of them write only while lockButton
 * is checked. RunTimingTest rebuilds the result tree and counters from scratch, and AddGridRows
 * and AddOidRows append four rows to a grid chosen by the key string passed in. BuildTestTree
 * rebuilds the shared deviceRegistry and echoes each step to the console and, unless
 * suppressOutput is set, to outputBox. QuerySnmpValue shows what snmpManager returns for the host
 * typed in hostComboBox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BoltConfig.Devices;
using ChannelDevice = Device;
using Channel = DeviceRecord;
using RelayChannel = PocketTransmitterDevice;
using DimmerChannel = PocketReceiverDevice;
using TimerChannel = MicrophoneUnitDevice;
using SwitchDevice = StationaryDevice;
using StringTable = ResourceStrings;


namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		#region UI Event Handlers

		/// <summary>
		/// Copies the first selected row into the detail boxes, but only while lockButton is
		/// checked. An empty selection returns before anything is read.
		/// </summary>
		private void OnEntrySelected(object e, EventArgs m)
		{
			try
			{
				if( TransmitterList.SelectedItems.Count == 0 )
					return;

				string selected = TransmitterList.SelectedItems[0].Text;

				// With lockButton unchecked, the handler reads the selection and leaves every box
				// unchanged.
				if( lockButton.Checked )
				{
					selectedNameTextBox.Text = selected;

					IdBox.Text = StringTable.LookupString(88213);
					AddressBox.Text = StringTable.LookupString(88217);
					NameBox2.Text = "";

					ExtraIdBox.Text = StringTable.LookupString(88227);
					// Reads the second column of the first selected row. A row with fewer than two
					// subitems throws here, and the catch below reports it.
					StationNameBox.Text = TransmitterList.SelectedItems[0].SubItems[1].Text;

					// Checking this radio button leaves the previously checked option in the same
					// group cleared.
					ReceiverOffRadio.Checked = true;
				}
			}
			catch( Exception ex )
			{
				// The message is the looked-up prefix followed by the exception text. The caption
				// comes from a second lookup.
				MessageBox.Show( StringTable.LookupString(88229) + ex.Message, StringTable.LookupString(88161), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Uses the same lock-gated pattern as OnEntrySelected, but never reads the selected row.
		/// Any selection writes the same fixed values.
		/// </summary>
		private void OnProfileSelected(object e, EventArgs m)
		{
			try
			{
				if( ChargerSelection.SelectedItems.Count == 0 )
					return;

				if( lockButton.Checked )
				{
					SelectionIdBox.Text = StringTable.LookupString(88171);
					SelectionAddressBox.Text = StringTable.LookupString(88175);
					SelectionNameBox.Text = "";
					SelectionExtraBox.Text = StringTable.LookupString(88177);

					SelectionOffRadio.Checked = true;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(88187) + ex.Message, StringTable.LookupString(88105), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// roundCount is local and restarts at 0 on every call, so a run that succeeds always ends
		/// with the box showing "1" (0, incremented once).
		/// </summary>
		private void RunTimingTest(object e, EventArgs m)
		{
			uint roundCount = 0;

			try
			{
				roundCountBox.Text = StringTable.LookupString(88115);

				// Clearing first means the tree and nodeCountBox reflect only this run.
				resultTree.Nodes.Clear();

				string timeStamp = DateTime.Now.ToString(StringTable.LookupString(88113));
				DateTime timeStart = DateTime.Now;
				// The elapsed time is measured immediately after timeStart, so it is close to
				// zero. The format below uses the Minutes, Seconds and Milliseconds components,
				// not totals, so 62.5 s would show as 1, 2 and 500.
				TimeSpan timeElapsed = DateTime.Now - timeStart;
				string elapsedText = string.Format( StringTable.LookupString(89988), timeElapsed.Minutes, timeElapsed.Seconds, timeElapsed.Milliseconds );

				string identifier = StringTable.LookupString(90053);
				logBox.AppendText( timeStamp + StringTable.LookupString(90070) + identifier + StringTable.LookupString(90080) );

				// Adds a root node keyed by the identifier with image 0. The ?? guard keeps the
				// node text non-null if the lookup returns null.
				TreeNode treeNode = resultTree.Nodes.Add( identifier, identifier ?? "", 0 );
				// Copies the image index so the node shows the same icon when selected.
				treeNode.SelectedImageIndex = treeNode.ImageIndex;
				resultTree.ExpandAll();

				treeNode.ImageIndex = 0;
				treeNode.SelectedImageIndex = treeNode.ImageIndex;
				// Replaces the plain node text with the identifier, the start time and the elapsed
				// text.
				treeNode.Text = identifier + StringTable.LookupString(90085) + timeStart.ToString() + StringTable.LookupString(90109) + elapsedText;

				identifier = StringTable.LookupString(90015);
				logBox.AppendText( timeStamp + StringTable.LookupString(90024) + identifier + StringTable.LookupString(90080) );

				// The second root node uses image 1, and its text is rebuilt the same way with a
				// different separator lookup.
				treeNode = resultTree.Nodes.Add( identifier, identifier ?? "", 1 );
				treeNode.Text = identifier + StringTable.LookupString(90042) + timeStart.ToString() + StringTable.LookupString(90109) + elapsedText;
				treeNode.SelectedImageIndex = treeNode.ImageIndex;
				resultTree.ExpandAll();

				// The child hangs under the second root. Its image is overridden after creation
				// and the selected image is kept in step.
				TreeNode childNode = treeNode.Nodes.Add( StringTable.LookupString(89938), StringTable.LookupString(89940) + timeStart.ToString(), 1 );
				childNode.ImageIndex = 99;
				childNode.SelectedImageIndex = childNode.ImageIndex;
				resultTree.ExpandAll();

				++roundCount;
				roundCountBox.Text = roundCount.ToString();

				// Nodes.Count counts only roots, so this shows "2": the child under the second
				// root is not included.
				nodeCountBox.Text = resultTree.Nodes.Count.ToString();
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89858) + ex.Message, StringTable.LookupString(89938), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Marks status A with a green panel and a short label, and status B with a red panel and
		/// an empty label.
		/// </summary>
		private void ShowStatus(object e, EventArgs m)
		{
			try
			{
				statusPanelA.BackColor = Color.LimeGreen;

				// The looked-up text is trimmed, then passed to AppUtils.Truncate with a limit
				// argument of 8.
				statusLabelA.Text = AppUtils.Truncate( StringTable.LookupString(89906).Trim(), 8 );
				statusLabelA.BackColor = Color.LimeGreen;

				statusPanelB.BackColor = Color.Red;
				statusLabelB.Text = "";
				statusLabelB.BackColor = Color.Red;
			}
			catch( Exception ex )
			{
				MessageBox.Show( string.Concat( StringTable.LookupString(89795), ex.Message ), StringTable.LookupString(89841), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Treats row 0 as the default entry and every other row the same way. The count checks
		/// return or skip on an empty selection before SelectedIndices[0] is indexed.
		/// </summary>
		private void OnThresholdListSelected(object e, EventArgs m)
		{
			try
			{
				if( ItemList.SelectedItems.Count == 0 )
					return;

				if( ItemList.SelectedIndices.Count > 0 )
				{
					if( ItemList.SelectedIndices[0] == 0 )
					{
						titleTextBox.Text = StringTable.LookupString(89851);
						descriptionTextBox.Text = StringTable.LookupString(89853);
						// Row 0 hides the threshold label and checks the default option. Any other
						// row shows the label in LightGray and checks thresholdRadioButton.
						thresholdLabel.BackColor = Color.Transparent;
						thresholdLabel.Visible = false;

						thresholdDefaultRadioButton.Checked = true;
						// Gives focus back to the list after the radio change.
						ItemList.Select();
					}
					else
					{
						titleTextBox.Text = StringTable.LookupString(89729);
						descriptionTextBox.Text = StringTable.LookupString(89739);
						thresholdLabel.BackColor = Color.LightGray;
						thresholdLabel.Visible = true;

						thresholdRadioButton.Checked = true;
						ItemList.Select();
					}
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89743) + ex.Message, StringTable.LookupString(89672), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Follows the same row-0 versus other-row split as OnThresholdListSelected. Both branches
		/// clear the interval and unit boxes.
		/// </summary>
		private void OnPollListSelected(object e, EventArgs m)
		{
			try
			{
				if( ChannelList.SelectedItems.Count == 0 )
					return;

				if( ChannelList.SelectedIndices.Count > 0 )
				{
					if( ChannelList.SelectedIndices[0] == 0 )
					{
						pollNameTextBox.Text = StringTable.LookupString(89682);
						pollTargetTextBox.Text = StringTable.LookupString(89684);
						pollIntervalTextBox.Text = "";
						pollUnitTextBox.Text = "";
						pollLabel.BackColor = Color.Transparent;
						pollLabel.Visible = false;

						pollDefaultRadioButton.Checked = true;
						ChannelList.Select();
					}
					else
					{
						pollNameTextBox.Text = StringTable.LookupString(89688);
						pollTargetTextBox.Text = StringTable.LookupString(89698);
						pollIntervalTextBox.Text = "";
						pollUnitTextBox.Text = "";
						pollLabel.BackColor = Color.LightGray;
						pollLabel.Visible = true;

						pollRadioButton.Checked = true;
						ChannelList.Select();
					}
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89702) + ex.Message, StringTable.LookupString(89638), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Has a separate branch for each of rows 0 to 3. A selection at index 4 or beyond passes
		/// the checks and changes nothing.
		/// </summary>
		private void OnTrapListSelected(object e, EventArgs m)
		{
			try
			{
				if( SixthColumnList.SelectedItems.Count == 0 )
					return;

				if( SixthColumnList.SelectedIndices.Count > 0 )
				{
					// Only row 0 checks enabledCheck and gives it text, and it keeps the warning
					// label hidden.
					if( SixthColumnList.SelectedIndices[0] == 0 )
					{
						commentBox2.Text = StringTable.LookupString(89640);
						enabledCheck.Text = StringTable.LookupString(89656);
						enabledCheck.Checked = true;
						Code1Box.Text = StringTable.LookupString(89660);
						Code2Box.Text = StringTable.LookupString(89543);
						Code3Box.Text = StringTable.LookupString(89546);
						Code4Box.Text = StringTable.LookupString(89549);
						CountUpDown.Text = StringTable.LookupString(89552);
						SecondValueTextBox.Text = "";
						FirstValueTextBox.Text = "";
						WarningLabel.BackColor = Color.Transparent;
						WarningLabel.Visible = false;

						SixthColumnList.Select();
					}
					else if( SixthColumnList.SelectedIndices[0] == 1 )
					{
						commentBox2.Text = StringTable.LookupString(89556);
						enabledCheck.Text = "";
						enabledCheck.Checked = false;
						Code1Box.Text = StringTable.LookupString(89572);
						Code2Box.Text = StringTable.LookupString(89576);
						Code3Box.Text = StringTable.LookupString(89580);
						Code4Box.Text = StringTable.LookupString(89584);
						CountUpDown.Text = StringTable.LookupString(89588);
						SecondValueTextBox.Text = "";
						FirstValueTextBox.Text = "";
						WarningLabel.BackColor = Color.LightGray;
						WarningLabel.Visible = true;

						SixthColumnList.Select();
					}
					else if( SixthColumnList.SelectedIndices[0] == 2 )
					{
						commentBox2.Text = StringTable.LookupString(89592);
						enabledCheck.Text = "";
						enabledCheck.Checked = false;
						Code1Box.Text = StringTable.LookupString(89480);
						Code2Box.Text = StringTable.LookupString(89485);
						Code3Box.Text = StringTable.LookupString(89490);
						Code4Box.Text = StringTable.LookupString(89495);
						CountUpDown.Text = StringTable.LookupString(89492);
						SecondValueTextBox.Text = "";
						FirstValueTextBox.Text = "";
						WarningLabel.BackColor = Color.LightGray;
						WarningLabel.Visible = true;

						SixthColumnList.Select();
					}
					else if( SixthColumnList.SelectedIndices[0] == 3 )
					{
						commentBox2.Text = StringTable.LookupString(89496);
						enabledCheck.Text = "";
						enabledCheck.Checked = false;
						Code1Box.Text = StringTable.LookupString(89512);
						Code2Box.Text = StringTable.LookupString(89523);
						Code3Box.Text = StringTable.LookupString(89526);
						Code4Box.Text = StringTable.LookupString(89529);
						CountUpDown.Text = StringTable.LookupString(89532);
						SecondValueTextBox.Text = "";
						FirstValueTextBox.Text = "";
						WarningLabel.BackColor = Color.LightGray;
						WarningLabel.Visible = true;

						SixthColumnList.Select();
					}
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89408) + ex.Message, StringTable.LookupString(89344), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Row 0 colors the code box and status label LightGreen, and any other row colors them
		/// LightSalmon. Both paths show the label and check InactiveRadio.
		/// </summary>
		private void OnAlarmListSelected(object e, EventArgs m)
		{
			try
			{
				if( SelectedDeviceList.SelectedItems.Count == 0 )
					return;

				if( SelectedDeviceList.SelectedIndices.Count > 0 )
				{
					if( SelectedDeviceList.SelectedIndices[0] == 0 )
					{
						KeyText.Text = StringTable.LookupString(89354);
						AddressText.Text = StringTable.LookupString(89370);
						CodeNumeric.Text = StringTable.LookupString(89372);
						CodeNumeric.BackColor = Color.LightGreen;
						StatusLabel.BackColor = Color.LightGreen;
						StatusLabel.Visible = true;
						StatusLabel.Text = StringTable.LookupString(89376);

						InactiveRadio.Checked = true;
						SelectedDeviceList.Select();
					}
					else
					{
						KeyText.Text = StringTable.LookupString(89385);
						AddressText.Text = StringTable.LookupString(89401);
						CodeNumeric.Text = StringTable.LookupString(89283);
						CodeNumeric.BackColor = Color.LightSalmon;
						StatusLabel.BackColor = Color.LightSalmon;
						StatusLabel.Visible = true;
						StatusLabel.Text = StringTable.LookupString(89287);

						InactiveRadio.Checked = true;
						SelectedDeviceList.Select();
					}
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89295) + ex.Message, StringTable.LookupString(89223), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Applies one of two permission presets, but only when the selected row carries a
		/// non-empty value in its fourth column.
		/// </summary>
		private void OnPresetListSelected(object e, EventArgs m)
		{
			ListViewItem selectedItem;
			string presetKey = "";
			try
			{
				if( TertiaryColumnList.SelectedItems.Count == 0 )
					return;

				selectedItem = TertiaryColumnList.SelectedItems[0];
				// The count check keeps SubItems[3] from being indexed on a row with three or
				// fewer columns. Such a row leaves presetKey empty and takes the warning path.
				if( selectedItem.SubItems.Count > 3 )
					presetKey = selectedItem.SubItems[3].Text;

				// A missing key shows a warning, returns focus to the list and exits without
				// touching any control.
				if( presetKey == "" )
				{
					MessageBox.Show( StringTable.LookupString(89225), StringTable.LookupString(89251), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					TertiaryColumnList.Select();
					return;
				}

				// Preset 0 clears every auth check box and selects the first option of each
				// three-button group.
				if( TertiaryColumnList.SelectedIndices[0] == 0 )
				{
					authAdminCheckBox.Checked = false;
					authNotifyCheckBox.Checked = false;
					authWriteCheckBox.Checked = false;
					authReadCheckBox.Checked = false;
					authTrapCheckBox.Checked = false;
					authSecurityCheckBox.Checked = false;
					authLogCheckBox.Checked = false;
					authEngineCheckBox.Checked = false;
					authPrivacyCheckBox.Checked = false;

					readOnlyRadioButton.Checked = true;
					noAccessRadioButton.Checked = false;
					readWriteRadioButton.Checked = false;

					boolRadioButton.Checked = true;
					channelRadio15.Checked = false;
					channelRadio14.Checked = false;

					channelRadio10.Checked = true;
					channelRadio12.Checked = false;
					channelRadio11.Checked = false;

					channelRadio7.Checked = true;
					channelRadio9.Checked = false;
					channelRadio8.Checked = false;

					channelRadio4.Checked = true;
					channelRadio6.Checked = false;
					channelRadio5.Checked = false;

					channelRadio1.Checked = true;
					channelRadio3.Checked = false;
					channelRadio2.Checked = false;

					criticalRadioButton.Checked = true;
					setting9Level1RadioButton.Checked = false;
					fatalRadioButton.Checked = false;

					// objectIdRadioButton, lockRadioButton and setting8Level3RadioButton are set
					// unchecked in both presets.
					objectIdRadioButton.Checked = false;

					infoRadioButton.Checked = true;
					errorRadioButton.Checked = false;
					setting7Level2RadioButton.Checked = false;

					lockRadioButton.Checked = false;

					notifyRadioButton.Checked = true;
					debugRadioButton.Checked = false;
					setting8Level2RadioButton.Checked = false;

					setting8Level3RadioButton.Checked = false;
				}
				else if( TertiaryColumnList.SelectedIndices[0] == 1 )
				{
					authAdminCheckBox.Checked = true;
					authNotifyCheckBox.Checked = true;
					authWriteCheckBox.Checked = true;
					authReadCheckBox.Checked = true;
					authTrapCheckBox.Checked = true;
					authSecurityCheckBox.Checked = true;
					authLogCheckBox.Checked = false;
					authEngineCheckBox.Checked = true;
					authPrivacyCheckBox.Checked = true;

					readOnlyRadioButton.Checked = false;
					noAccessRadioButton.Checked = false;
					readWriteRadioButton.Checked = true;

					boolRadioButton.Checked = false;
					channelRadio15.Checked = false;
					channelRadio14.Checked = true;

					channelRadio10.Checked = false;
					channelRadio12.Checked = false;
					channelRadio11.Checked = true;

					channelRadio7.Checked = false;
					channelRadio9.Checked = false;
					channelRadio8.Checked = true;

					channelRadio4.Checked = false;
					channelRadio6.Checked = false;
					channelRadio5.Checked = true;

					channelRadio1.Checked = false;
					channelRadio3.Checked = false;
					channelRadio2.Checked = true;

					criticalRadioButton.Checked = false;
					setting9Level1RadioButton.Checked = true;
					fatalRadioButton.Checked = false;

					objectIdRadioButton.Checked = false;

					infoRadioButton.Checked = false;
					errorRadioButton.Checked = false;
					setting7Level2RadioButton.Checked = true;

					lockRadioButton.Checked = false;

					notifyRadioButton.Checked = false;
					debugRadioButton.Checked = false;
					setting8Level2RadioButton.Checked = true;

					setting8Level3RadioButton.Checked = false;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(89259) + ex.Message, StringTable.LookupString(89206), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		#endregion

		#region Grid Rows

		/// <summary>
		/// Appends four rows to channelGrid when e equals one of two looked-up keys. Any other
		/// value adds nothing.
		/// </summary>
		private void AddGridRows(string e)
		{
			try
			{
				if( e == StringTable.LookupString(89208) )
				{
					string device = StringTable.LookupString(89098);
					string size = StringTable.LookupString(89100);
					string type = StringTable.LookupString(89117);

					// Values fill the columns in order: device, the key e, size, type, a per-row
					// value and a per-row lookup. The first row repeats type in the fifth column.
					channelGrid.Rows.Add( new object[]{ device, e, size, type, type, StringTable.LookupString(89123) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89126), StringTable.LookupString(89124) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89135), StringTable.LookupString(89133) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89136), StringTable.LookupString(89142) } );
				}
				else if( e == StringTable.LookupString(89145) )
				{
					string device = StringTable.LookupString(82891);
					string size = StringTable.LookupString(82893);
					// This branch's type lookup is the same one used as the second row's fifth
					// value in the first branch, and its first row uses the first branch's type
					// lookup. The two branches swap those two values.
					string type = StringTable.LookupString(89126);

					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89117), StringTable.LookupString(82910) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, type, StringTable.LookupString(82914) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89135), StringTable.LookupString(82918) } );
					channelGrid.Rows.Add( new object[]{ device, e, size, type, StringTable.LookupString(89136), StringTable.LookupString(82922) } );
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(82926) + ex.Message, StringTable.LookupString(82837), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Appends four eight-column rows to GridView for each of four recognised keys. An
		/// unmatched key adds nothing.
		/// </summary>
		private void AddOidRows(string e)
		{
			try
			{
				// The four type strings are looked up once, before the branch, and shared by every
				// branch. Column four always holds the first type, while column five cycles
				// through all four.
				string typeFirst = StringTable.LookupString(82876);
				string typeSecond = StringTable.LookupString(82766);
				string typeThird = StringTable.LookupString(82775);
				string typeFourth = StringTable.LookupString(82776);

				if( e == StringTable.LookupString(82847) )
				{
					string group = StringTable.LookupString(82857);
					string size = StringTable.LookupString(82867);
					// Only this first key fills the access column. The other branches leave it
					// empty, and every row leaves the last column empty.
					string access = StringTable.LookupString(82757);

					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFirst, StringTable.LookupString(82754), access, "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeSecond, StringTable.LookupString(82764), access, "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeThird, StringTable.LookupString(82773), access, "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFourth, StringTable.LookupString(82782), access, "" } );
				}
				else if( e == StringTable.LookupString(82785) )
				{
					string group = StringTable.LookupString(82803);
					string size = StringTable.LookupString(82805);

					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFirst, StringTable.LookupString(82694), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeSecond, StringTable.LookupString(82698), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeThird, StringTable.LookupString(82702), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFourth, StringTable.LookupString(82706), "", "" } );
				}
				else if( e == StringTable.LookupString(82710) )
				{
					string group = StringTable.LookupString(82720);
					string size = StringTable.LookupString(82730);

					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFirst, StringTable.LookupString(82747), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeSecond, StringTable.LookupString(82744), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeThird, StringTable.LookupString(82749), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFourth, StringTable.LookupString(82626), "", "" } );
				}
				else if( e == StringTable.LookupString(82631) )
				{
					string group = StringTable.LookupString(82641);
					string size = StringTable.LookupString(82651);

					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFirst, StringTable.LookupString(82660), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeSecond, StringTable.LookupString(82671), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeThird, StringTable.LookupString(82674), "", "" } );
					GridView.Rows.Add( new object[]{ group, e, size, typeFirst, typeFourth, StringTable.LookupString(82677), "", "" } );
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(82680) + ex.Message, StringTable.LookupString(82609), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		#endregion

		#region Device Tests

		/// <summary>
		/// Builds a sample device with three channels, plus two more devices, and registers the
		/// three in deviceRegistry. There is no try/catch, so any exception propagates to the
		/// caller.
		/// </summary>
		private void BuildTestTree()
		{
			ChannelDevice device = new ChannelDevice( StringTable.LookupString(82619), StringTable.LookupString(82623) );
			device.Id = StringTable.LookupString(82507);
			device.Code = 10;

			// Shows a message when the new device's Kind is anything other than
			// DeviceType.Charger.
			if( device.Kind != DeviceType.Charger )
				MessageBox.Show( StringTable.LookupString(82513) );

			// Each channel is created with a level, the owning device's Title and Id, and is then
			// stored in device.Entries under its Level.
			Channel firstChannel = new DimmerChannel( StringTable.LookupString(82539), 1, device.Title, device.Id );
			firstChannel.Id = StringTable.LookupString(82542);
			firstChannel.Title2 = device.Id;
			firstChannel.Description3 = device.Title;

			// Writes one of two lookup strings into the first label slot, depending on whether
			// that slot is still null.
			if( firstChannel.Labels[0] == null )
				firstChannel.Labels[0] = StringTable.LookupString(82556);
			else
				firstChannel.Labels[0] = StringTable.LookupString(82460);

			device.Entries.Add( firstChannel.Level, firstChannel );
			Console.WriteLine( firstChannel.ToString() );
			// Each summary goes to the console always, and to outputBox only when suppressOutput
			// is false.
			if( !suppressOutput )
				outputBox.AppendText( firstChannel.ToString() );

			Channel secondChannel = new DimmerChannel( StringTable.LookupString(82368), 2, device.Title, device.Id );
			secondChannel.Id = StringTable.LookupString(82379);
			device.Entries.Add( secondChannel.Level, secondChannel );

			RelayChannel relayChannel = new RelayChannel( StringTable.LookupString(82393), 3, device.Title, device.Id );
			relayChannel.Id = StringTable.LookupString(82396);
			// relayChannel is added through its base Channel type, under level 3.
			Channel thirdChannel = relayChannel;
			device.Entries.Add( thirdChannel.Level, thirdChannel );

			Console.WriteLine( device.ToString() );
			if( !suppressOutput )
				outputBox.AppendText( device.ToString() );

			MultichannelDevice multichannelDevice = new MultichannelDevice( StringTable.LookupString(82423), StringTable.LookupString(82427) );
			multichannelDevice.Title = StringTable.LookupString(82310);

			SwitchDevice switchDevice = new SwitchDevice( StringTable.LookupString(82313), StringTable.LookupString(82427) );
			switchDevice.Title = StringTable.LookupString(82317);

			// Clearing first leaves the registry holding only the three devices added below, each
			// keyed by its Title.
			deviceRegistry.Clear();
			deviceRegistry.Add( device.Title, device );
			deviceRegistry.Add( multichannelDevice.Title, multichannelDevice );
			deviceRegistry.Add( switchDevice.Title, switchDevice );

			Console.WriteLine( deviceRegistry.ToString() );
			if( !suppressOutput )
				outputBox.AppendText( deviceRegistry.ToString() );

			// This channel and device are built with separate lookup strings and are not added to
			// deviceRegistry.
			DimmerChannel dimmerChannel = new DimmerChannel( StringTable.LookupString(82320), 2, StringTable.LookupString(82326), StringTable.LookupString(82331) );
			ChannelDevice otherDevice = new ChannelDevice( StringTable.LookupString(82320), StringTable.LookupString(82338) );
			otherDevice.Entries.Add( 1, dimmerChannel );
			otherDevice.Entries.Add( 2, new TimerChannel( StringTable.LookupString(82350), 3, StringTable.LookupString(82326), StringTable.LookupString(82331) ) );

			MultichannelDevice spareDevice = new MultichannelDevice( StringTable.LookupString(82348), StringTable.LookupString(82352) );
			spareDevice.Title = StringTable.LookupString(82348);
			spareDevice.SerialNumber = StringTable.LookupString(82352);

			dimmerChannel.Grid[7] = 98;
		}

		/// <summary>
		/// Asks snmpManager for the value at the host typed in hostComboBox, then shows three
		/// message boxes in turn: the object count, the first object's Oid and Value, and the label
		/// with the returned value.
		/// </summary>
		private void QuerySnmpValue()
		{
			string label = StringTable.LookupString(82364);
			try
			{
				string value = snmpManager.Value( hostComboBox.Text );

				MessageBox.Show( snmpManager.Objects.Count.ToString() );
				// Objects[0] throws when the collection is empty, and the catch then shows the
				// error instead of the remaining boxes.
				MessageBox.Show( snmpManager.Objects[0].Oid + StringTable.LookupString(82258) + snmpManager.Objects[0].Value );
				MessageBox.Show( label + StringTable.LookupString(82258) + value );
			}
			catch( Exception ex )
			{
				MessageBox.Show( StringTable.LookupString(82263) + ex.Message, StringTable.LookupString(82289), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		#endregion
	}
}
