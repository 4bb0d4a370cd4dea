/*
 * Handles saving a multichannel device's record and the form controls around it. A save click
 * gathers the record fields from the form, sends them with SendBasicConfig, reads them back with
 * ReadDeviceInfo and compares the two with ValidateRecordHeader. Only when every field matches are
 * the values copied into the registry's MultichannelDevice object, the lists and grid refreshed
 * and ConfigureDevice called. The three Validate methods share one pattern: each mismatch raises
 * its own warning box, checking goes on after a failure, and the result is false if anything
 * differed or an exception was caught. The source combo box decides which detail controls are
 * enabled and which mode items are offered, and option check boxes recolor themselves when
 * toggled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Compares a name, three scalar values and four tables field by field, pairing each actual
		/// argument with the expected one after it. Every check runs even after an earlier one
		/// fails, so one call can show several warning boxes, and the return is true only when
		/// nothing differed.
		/// </summary>
		private bool ValidateSettingsArrays(string actualName, string expectedName, ushort actualFirst, ushort expectedFirst, ushort actualSecond, ushort expectedSecond, ushort actualThird, ushort expectedThird, ushort[] actualFirstTable, ushort[] expectedFirstTable, short[] actualSecondTable, short[] expectedSecondTable, ushort[] actualThirdTable, ushort[] expectedThirdTable, short[] actualFourthTable, short[] expectedFourthTable)
		{
			try
			{
				// Starts true and is only ever cleared, so a single mismatch anywhere makes the
				// method return false.
				bool result = true;
				// String != compares contents, not references, so equal names built separately
				// count as a match, and null equals only null.
				if (actualName != expectedName)
				{
					// Each warning is built as label text, expected value, separator text, actual
					// value, all looked up from the resource table, under one shared caption.
					MessageBox.Show(ResourceStrings.LookupString(16792) + expectedName + ResourceStrings.LookupString(16715) + actualName, ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualFirst != expectedFirst)
				{
					MessageBox.Show(ResourceStrings.LookupString(16733) + expectedFirst.ToString() + ResourceStrings.LookupString(16715) + actualFirst.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualSecond != expectedSecond)
				{
					MessageBox.Show(ResourceStrings.LookupString(16653) + expectedSecond.ToString() + ResourceStrings.LookupString(16715) + actualSecond.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualThird != expectedThird)
				{
					MessageBox.Show(ResourceStrings.LookupString(16696) + expectedThird.ToString() + ResourceStrings.LookupString(16715) + actualThird.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				// A length mismatch reports both lengths and skips the element loop, because that
				// loop indexes both arrays up to the actual table's length.
				if (actualFirstTable.Length != expectedFirstTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(16618) + expectedFirstTable.Length.ToString() + ResourceStrings.LookupString(16715) + actualFirstTable.Length.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					// Elements are compared in order and the loop stops at the first difference,
					// so each table gives at most one element warning. Example: expected {1, 2, 3}
					// and actual {1, 5, 4} show one box with 2 and 5, and index 2 is never
					// reported.
					for (int i = 0; i < actualFirstTable.Length; i++)
					{
						if (actualFirstTable[i] != expectedFirstTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(16544) + expectedFirstTable[i].ToString() + ResourceStrings.LookupString(16715) + actualFirstTable[i].ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				// The second and fourth tables hold signed shorts, so negative values are compared
				// and printed with their sign; otherwise the check works like the first table's.
				if (actualSecondTable.Length != expectedSecondTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(16471) + expectedSecondTable.Length.ToString() + ResourceStrings.LookupString(16715) + actualSecondTable.Length.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualSecondTable.Length; i++)
					{
						if (actualSecondTable[i] != expectedSecondTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(16401) + expectedSecondTable[i].ToString() + ResourceStrings.LookupString(16715) + actualSecondTable[i].ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				// The third table follows the same length-then-elements rule, with its own message
				// texts.
				if (actualThirdTable.Length != expectedThirdTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(18374) + expectedThirdTable.Length.ToString() + ResourceStrings.LookupString(16715) + actualThirdTable.Length.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualThirdTable.Length; i++)
					{
						if (actualThirdTable[i] != expectedThirdTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(18430) + expectedThirdTable[i].ToString() + ResourceStrings.LookupString(16715) + actualThirdTable[i].ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualFourthTable.Length != expectedFourthTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(18350) + expectedFourthTable.Length.ToString() + ResourceStrings.LookupString(16715) + actualFourthTable.Length.ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualFourthTable.Length; i++)
					{
						if (actualFourthTable[i] != expectedFourthTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(18282) + expectedFourthTable[i].ToString() + ResourceStrings.LookupString(16715) + actualFourthTable[i].ToString(), ResourceStrings.LookupString(16725), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				// Reached only when no exception occurred, so result reflects every check above.
				return result;
			}
			catch (Exception ex)
			{
				// Any exception, such as a NullReferenceException from reading Length on a null
				// array, shows an error box and counts as a failed comparison.
				MessageBox.Show(ResourceStrings.LookupString(18200) + ex.Message, ResourceStrings.LookupString(18232), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Checks the five header fields of a record, which are name, source, target, mode and
		/// compress flag, in the same actual-versus-expected way: one warning per differing field,
		/// and false if any differed.
		/// </summary>
		private bool ValidateRecordHeader(string actualName, string expectedName, ushort actualSource, ushort expectedSource, ushort actualTarget, ushort expectedTarget, ushort actualMode, ushort expectedMode, ushort actualCompress, ushort expectedCompress)
		{
			try
			{
				bool result = true;
				// Every field is checked even after an earlier mismatch, so several warnings can
				// appear for one call.
				if (actualName != expectedName)
				{
					MessageBox.Show(ResourceStrings.LookupString(18114) + expectedName + ResourceStrings.LookupString(18157) + actualName, ResourceStrings.LookupString(18175), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualSource != expectedSource)
				{
					MessageBox.Show(ResourceStrings.LookupString(18055) + expectedSource.ToString() + ResourceStrings.LookupString(18157) + actualSource.ToString(), ResourceStrings.LookupString(18175), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualTarget != expectedTarget)
				{
					MessageBox.Show(ResourceStrings.LookupString(18103) + expectedTarget.ToString() + ResourceStrings.LookupString(18157) + actualTarget.ToString(), ResourceStrings.LookupString(18175), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualMode != expectedMode)
				{
					MessageBox.Show(ResourceStrings.LookupString(18103) + expectedMode.ToString() + ResourceStrings.LookupString(18157) + actualMode.ToString(), ResourceStrings.LookupString(18175), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualCompress != expectedCompress)
				{
					MessageBox.Show(ResourceStrings.LookupString(18018) + expectedCompress.ToString() + ResourceStrings.LookupString(18157) + actualCompress.ToString(), ResourceStrings.LookupString(18175), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				return result;
			}
			catch (Exception ex)
			{
				// Exceptions turn into an error box and a false result, so callers treat them like
				// a mismatch.
				MessageBox.Show(ResourceStrings.LookupString(17932) + ex.Message, ResourceStrings.LookupString(17964), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Follows the same pattern as ValidateSettingsArrays, with two string arrays checked
		/// before the four numeric tables. String elements are compared by content and inserted
		/// into the message directly, so a null element prints as empty text.
		/// </summary>
		private bool ValidateStringTables(string actualName, string expectedName, ushort actualFirst, ushort expectedFirst, ushort actualSecond, ushort expectedSecond, ushort actualThird, ushort expectedThird, string[] actualFirstTexts, string[] expectedFirstTexts, string[] actualSecondTexts, string[] expectedSecondTexts, ushort[] actualFirstTable, ushort[] expectedFirstTable, short[] actualSecondTable, short[] expectedSecondTable, ushort[] actualThirdTable, ushort[] expectedThirdTable, short[] actualFourthTable, short[] expectedFourthTable)
		{
			try
			{
				bool result = true;
				if (actualName != expectedName)
				{
					MessageBox.Show(ResourceStrings.LookupString(17974) + expectedName + ResourceStrings.LookupString(17889) + actualName, ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualFirst != expectedFirst)
				{
					MessageBox.Show(ResourceStrings.LookupString(17915) + expectedFirst.ToString() + ResourceStrings.LookupString(17889) + actualFirst.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualSecond != expectedSecond)
				{
					MessageBox.Show(ResourceStrings.LookupString(17835) + expectedSecond.ToString() + ResourceStrings.LookupString(17889) + actualSecond.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				if (actualThird != expectedThird)
				{
					MessageBox.Show(ResourceStrings.LookupString(17750) + expectedThird.ToString() + ResourceStrings.LookupString(17889) + actualThird.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				// A length difference skips the element comparison for that array only; the arrays
				// after it are still checked.
				if (actualFirstTexts.Length != expectedFirstTexts.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(17664) + expectedFirstTexts.Length.ToString() + ResourceStrings.LookupString(17889) + actualFirstTexts.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualFirstTexts.Length; i++)
					{
						// Stops at the first differing string, so at most one element warning
						// appears per text array.
						if (actualFirstTexts[i] != expectedFirstTexts[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(17710) + expectedFirstTexts[i] + ResourceStrings.LookupString(17889) + actualFirstTexts[i], ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualSecondTexts.Length != expectedSecondTexts.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(17623) + expectedSecondTexts.Length.ToString() + ResourceStrings.LookupString(17889) + actualSecondTexts.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualSecondTexts.Length; i++)
					{
						if (actualSecondTexts[i] != expectedSecondTexts[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(17549) + expectedSecondTexts[i] + ResourceStrings.LookupString(17889) + actualSecondTexts[i], ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualFirstTable.Length != expectedFirstTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(17598) + expectedFirstTable.Length.ToString() + ResourceStrings.LookupString(17889) + actualFirstTable.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualFirstTable.Length; i++)
					{
						if (actualFirstTable[i] != expectedFirstTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(17524) + expectedFirstTable[i].ToString() + ResourceStrings.LookupString(17889) + actualFirstTable[i].ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualSecondTable.Length != expectedSecondTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(17451) + expectedSecondTable.Length.ToString() + ResourceStrings.LookupString(17889) + actualSecondTable.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualSecondTable.Length; i++)
					{
						if (actualSecondTable[i] != expectedSecondTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(19429) + expectedSecondTable[i].ToString() + ResourceStrings.LookupString(17889) + actualSecondTable[i].ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualThirdTable.Length != expectedThirdTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(19354) + expectedThirdTable.Length.ToString() + ResourceStrings.LookupString(17889) + actualThirdTable.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualThirdTable.Length; i++)
					{
						if (actualThirdTable[i] != expectedThirdTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(19282) + expectedThirdTable[i].ToString() + ResourceStrings.LookupString(17889) + actualThirdTable[i].ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				if (actualFourthTable.Length != expectedFourthTable.Length)
				{
					MessageBox.Show(ResourceStrings.LookupString(19202) + expectedFourthTable.Length.ToString() + ResourceStrings.LookupString(17889) + actualFourthTable.Length.ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = false;
				}
				else
				{
					for (int i = 0; i < actualFourthTable.Length; i++)
					{
						if (actualFourthTable[i] != expectedFourthTable[i])
						{
							MessageBox.Show(ResourceStrings.LookupString(19262) + expectedFourthTable[i].ToString() + ResourceStrings.LookupString(17889) + actualFourthTable[i].ToString(), ResourceStrings.LookupString(17907), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							result = false;
							break;
						}
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LookupString(19180) + ex.Message, ResourceStrings.LookupString(19084), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Any exception gives an error box and false, the same outcome as a mismatch.
				return false;
			}
		}

		/// <summary>
		/// Runs the write-then-verify save for the device named in the label. Every exit path after
		/// the wait cursor is set restores the default cursor, including the catch block, so the
		/// form does not stay busy after a failed step.
		/// </summary>
		private void OnSaveClicked2(object sender, EventArgs e)
		{
			string name;
			ushort source, target, mode, compress;
			string readName;
			ushort readSource, readTarget, readMode, readCompress;
			MultichannelDevice device;
			string deviceName;
			bool ok = false;
			try
			{
				// The lock check comes before the wait cursor is set, so returning here needs no
				// cursor reset.
				if (lockButton.Checked)
					return;
				Application.UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
				// The file path text is the record name; InputValidator rejects it before any
				// device traffic, and the warning shows the rejected text.
				name = FilePathTextBox.Text;
				if (!InputValidator.IsValidInput(name))
				{
					MessageBox.Show(ResourceStrings.LookupString(19094) + name, ResourceStrings.LookupString(19046), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				// SelectedIndex is -1 when nothing is chosen; otherwise the index itself is the
				// value sent, so the order of the combo items fixes the encoding. Example: the
				// third item gives source 2.
				if (SourceComboBox.SelectedIndex != -1)
					source = (ushort)SourceComboBox.SelectedIndex;
				else
				{
					MessageBox.Show(ResourceStrings.LookupString(19054), ResourceStrings.LookupString(19046), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				if (TargetComboBox.SelectedIndex != -1)
					target = (ushort)TargetComboBox.SelectedIndex;
				else
				{
					MessageBox.Show(ResourceStrings.LookupString(18953), ResourceStrings.LookupString(19046), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				// The version box only gates this step; the mode value comes from
				// ReadSelectedMode, which is passed the source read above, so source must be
				// settled first.
				if (VersionComboBox.SelectedIndex != -1)
					mode = (ushort)ReadSelectedMode(source);
				else
				{
					MessageBox.Show(ResourceStrings.LookupString(18983), ResourceStrings.LookupString(19046), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				// The check box state is stored as the ushort 1 when checked and 0 when not.
				if (CompressCheckBox.Checked)
					compress = (ushort)1;
				else
					compress = (ushort)0;

				// The device is identified by the label text, and the same name is used to send,
				// look up in the registry and read back.
				deviceName = deviceNameLabel.Text;

				// If sending fails, the method returns without reading back or touching the local
				// device object.
				ok = SendBasicConfig(deviceName, name, source, target, mode, compress);
				if (!ok)
				{
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				Application.UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
				// The local MultichannelDevice is fetched only after a successful send; if the
				// registry has no entry under this name, a warning names the device and nothing
				// local changes.
				if (!deviceRegistry.TryGetMultichannel(deviceName, out device))
				{
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					MessageBox.Show(ResourceStrings.LookupString(18883) + deviceName, ResourceStrings.LookupString(19046), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// Reads the header back from the device into separate variables so it can be
				// compared with what was just sent.
				ok = ReadDeviceInfo(deviceName, out readName, out readSource, out readTarget, out readMode, out readCompress);
				if (!ok)
				{
					Cursor.Current = Cursors.Default;
					Application.UseWaitCursor = false;
					return;
				}

				if (ok)
				{
					// The sent values go in the actual positions and the read-back values in the
					// expected ones, so each warning shows the device's value first and the sent
					// value second. Any difference returns before local state is updated.
					ok = ValidateRecordHeader(name, readName, source, readSource, target, readTarget, mode, readMode, compress, readCompress);
					if (!ok)
					{
						Cursor.Current = Cursors.Default;
						Application.UseWaitCursor = false;
						return;
					}
					// Only after the read-back matched are the sent values copied into the shared
					// device object, so local state mirrors what the device reported.
					device.Id = name;
					device.Level = source;
					device.matrixOffset = target;
					device.Mute = mode;
					device.Solo = compress;
					// The lists and grid are refreshed after the fields are set so they show the
					// new values.
					RefreshStationaryList();
					RefreshMultichannelList();
					RefreshStationaryGrid();
					// Clears the entry boxes and unchecks the enabled box, then shows the saved
					// name in LabelTextBox.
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
					LabelTextBox.Text = device.Id;
					// Level holds the source index, so 0, 1 and 2 each pick their own status text
					// and any higher index falls to the last one. Example: source 3 shows the same
					// text as source 5.
					if (device.Level == 0)
						StatusLabel2.Text = ResourceStrings.LookupString(18899);
					else if (device.Level == 1)
						StatusLabel2.Text = ResourceStrings.LookupString(18916);
					else if (device.Level == 2)
						StatusLabel2.Text = ResourceStrings.LookupString(18819);
					else
						StatusLabel2.Text = ResourceStrings.LookupString(18848);
					// Writes the new name into the second column of the first selected list item;
					// with no selection, SelectedItems[0] throws and the catch below reports it.
					deviceList2.SelectedItems[0].SubItems[1].Text = name;
					// ConfigureDevice receives the updated object after the UI is refreshed, and
					// the success box appears only if it returns without throwing.
					ConfigureDevice(deviceName, device);
					MessageBox.Show(ResourceStrings.LookupString(18862), ResourceStrings.LookupString(18766), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				Cursor.Current = Cursors.Default;
				Application.UseWaitCursor = false;
			}
			catch (Exception ex)
			{
				// Any exception in the steps above restores the cursor before the error box, so
				// the box is not shown under a busy cursor.
				Cursor.Current = Cursors.Default;
				Application.UseWaitCursor = false;
				MessageBox.Show(ResourceStrings.LookupString(18769) + ex.Message, ResourceStrings.LookupString(18812), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Index 0 disables the detail controls; every other index, including -1 when the selection
		/// is cleared, enables them.
		/// </summary>
		private void OnSourceIndexChanged(object sender, EventArgs e)
		{
			try
			{
				switch (SourceComboBox.SelectedIndex)
				{
					case 0:
						SetDetailsEnabled(false);
						break;
					default:
						SetDetailsEnabled(true);
						break;
				}

				// The mode list is rebuilt only for a real selection, since -1 is not a source
				// index to pass on.
				if (SourceComboBox.SelectedIndex != -1)
					PopulateModeItems((ushort)SourceComboBox.SelectedIndex);

			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LookupString(18694) + ex.Message, ResourceStrings.LookupString(18627), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sets one Enabled value on the header and detail labels, level track bars and option
		/// check boxes together, so a single call keeps them all in step.
		/// </summary>
		private void SetDetailsEnabled(bool enabled)
		{
			try
			{
				FirstHeaderLabel.Enabled = enabled;
				SecondHeaderLabel.Enabled = enabled;
				ThirdHeaderLabel.Enabled = enabled;
				FirstDetailLabel.Enabled = enabled;
				SeventhDetailLabel.Enabled = enabled;
				SixthDetailLabel.Enabled = enabled;
				FifthDetailLabel.Enabled = enabled;
				FourthDetailLabel.Enabled = enabled;
				FourthLevelTrackBar.Enabled = enabled;
				ThirdLevelTrackBar.Enabled = enabled;
				SecondLevelTrackBar.Enabled = enabled;
				FirstLevelTrackBar.Enabled = enabled;
				FourthOptionCheckBox.Enabled = enabled;
				ThirdOptionCheckBox.Enabled = enabled;
				SecondOptionCheckBox.Enabled = enabled;
				FirstOptionCheckBox.Enabled = enabled;
				FifteenthDetailLabel.Enabled = enabled;
				TenthDetailLabel.Enabled = enabled;
				NinthDetailLabel.Enabled = enabled;
				EighthDetailLabel.Enabled = enabled;
				FourteenthDetailLabel.Enabled = enabled;
				ThirteenthDetailLabel.Enabled = enabled;
				TwelfthDetailLabel.Enabled = enabled;
				EleventhDetailLabel.Enabled = enabled;
				EighthLevelTrackBar.Enabled = enabled;
				SeventhLevelTrackBar.Enabled = enabled;
				SixthLevelTrackBar.Enabled = enabled;
				FifthLevelTrackBar.Enabled = enabled;
				SeventhOptionCheckBox.Enabled = enabled;
				EighthOptionCheckBox.Enabled = enabled;
				NinthOptionCheckBox.Enabled = enabled;
				TenthOptionCheckBox.Enabled = enabled;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LookupString(18629) + ex.Message, ResourceStrings.LookupString(18671), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Shared handler for option check boxes: a checked box gets an OrangeRed background and an
		/// unchecked one goes transparent.
		/// </summary>
		private void OnOptionCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// A sender that is not a CheckBox makes 'as' yield null, and the handler then does
				// nothing.
				CheckBox cb = sender as CheckBox;

				if (cb != null)
				{
					if (cb.Checked)
						cb.BackColor = Color.OrangeRed;
					else
						cb.BackColor = Color.Transparent;
				}
			}
			catch (Exception ex)
			{
				// Resets the cursor before the error box in case a wait cursor was active.
				Cursor.Current = Cursors.Default;
				Application.UseWaitCursor = false;
				MessageBox.Show(ResourceStrings.LookupString(18673) + ex.Message, ResourceStrings.LookupString(18588), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}

}
