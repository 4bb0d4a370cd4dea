/*
 * Keeps the form's device list views filled and moves entries between them, and turns a
 * semicolon-separated file into batched SNMP reads and writes. RefreshDeviceLists2 rebuilds the
 * charger and multichannel lists from deviceRegistry, unless lockButton is checked, in which case
 * PopulateReceiverLists fills them. Four move handlers shift the selected items between paired
 * lists (chargerListView/availableListView and multichannelListView/receiverFooterList). The
 * multichannel pair also adds or removes channel grid rows keyed by the item's second column.
 * OnImportClicked reads the chosen file line by line, queues consecutive read addresses and
 * consecutive typed writes, and sends each queue when a line of the other kind arrives. Each
 * handler reports exceptions in a message box.
 */
using BoltConfig.Devices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace BoltConfig {
	/// <summary>
	/// Main Form.
	/// </summary>
	public partial class BoltConfigForm : Form {

		/// <summary>
		/// Refills the device lists
		/// </summary>
		private void RefreshDeviceLists2() {
			try {
				// When the lock is on, nothing is cleared here and PopulateReceiverLists does all
				// the filling.
				if (lockButton.Checked) {
					PopulateReceiverLists(this, null);
					return;
				}

				// availableListView and receiverFooterList are emptied but never refilled below,
				// so moves made with the handlers in this file are discarded by a refresh.
				chargerListView.Items.Clear();
				availableListView.Items.Clear();

				multichannelListView.Items.Clear();
				receiverFooterList.Items.Clear();

				// The channel grid is cleared together with receiverFooterList, whose entries its
				// rows were added for.
				channelGrid.Rows.Clear();

				foreach (ExtendedDevice unit in deviceRegistry.Values) {
					string worker;
					if (unit.Kind == DeviceType.Charger) {
						// The second column shows the serial number for units whose model equals
						// resource string 8052, otherwise the owner.
						if (unit.Model == ResourceStrings.LookupString(8052)) {
							worker = unit.SerialNumber;
						} else {
							worker = unit.Owner;
						}

						_ = chargerListView.Items.Add(unit.Id).SubItems.Add(worker);
					} else if (unit.Kind == DeviceType.Multichannel || unit.Kind == DeviceType.Stationary) {
						// Same choice of serial number or owner as for chargers.
						string worker2;
						if (unit.Model == ResourceStrings.LookupString(8052)) {
							worker2 = unit.SerialNumber;
						} else {
							worker2 = unit.Owner;
						}

						// Stationary units share the multichannel list with Multichannel units;
						// units of any other kind are not listed.
						_ = multichannelListView.Items.Add(unit.Id).SubItems.Add(worker2);
					}
				}

			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(8058) + ex.Message,
				ResourceStrings.LookupString(7963), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on refresh button
		/// </summary>
		private void OnRefreshClicked(object sender, EventArgs e) {
			try {
				RefreshDeviceLists2();
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(7965) + ex.Message, ResourceStrings.LookupString(7882), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on delete button in writer list
		/// </summary>
		private void MoveChargersToAvailable(object sender, EventArgs e) {
			try {
				// Copying is done in a forward pass and removal in a separate reverse pass;
				// removing during the forward loop would shift the indices and skip the item after
				// each removed one. Only sub-item 1 is carried over.
				for (int i = 0; i < chargerListView.Items.Count; i++) {
					if (chargerListView.Items[i].Selected) {
						ListViewItem item = availableListView.Items.Add(chargerListView.Items[i].Text);

						if (chargerListView.Items[i].SubItems.Count > 1) {
							_ = item.SubItems.Add(chargerListView.Items[i].SubItems[1]);
						}
					}
				}

				for (int i = chargerListView.Items.Count - 1; i >= 0; i--) {
					if (chargerListView.Items[i].Selected) {
						chargerListView.Items[i].Remove();
					}
				}
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(7884) + ex.Message, ResourceStrings.LookupString(7929), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on edit button in writer list
		/// </summary>
		private void MoveAvailableToChargers(object sender, EventArgs e) {
			try {
				// Mirror of MoveChargersToAvailable with the two lists swapped.
				for (int i = 0; i < availableListView.Items.Count; i++) {
					if (availableListView.Items[i].Selected) {
						ListViewItem item = chargerListView.Items.Add(availableListView.Items[i].Text);

						if (availableListView.Items[i].SubItems.Count > 1) {
							_ = item.SubItems.Add(availableListView.Items[i].SubItems[1]);
						}
					}
				}

				for (int i = availableListView.Items.Count - 1; i >= 0; i--) {
					if (availableListView.Items[i].Selected) {
						availableListView.Items[i].Remove();
					}
				}
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(7811) + ex.Message, ResourceStrings.LookupString(7852), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on add button in device list
		/// </summary>
		private void MoveMultichannelToSpare(object sender, EventArgs e) {
			try {
				// Caps receiverFooterList at 8 entries and refuses the whole move otherwise: with
				// 6 entries already there, selecting 3 gives 9 and nothing moves, while selecting
				// 2 gives exactly 8 and is allowed.
				if ((multichannelListView.SelectedItems.Count + receiverFooterList.Items.Count) > 8) {
					_ = MessageBox.Show(ResourceStrings.LookupString(7862), ResourceStrings.LookupString(7783), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				for (int i = 0; i < multichannelListView.Items.Count; ++i) {
					if (multichannelListView.Items[i].Selected) {
						ListViewItem item = receiverFooterList.Items.Add(multichannelListView.Items[i].Text);

						if (multichannelListView.Items[i].SubItems.Count > 1) {
							string worker = multichannelListView.Items[i].SubItems[1].Text;
							_ = item.SubItems.Add(worker);

							// The grid row for the worker text is added by AddGridRows when locked
							// and by TryAddDeviceRow otherwise; items without a second column add
							// no row.
							if (lockButton.Checked) {
								AddGridRows(worker);
							} else {
								TryAddDeviceRow(worker);
							}
						}
					}
				}

				for (int i = multichannelListView.Items.Count - 1; i >= 0; i--) {
					if (multichannelListView.Items[i].Selected) {
						multichannelListView.Items[i].Remove();
					}
				}
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(7791) + ex.Message, ResourceStrings.LookupString(7696), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on delete button in device list
		/// </summary>
		private void MoveSpareToMultichannel(object sender, EventArgs e) {
			try {
				for (int i = 0; i < receiverFooterList.Items.Count; i++) {
					if (receiverFooterList.Items[i].Selected) {
						ListViewItem item = multichannelListView.Items.Add(receiverFooterList.Items[i].Text);

						if (receiverFooterList.Items[i].SubItems.Count > 1) {
							string worker = receiverFooterList.Items[i].SubItems[1].Text;
							_ = item.SubItems.Add(worker);

							// Removes the channel grid row keyed by the same second-column text
							// that was used to add it.
							RemoveDeviceRow(worker);
						}
					}
				}

				for (int i = receiverFooterList.Items.Count - 1; i >= 0; i--) {
					if (receiverFooterList.Items[i].Selected) {
						receiverFooterList.Items[i].Remove();
					}
				}
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(7706) + ex.Message, ResourceStrings.LookupString(7623), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when column with units size is changing
		/// </summary>
		private void OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e) {
			try {
				switch (e.ColumnIndex) {
					case 0:
						// Column 0 cannot be dragged narrower than 30 pixels; cancelling keeps its
						// current width. Other columns are unrestricted.
						if (e.NewWidth < 30) {
							e.Cancel = true;
							e.NewWidth = 30;
						}
						break;
				}
			} catch (Exception ex) {
				_ = MessageBox.Show(ResourceStrings.LookupString(6357) + ex.Message, ResourceStrings.LookupString(6276), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when column with units size is changed
		/// </summary>
		private void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e) {
		}

		/// <summary>
		/// Occurs when host address is changed
		/// </summary>
		private void OnHostChanged(object sender, System.EventArgs e) {
			// Passes the current host box text to SendHexCommand each time this handler runs.
			SendHexCommand(hostTextBox.Text);
		}

		/// <summary>
		/// Occurs when reload is requested
		/// </summary>
		private void OnReloadRequested(object sender, System.EventArgs e) {
			SendSnmpSetRequest();
		}

		/// <summary>
		/// Ocurs when user click on open program settings file button
		/// </summary>
		private void OnImportClicked(object sender, System.EventArgs e) {
			string fileName;
			string tsrl;
			// Fields in the import file are separated by semicolons.
			char[] separator = { ';' };
			string[] param;

			try {
				openFileDialog.FileName = "";
				openFileDialog.InitialDirectory = InputValidator.GetBaseDirectory();
				openFileDialog.Filter = ResourceStrings.LookupString(6286);
				if (openFileDialog.ShowDialog() != DialogResult.OK) {
					return;
				}

				fileName = openFileDialog.FileName;
				string extension = Path.GetExtension(fileName);
				// The extension is upper-cased before comparison against resource string 6296, so
				// the check ignores case. A mismatch stops before any SNMP work.
				if (extension.ToUpper() != ResourceStrings.LookupString(6296)) {
					_ = MessageBox.Show(ResourceStrings.LookupString(6307) + fileName,
						ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				Application.UseWaitCursor = true;

				string address, value;
				nsoftware.IPWorksSNMP.SNMPObjectTypes type;

				List<string> addresses = new List<string>();
				addresses.Clear();

				List<string> setAddresses = new List<string>();
				List<string> values = new List<string>();
				List<nsoftware.IPWorksSNMP.SNMPObjectTypes> valueTypes = new List<nsoftware.IPWorksSNMP.SNMPObjectTypes>();
				setAddresses.Clear();
				values.Clear();
				valueTypes.Clear();

				bool statusOK = true;
				// The community box text is the first argument of every ReadAndShowObjects and
				// SetObjectValues call in this import.
				string procColumn = communityBox.Text;
				snmpManager.Objects.Clear();

				StreamReader sr = new StreamReader(fileName);

				while (!sr.EndOfStream) {
					tsrl = sr.ReadLine().Trim();
					// Blank lines and lines starting with resource string 6214 are skipped.
					if (tsrl == "" || tsrl.StartsWith(ResourceStrings.LookupString(6214))) {
						continue;
					}

					// Strips a trailing separator so "addr;value;type;" splits into three fields,
					// not four with an empty last one.
					if (tsrl.EndsWith(ResourceStrings.LookupString(6212))) {
						tsrl = tsrl.TrimEnd(';');
					}

					param = tsrl.Split(separator);

					// One field means a read address, three fields mean a write
					// (address;value;type), and any other count aborts. Queuing one kind first
					// sends the pending queue of the other kind, which keeps the file's order:
					// lines A, B, C;1;T, D give a read of [A,B], then a write of [C], then a read
					// of [D] after the loop.
					if (param.Length == 1) {

						if (setAddresses.Count > 0) {
							statusOK = SetObjectValues(procColumn, setAddresses.ToArray(), values.ToArray(), valueTypes.ToArray());
							setAddresses.Clear();
							values.Clear();
							valueTypes.Clear();
							if (!statusOK) {
								break;
							}
						}

						address = param[0].Trim();
						addresses.Add(address);
					} else if (param.Length == 3) {

						if (addresses.Count > 0) {
							statusOK = ReadAndShowObjects(procColumn, addresses.ToArray());
							addresses.Clear();
							if (!statusOK) {
								break;
							}
						}

						address = param[0].Trim();
						value = param[1];

						if (param[2].Trim().ToUpper() == ResourceStrings.LookupString(6218)) {
							type = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;
						} else if (param[2].Trim().ToUpper() == ResourceStrings.LookupString(6227)) {
							// Hex-type value: space-separated tokens of one or two hex digits,
							// each turned into a char with that code, so "41 0a" becomes a
							// two-char string with codes 65 and 10. It is sent as an octet string.
							string[] vstr = value.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							byte[] bvalue = new byte[vstr.Length];
							value = "";
							int vi = 0;
							foreach (string bstr in vstr) {
								// A bad token sets statusOK and leaves only the foreach; the
								// statusOK check after it is what leaves the while loop.
								if (bstr.Length > 2) {
									_ = MessageBox.Show(ResourceStrings.LookupString(6233) + bstr,
												ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									statusOK = false;
									break;
								} else if ( ! InputValidator.AllCharactersHex(bstr) ) {
									_ = MessageBox.Show(ResourceStrings.LookupString(6233) + bstr,
												ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									statusOK = false;
									break;
								}
								bvalue[vi] = byte.Parse(bstr, System.Globalization.NumberStyles.HexNumber);
								char c = (char) bvalue[vi++];
								value += c.ToString();
							}
							if (!statusOK) {
								break;
							}

							type = nsoftware.IPWorksSNMP.SNMPObjectTypes.otOctetString;
						} else if (param[2].Trim().ToUpper() == ResourceStrings.LookupString(6145)) {
							long x;
							// Integer type accepts Int32.MinValue through UInt32.MaxValue, so
							// signed and unsigned 32-bit inputs both pass: 4294967295 is accepted,
							// while 4294967296 and -2147483649 are rejected.
							if (!long.TryParse(value, out x)) {
								_ = MessageBox.Show(ResourceStrings.LookupString(6153) + value,
									ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
								statusOK = false;
								break;
							} else {
								if (x > uint.MaxValue) {
									_ = MessageBox.Show(ResourceStrings.LookupString(6193) +  uint.MaxValue.ToString() + ResourceStrings.LookupString(8170) + value, 
													ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									statusOK = false;
									break;
								}
								else if (x < Int32.MinValue) {
									_ = MessageBox.Show(ResourceStrings.LookupString(8172) +  Int32.MinValue.ToString() + ResourceStrings.LookupString(8170) + value, 
													ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									statusOK = false;
									break;
								}
							}

							type = nsoftware.IPWorksSNMP.SNMPObjectTypes.otInteger;
						} else {
							// An unrecognised type name aborts the whole import.
							_ = MessageBox.Show(ResourceStrings.LookupString(8101) + tsrl,
									ResourceStrings.LookupString(8121), MessageBoxButtons.OK, MessageBoxIcon.Error);
							statusOK = false;
							break;
						}

						// The three lists stay index-aligned: entry n of each describes the same
						// write.
						setAddresses.Add(address);
						values.Add(value);
						valueTypes.Add(type);
					} else {
						_ = MessageBox.Show(ResourceStrings.LookupString(8003) + tsrl,
									ResourceStrings.LookupString(6334), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						statusOK = false;
						break;
					}
				}

				sr.Close();

				// On a failure the queues still pending are dropped, but batches sent earlier in
				// the loop have already taken effect.
				if (!statusOK) {
					Application.UseWaitCursor = false;
					return;
				}

				// Because queuing one kind always sends the other, at most one of these two queues
				// is non-empty here.
				if (addresses.Count > 0) {
					statusOK = ReadAndShowObjects(procColumn, addresses.ToArray());
					addresses.Clear();
				}

				if (setAddresses.Count > 0) {
					statusOK = SetObjectValues(procColumn, setAddresses.ToArray(), values.ToArray(), valueTypes.ToArray());
					setAddresses.Clear();
					values.Clear();
					valueTypes.Clear();
				}

				Application.UseWaitCursor = false;
			} catch (Exception ex) {
				// Restores the cursor, which would otherwise stay in wait mode after an exception.
				Application.UseWaitCursor = false;
				_ = MessageBox.Show(ResourceStrings.LookupString(8017) + ex.Message, ResourceStrings.LookupString(8121), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
