/*
 * Runs the form's repeating SNMP polling loops and its multicast discovery socket. The start, poll
 * and walk loops each run on the UI thread until a shared flag (antennaDirty, pyTabPending or
 * channelsTabPending) is set by a stop handler or by a detected change. The loops see that flag
 * only because each round pumps messages through Application.DoEvents and WaitWithMessagePump.
 * Every SNMP round uses the same sequence on the shared snmpManager: set the host and timeout, run
 * DiscoverDevices, set the read community, clear Objects, send a get or walk, then read per-slot
 * values through GetSnmpValue. The walk loop paints a board of indicator and label controls, and
 * WriteLogFile later reads that board back by its colours and Tags. The multicast handlers
 * configure, start, stop and send a PTR query on multicastSocket, and pass incoming datagrams to
 * DatagramContext on the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using nsoftware.IPWorks;
using nsoftware.IPWorksEncrypt;
using nsoftware.IPWorksSSH;
using nsoftware.IPWorksSNMP;
using nsoftware.IPWorksZip;

using MyEventlogForm;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		//---------------Form Events-----------------------------
		private void OnStopClick(object e, EventArgs m)
		{
			// Setting antennaDirty ends the OnStartClick loop, but only at the top of its next
			// round; the round in progress finishes first.
			antennaDirty = true;
			stopButton.Enabled = false;
			Cursor.Current = Cursors.Default;
		}
		
		/// <summary>
		/// Logs the channel names of one host over and over until Stop is clicked, with one
		/// timestamped block of lines per round.
		/// </summary>
		private void OnStartClick(object e, EventArgs m)
		{
			try {
				string strIPAddress = hostComboBox2.Text;
				string strWalkOid = ResourceStrings.LookupString(95152);
				int intMaxSlots = Globals.maxSlots_Charger;
				// The flag is cleared before the loop so that a stop left over from an earlier run
				// does not skip the loop at once.
				antennaDirty = false;
				startButton.Enabled = false;
				stopButton.Enabled = true;
				stopButton.Focus();
				// This loop runs on the UI thread, so antennaDirty can only change during the
				// DoEvents and WaitWithMessagePump calls at the end of each round.
				while (!antennaDirty) {
					string strPacketChannelName;
					Cursor.Current = Cursors.WaitCursor;
					snmpManager.RemoteHost = strIPAddress;
					snmpManager.Timeout = 5;
					// The walk goes ahead whatever DiscoverDevices returns.
					DiscoverDevices();
					// Objects is cleared before the walk so that the per-slot reads below see only
					// this round's results.
					snmpManager.Objects.Clear();
					snmpManager.Community = Globals.SNMPCommunity_Read;
					snmpManager.Walk(strWalkOid);
					string strPrefix;
					// One timestamp is taken per round and used as the prefix for every line that
					// round writes.
					strPrefix = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
					bool blnFound = false;
					
					// Slots are numbered from 1 up to and including maxSlots_Charger, and each OID
					// is the base string with the slot number appended; slot 3 reads base + "3".
					for (ushort intXX = 1; intXX <= intMaxSlots; intXX++) {
						strPacketChannelName = GetSnmpValue(ResourceStrings.LookupString(95074) + intXX.ToString());
						strPacketChannelName = strPacketChannelName.Trim();
						// A value that is empty after trimming means the slot has no name, so it
						// is not logged.
						if (strPacketChannelName != "") {
							logBox.AppendText(strPrefix + "    Channel " + intXX.ToString() + " = " + strPacketChannelName + "\r\n");
							blnFound = true;
						}
					}
					// If no slot in the round had a name, a single line records that instead.
					if (!blnFound) {
						logBox.AppendText(strPrefix + "    No IP packet properties found \r\n");
					}
					Cursor.Current = Cursors.Default;
					logBox.AppendText("\r\n");
					// DoEvents runs before and after the wait so that a Stop click queued during
					// the SNMP calls is handled before the loop checks the flag again.
					Application.DoEvents();
					WaitWithMessagePump(1);
					Application.DoEvents();
				}
				startButton.Enabled = true;
				stopButton.Enabled = false;
			} catch (Exception ex) {
				Cursor.Current = Cursors.Default;
				startButton.Enabled = true;
				stopButton.Enabled = false;
				MessageBox.Show("Error in bttnAutoScan_Click: " + ex.Message, "BoltConfig", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Setting pyTabPending ends the OnPollClick do-while after its current round and
		/// re-enables the controls that polling disabled.
		/// </summary>
		private void ResetPollControls(object e, EventArgs m)
		{
			pyTabPending = true;
			getButton.Enabled = true;
			getGroup.Enabled = true;
			settingsButton.Enabled = true;
			hostComboBox2.Enabled = true;
			toolStrip.Enabled = true;
			mainMenu.Enabled = true;
		}

		/// <summary>
		/// Polls the host in rounds and keeps one tree node per channel name. Names that are
		/// present are marked found, with their slot and time; names that vanish get a miss count.
		/// Polling stops on ResetPollControls, on a failed discovery, or on the first miss when
		/// stop-on-change is checked.
		/// </summary>
		private void OnPollClick(object e, EventArgs m)
		{
			uint intRoundCount = 0;
			string strHost = hostComboBox2.Text;
			string strSystemNameOid = ResourceStrings.LookupString(94924);
			string strWalkOid = ResourceStrings.LookupString(94954);
			int intMaxSlots = Globals.maxSlots_Charger;
			// foundNames holds the names seen in the current round only; the second pass below
			// compares the tree against it.
			List<string> foundNames = new List<string>();
			try {
				// When lockButton is checked, the click runs RunTimingTest instead and does no
				// polling.
				if (lockButton.Checked) {
					RunTimingTest(e, m);
					return;
				}
				foundNames.Clear();
				eventLog.Clear();
				// Host, settings, toolbar and menu are disabled while the loop runs, so the target
				// cannot change in the middle of a session.
				getButton.Enabled = false;
				roundCountBox.Text = ResourceStrings.LookupString(94848);
				settingsButton.Enabled = false;
				hostComboBox2.Enabled = false;
				toolStrip.Enabled = false;
				mainMenu.Enabled = false;
				// pyTabPending is the loop's exit condition; ResetPollControls or a stop-on-change
				// miss sets it back to true.
				pyTabPending = false;
				pollButton.Focus();
				// The tree starts empty for each session, and nodes are then matched across rounds
				// by channel name as key.
				resultTree.Nodes.Clear();
				if (pyTabPending) {
					return;
				}
				getGroup.Enabled = false;
				do {
					Cursor.Current = Cursors.WaitCursor;
					snmpManager.RemoteHost = strHost;
					snmpManager.Timeout = 5;
					// When discovery fails, the controls are restored and break leaves the loop
					// before any request is sent.
					if (!DiscoverDevices()) {
						getButton.Enabled = true;
						getGroup.Enabled = true;
						settingsButton.Enabled = true;
						hostComboBox2.Enabled = true;
						toolStrip.Enabled = true;
						mainMenu.Enabled = true;
						break;
					}
					snmpManager.Community = Globals.SNMPCommunity_Read;
					snmpManager.Objects.Clear();
					snmpManager.Objects.Add(new SNMPObject(strSystemNameOid));
					snmpManager.SendGetRequest();
					string strSystemName;
					strSystemName = GetSnmpValue(strSystemNameOid);
					// The name is stripped of a fixed resource string before it is shown in
					// statusLabel.
					strSystemName = strSystemName.Replace(ResourceStrings.LookupString(94854), "");
					statusLabel.Text = strSystemName;
					snmpManager.Objects.Clear();
					snmpManager.Walk(strWalkOid);
					string strPrefix = DateTime.Now.ToString(ResourceStrings.LookupString(94852));
					bool blnFound = false;
					// The list is cleared each round so that a name found in an earlier round does
					// not hide a miss in this one.
					foundNames.Clear();
					for (ushort intXX = 1; intXX <= intMaxSlots; intXX++) {
						string strChannelName = GetSnmpValue(ResourceStrings.LookupString(94872) + intXX.ToString());
						strChannelName = strChannelName.Trim();
						if (strChannelName != "") {
							if (verboseCheck.Checked) {
								logBox.AppendText(strPrefix + ResourceStrings.LookupString(94907) + intXX.ToString() + ResourceStrings.LookupString(94787) + strChannelName + ResourceStrings.LookupString(94789));
							}
							blnFound = true;
							TreeNode node;
							// Nodes are keyed by channel name, so IndexOfKey returning -1 means
							// this name has not been seen in the session yet.
							int intIndex = resultTree.Nodes.IndexOfKey(strChannelName);
							if (intIndex == -1) {
								// A new node gets the name as its key and "name, separator, slot"
								// as its text, with image 0. For example, name "A" on slot 2 gives
								// key "A" with slot 2 in the text.
								node = resultTree.Nodes.Add(strChannelName, strChannelName + ResourceStrings.LookupString(94794) + intXX.ToString(), 0);
								node.SelectedImageIndex = node.ImageIndex;
								resultTree.ExpandAll();
							} else {
								node = resultTree.Nodes[intIndex];
								node.ImageIndex = 0;
								node.SelectedImageIndex = node.ImageIndex;
								string strText = node.Text;
								// This split and the ones in the second pass read fields by '|'
								// position: name first, then slot. The separator strings must put
								// a '|' between fields for them to work.
								string[] parts = strText.Split(new char[] { '|' });
								if (parts.Length >= 3) {
									node.Text = strChannelName + ResourceStrings.LookupString(94794) + intXX.ToString() + ResourceStrings.LookupString(94811) + parts[2].Trim() + ResourceStrings.LookupString(94811) + parts[3].Trim();
								}
							}
							// A name is added to the list once, even when it appears on several
							// slots.
							if (foundNames.IndexOf(strChannelName) == -1) {
								foundNames.Add(strChannelName);
							}
						}
					}
					// The "nothing found" line, like the per-slot lines, is logged only in verbose
					// mode.
					if (!blnFound && verboseCheck.Checked) {
						logBox.AppendText(strPrefix + ResourceStrings.LookupString(94818));
					}
					DateTime dtNow = DateTime.Now;
					TimeSpan tsElapsed = DateTime.Now - dtNow;
					// The second pass visits every node. Names missing from this round get image
					// 1, a miss count in Tag and one child node with the count and time. Names
					// that are present get their text rewritten.
					for (int intNode = 0; intNode < resultTree.Nodes.Count; intNode++) {
						TreeNode node = resultTree.Nodes[intNode];
						string strText = node.Text;
						string strName = strText.Split(new char[] { '|' })[0].Trim();
						string strSlot = strText.Split(new char[] { '|' })[1].Trim();
						if (foundNames.IndexOf(strName) == -1) {
							node.ImageIndex = 1;
							node.SelectedImageIndex = node.ImageIndex;
							// The first miss stores an initial count string from resources; later
							// misses parse Tag as an integer and add one, so "3" becomes "4". The
							// initial string therefore has to parse as an integer.
							if (node.Tag == null) {
								node.Tag = ResourceStrings.LookupString(94838);
							} else {
								node.Tag = (Convert.ToInt32(node.Tag) + 1).ToString();
							}
							// Old children are removed so that the node shows only its latest
							// miss.
							node.Nodes.Clear();
							TreeNode missedNode = node.Nodes.Add(ResourceStrings.LookupString(94836), ResourceStrings.LookupString(94846) + node.Tag.ToString() + ResourceStrings.LookupString(94749) + dtNow.ToString(), 1);
							missedNode.ImageIndex = 99;
							missedNode.SelectedImageIndex = missedNode.ImageIndex;
							resultTree.ExpandAll();
							this.Focus();
							// Without stop-on-change, the pass moves on to the next node and
							// leaves this node's text as it was. With it, the flag is set and
							// break skips the remaining nodes, and the do-while then ends after
							// this round.
							if (!stopOnChangeBox.Checked) {
								continue;
							}
							pyTabPending = true;
							break;
						}
						node.ImageIndex = 0;
						node.SelectedImageIndex = node.ImageIndex;
						// Found names are rewritten as name, slot, round time and elapsed time,
						// joined by the separator, with the elapsed time formatted from minutes,
						// seconds and milliseconds.
						node.Text = strName + ResourceStrings.LookupString(94811) + strSlot + ResourceStrings.LookupString(94811) + dtNow.ToString() + ResourceStrings.LookupString(94811) + string.Format(ResourceStrings.LookupString(94756), tsElapsed.Minutes, tsElapsed.Seconds, tsElapsed.Milliseconds);
					}
					intRoundCount++;
					// The round and node counters are updated after every round, including the
					// last one.
					roundCountBox.Text = intRoundCount.ToString();
					nodeCountBox.Text = resultTree.Nodes.Count.ToString();
					if (verboseCheck.Checked) {
						logBox.AppendText(ResourceStrings.LookupString(94783));
					}
					Cursor.Current = Cursors.Default;
					// Pumping messages here is what lets a click that calls ResetPollControls take
					// effect between rounds.
					Application.DoEvents();
					WaitWithMessagePump(1);
					Application.DoEvents();
				} while (!pyTabPending);
				// On a normal exit the same controls are re-enabled here, including after the
				// discovery-failure break.
				getButton.Enabled = true;
				getGroup.Enabled = true;
				settingsButton.Enabled = true;
				hostComboBox2.Enabled = true;
				toolStrip.Enabled = true;
				mainMenu.Enabled = true;
			} catch (Exception ex) {
				getButton.Enabled = true;
				getGroup.Enabled = true;
				settingsButton.Enabled = true;
				hostComboBox2.Enabled = true;
				toolStrip.Enabled = true;
				mainMenu.Enabled = true;
				// On an exception the controls are restored and the message names the host that
				// was being polled.
				MessageBox.Show(ResourceStrings.LookupString(94661) + strHost + ResourceStrings.LookupString(94789) + ex.Message, ResourceStrings.LookupString(94836), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Blanks the slot board. Each control name is a resource prefix plus an index. If
		/// colorPanel is not black, indices 1 to 37 are set to black; otherwise only indices 13 to
		/// 37 are set to dark grey. Each lookup takes element [0], so a missing control throws
		/// IndexOutOfRangeException, and this handler has no catch.
		/// </summary>
		private void ResetGridColors(object e, EventArgs m)
		{
			if (colorPanel.BackColor != Color.Black) {
				for (int intIndex = 1; intIndex <= 37; intIndex++) {
					Control indicator = this.Controls.Find(ResourceStrings.LookupString(94702) + intIndex.ToString(), true)[0];
					indicator.BackColor = Color.Black;
					Control[] labels = this.Controls.Find(ResourceStrings.LookupString(94710) + intIndex.ToString(), true);
					labels[0].BackColor = Color.Black;
					labels[0].Text = "";
					labels[0].Tag = "";
				}
			} else {
				for (int intIndex = 13; intIndex <= 37; intIndex++) {
					this.Controls.Find(ResourceStrings.LookupString(94702) + intIndex.ToString(), true)[0].BackColor = Color.DarkGray;
					Control[] labels = this.Controls.Find(ResourceStrings.LookupString(94710) + intIndex.ToString(), true);
					labels[0].BackColor = Color.DarkGray;
					labels[0].Text = "";
					labels[0].Tag = "";
				}
			}
		}

		/// <summary>
		/// Ends the OnWalkClick loop by setting channelsTabPending and re-enables the walk
		/// controls.
		/// </summary>
		private void ResetWalkControls(object e, EventArgs m)
		{
			try {
				channelsTabPending = true;
				walkButton.Enabled = true;
				// The log is written only when auto-enable is checked and walkGroup is still
				// disabled, that is, while a walk was running. A later call, made after the group
				// is enabled again, writes nothing.
				if (autoEnableCheck.Checked) {
					if (!walkGroup.Enabled) {
						WriteLogFile();
					}
				}
				walkGroup.Enabled = true;
				settingsButton.Enabled = true;
				hostComboBox2.Enabled = true;
				toolStrip.Enabled = true;
				mainMenu.Enabled = true;
			} catch (Exception ex) {
				MessageBox.Show(ResourceStrings.LookupString(94716) + ex.Message, ResourceStrings.LookupString(94628), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Appends a snapshot of the slot board to a time-stamped file under cachePath: one header
		/// line, one line per slot and a blank line. The board's colours and label Tags, set by
		/// OnWalkClick, are the only source of the slot states.
		/// </summary>
		private void WriteLogFile()
		{
			StreamWriter oFile = null;
			string strSeparator = ResourceStrings.LookupString(94638);
			try {
				string strStamp = DateTime.Now.ToString(ResourceStrings.LookupString(94636));
				// The file name is cachePath plus fixed resource parts around the stamp. Two calls
				// that format the same stamp write to the same file, and AppendText adds to that
				// file rather than replacing it.
				string strFileName = cachePath + ResourceStrings.LookupString(94651) + strStamp + ResourceStrings.LookupString(94530);
				string strFolder = Path.GetDirectoryName(strFileName);
				// The folder is not created; if it does not exist, the user is told and nothing is
				// written.
				if (!Directory.Exists(strFolder)) {
					MessageBox.Show(ResourceStrings.LookupString(94533) + strFolder + ResourceStrings.LookupString(94580), ResourceStrings.LookupString(94468), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				oFile = File.AppendText(strFileName);
				// AutoFlush sends each line straight to disk, so the lines written before an
				// exception are kept.
				oFile.AutoFlush = true;
				int intMaxSlots = Globals.maxSlots_Charger;
				Control[] controls;
				string strLine = ResourceStrings.LookupString(94478) + statusLabel.Text + strSeparator + DateTime.Now.ToString(ResourceStrings.LookupString(94484));
				oFile.WriteLine(strLine);
				string strName;
				for (ushort intSlot = 1; intSlot <= intMaxSlots; intSlot++) {
					controls = this.Controls.Find(ResourceStrings.LookupString(94504) + intSlot.ToString(), true);
					// Slots without exactly one matching indicator control are left out of the
					// file.
					if (controls.Length == 1) {
						// LimeGreen, Red and any other colour each map to their own status text.
						// Only the two coloured states add the label text and its Tag, where
						// OnWalkClick stores the full, untruncated name.
						if (controls[0].BackColor == Color.LimeGreen) {
							strName = "";
							controls = this.Controls.Find(ResourceStrings.LookupString(94512) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								strName = controls[0].Text;
								strName = strName + ResourceStrings.LookupString(94526) + controls[0].Tag.ToString().Trim() + ResourceStrings.LookupString(94403);
							}
							// The last slot uses its own line prefix without the slot number,
							// which matches the way OnWalkClick shows that slot at a separate top
							// position.
							if (intSlot == intMaxSlots) {
								strLine = ResourceStrings.LookupString(94401) + strSeparator + ResourceStrings.LookupString(94414) + strSeparator + strName;
							} else {
								strLine = ResourceStrings.LookupString(94417) + intSlot.ToString() + strSeparator + ResourceStrings.LookupString(94414) + strSeparator + strName;
							}
							oFile.WriteLine(strLine);
						} else if (controls[0].BackColor == Color.Red) {
							strName = "";
							controls = this.Controls.Find(ResourceStrings.LookupString(94512) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								strName = controls[0].Text;
								strName = strName + ResourceStrings.LookupString(94526) + controls[0].Tag.ToString().Trim() + ResourceStrings.LookupString(94403);
							}
							if (intSlot == intMaxSlots) {
								strLine = ResourceStrings.LookupString(94401) + strSeparator + ResourceStrings.LookupString(94427) + strSeparator + strName;
							} else {
								strLine = ResourceStrings.LookupString(94417) + intSlot.ToString() + strSeparator + ResourceStrings.LookupString(94427) + strSeparator + strName;
							}
							oFile.WriteLine(strLine);
						} else {
							if (intSlot == intMaxSlots) {
								strLine = ResourceStrings.LookupString(94401) + strSeparator + ResourceStrings.LookupString(94434);
							} else {
								strLine = ResourceStrings.LookupString(94417) + intSlot.ToString() + strSeparator + ResourceStrings.LookupString(94434);
							}
							oFile.WriteLine(strLine);
						}
					}
				}
				// The blank line separates this snapshot from the next one appended to the same
				// file.
				oFile.WriteLine("");
				oFile.Close();
				oFile = null;
			} catch (Exception ex) {
				MessageBox.Show(ResourceStrings.LookupString(94436) + ex.Message, ResourceStrings.LookupString(94468), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Repeatedly walks the host and colours the slot board. Green means a named channel. Red
		/// means a slot that had a name and lost it, and it stays red. Black means empty, and dark
		/// grey means beyond the channel count. The loop ends when ResetWalkControls runs, when an
		/// SNMP walk fails, or when stop-on-error is checked and any slot is red.
		/// </summary>
		private void OnWalkClick(object e, EventArgs m)
		{
			string strHost = hostComboBox2.Text;
			string strSystemNameOid = ResourceStrings.LookupString(94349);
			string strChannelCountOid = ResourceStrings.LookupString(94379);
			string strWalkOid = ResourceStrings.LookupString(94273);
			string strSystemName;
			ushort intChannelCount;
			string strChannelName;
			int intMaxSlots = Globals.maxSlots_Charger;
			Control[] controls;
			bool blnChanged = false;
			try {
				// When lockButton is checked, the click shows the status view instead of walking.
				if (lockButton.Checked) {
					ShowStatus(e, m);
					return;
				}
				eventLog.Clear();
				ResetSlotBoard();
				walkButton.Enabled = false;
				settingsButton.Enabled = false;
				hostComboBox2.Enabled = false;
				toolStrip.Enabled = false;
				mainMenu.Enabled = false;
				// channelsTabPending is the do-while's exit flag; ResetWalkControls or a red slot
				// with stop-on-error sets it.
				channelsTabPending = false;
				walkStopButton.Focus();
				if (channelsTabPending) {
					return;
				}
				walkGroup.Enabled = false;
				Cursor.Current = Cursors.WaitCursor;
				snmpManager.RemoteHost = strHost;
				snmpManager.Timeout = 5;
				if (!DiscoverDevices()) {
					walkButton.Enabled = true;
					walkGroup.Enabled = true;
					settingsButton.Enabled = true;
					hostComboBox2.Enabled = true;
					toolStrip.Enabled = true;
					mainMenu.Enabled = true;
					return;
				}
				snmpManager.Community = Globals.SNMPCommunity_Read;
				snmpManager.Objects.Clear();
				snmpManager.Objects.Add(new SNMPObject(strSystemNameOid));
				// The system name and the channel count are fetched together in a single get
				// request before the loop starts.
				snmpManager.Objects.Add(new SNMPObject(strChannelCountOid));
				snmpManager.SendGetRequest();
				strSystemName = GetSnmpValue(strSystemNameOid);
				strSystemName = strSystemName.Replace(ResourceStrings.LookupString(94303), "");
				statusLabel.Text = strSystemName;
				string strChannelCount = GetSnmpValue(strChannelCountOid);
				snmpManager.Objects.Clear();
				// If the count does not parse, intChannelCount keeps the value 0 that TryParse
				// assigns on failure, and the greying below is skipped.
				if (ushort.TryParse(strChannelCount, out intChannelCount)) {
					// Positions from the channel count up to maxSlots_Charger minus one are greyed
					// once. For example, with a count of 12 and 37 slots, positions 12 to 36 turn
					// dark grey.
					for (int intSlot = intChannelCount; intSlot <= intMaxSlots - 1; intSlot++) {
						controls = this.Controls.Find(ResourceStrings.LookupString(94301) + intSlot.ToString(), true);
						controls[0].BackColor = Color.DarkGray;
						controls = this.Controls.Find(ResourceStrings.LookupString(94309) + intSlot.ToString(), true);
						controls[0].BackColor = Color.DarkGray;
						controls[0].Text = "";
						controls[0].Tag = "";
					}
				}
				do {
					Cursor.Current = Cursors.WaitCursor;
					try {
						snmpManager.Walk(strWalkOid);
					} catch (Exception walkEx) {
						if (walkEx is IPWorksSNMPException) {
							if (((IPWorksSNMPException)walkEx).Code == 201) {
								MessageBox.Show(ResourceStrings.LookupString(94323) + strHost + ResourceStrings.LookupString(94230), ResourceStrings.LookupString(94242), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							} else {
								MessageBox.Show(ResourceStrings.LookupString(94250) + strHost + ResourceStrings.LookupString(96209) + walkEx.Message, ResourceStrings.LookupString(96214), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
							walkButton.Enabled = true;
							walkGroup.Enabled = true;
							settingsButton.Enabled = true;
							hostComboBox2.Enabled = true;
							toolStrip.Enabled = true;
							mainMenu.Enabled = true;
							return;
						}
					}
					// The highest slot read is the larger of the channel count and the mapped
					// count. For example, with a count of 12 and a mapped count of 0, slots 1 to
					// 11 are read here. With a count of 12 and a mapped count of 16, slots 1 to 15
					// are read.
					ushort intMappedCount = Device.MapCode(intChannelCount, strSystemName);
					ushort intLastSlot = intChannelCount;
					if (intMappedCount > intChannelCount) {
						intLastSlot = intMappedCount;
					}
					// The bound is computed as an int, so when both counts are 0 it is -1 and no
					// slot is read in this loop.
					for (ushort intSlot = 1; intSlot <= intLastSlot - 1; intSlot++) {
						strChannelName = GetSnmpValue(ResourceStrings.LookupString(96216) + intSlot.ToString());
						strChannelName = strChannelName.Trim();
						if (strChannelName != "") {
							controls = this.Controls.Find(ResourceStrings.LookupString(94301) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								controls[0].BackColor = Color.LimeGreen;
							}
							controls = this.Controls.Find(ResourceStrings.LookupString(94309) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								controls[0].BackColor = Color.LimeGreen;
								// The label shows at most 8 characters, and Tag keeps the full
								// name for WriteLogFile.
								controls[0].Text = AppUtils.Truncate(strChannelName.Trim(), 8);
								controls[0].Tag = strChannelName;
							}
						} else {
							// An empty slot that was green turns red, and one that was red stays
							// red; both count as a change. Any other slot turns black, or dark
							// grey when it lies at or beyond the channel count.
							blnChanged = false;
							controls = this.Controls.Find(ResourceStrings.LookupString(94301) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								if (controls[0].BackColor == Color.LimeGreen) {
									blnChanged = true;
									controls[0].BackColor = Color.Red;
								} else if (controls[0].BackColor == Color.Red) {
									blnChanged = true;
								} else {
									controls[0].BackColor = Color.Black;
									if (intSlot >= intChannelCount) {
										controls[0].BackColor = Color.DarkGray;
									}
								}
							}
							controls = this.Controls.Find(ResourceStrings.LookupString(94309) + intSlot.ToString(), true);
							if (controls.Length == 1) {
								controls[0].BackColor = Color.Black;
								controls[0].Text = "";
								controls[0].Tag = "";
							}
							// This break leaves only the slot loop. The top slot below is still
							// updated before the do-while sees the flag.
							if (stopOnErrorBox.Checked && blnChanged) {
								channelsTabPending = true;
								break;
							}
						}
					}
					// The final slot is the mapped count when that is non-zero, otherwise the
					// channel count. Its name always appears at display position 37, whatever its
					// real slot number.
					if (intMappedCount != 0) {
						strChannelName = GetSnmpValue(ResourceStrings.LookupString(96216) + intMappedCount.ToString());
					} else {
						strChannelName = GetSnmpValue(ResourceStrings.LookupString(96216) + intChannelCount.ToString());
					}
					strChannelName = strChannelName.Trim();
					ushort intTopSlot = 37;
					if (strChannelName != "") {
						controls = this.Controls.Find(ResourceStrings.LookupString(94301) + intTopSlot.ToString(), true);
						if (controls.Length == 1) {
							controls[0].BackColor = Color.LimeGreen;
						}
						controls = this.Controls.Find(ResourceStrings.LookupString(94309) + intTopSlot.ToString(), true);
						if (controls.Length == 1) {
							controls[0].BackColor = Color.LimeGreen;
							controls[0].Text = AppUtils.Truncate(strChannelName.Trim(), 8);
							controls[0].Tag = strChannelName;
						}
					} else {
						// The top position follows the same green-to-red rule as the other slots,
						// but it is never greyed.
						blnChanged = false;
						controls = this.Controls.Find(ResourceStrings.LookupString(94301) + intTopSlot.ToString(), true);
						if (controls.Length == 1) {
							if (controls[0].BackColor == Color.LimeGreen) {
								blnChanged = true;
								controls[0].BackColor = Color.Red;
							} else if (controls[0].BackColor == Color.Red) {
								blnChanged = true;
							} else {
								controls[0].BackColor = Color.Black;
							}
						}
						controls = this.Controls.Find(ResourceStrings.LookupString(94309) + intTopSlot.ToString(), true);
						if (controls.Length == 1) {
							controls[0].BackColor = Color.Black;
							controls[0].Text = "";
							controls[0].Tag = "";
						}
						if (stopOnErrorBox.Checked && blnChanged) {
							channelsTabPending = true;
							// Here break leaves the do-while directly, skipping the sleep and the
							// message pumping.
							break;
						}
					}
					// A short sleep and a zero-argument pump separate rounds, and the pump lets
					// ResetWalkControls run between them.
					Thread.Sleep(50);
					Cursor.Current = Cursors.Default;
					Application.DoEvents();
					WaitWithMessagePump(0);
					Application.DoEvents();
				} while (!channelsTabPending);
				walkButton.Enabled = true;
				walkGroup.Enabled = true;
				settingsButton.Enabled = true;
				hostComboBox2.Enabled = true;
				toolStrip.Enabled = true;
				mainMenu.Enabled = true;
			} catch (Exception ex) {
				walkButton.Enabled = true;
				walkGroup.Enabled = true;
				settingsButton.Enabled = true;
				hostComboBox2.Enabled = true;
				toolStrip.Enabled = true;
				mainMenu.Enabled = true;
				MessageBox.Show(ResourceStrings.LookupString(94250) + strHost + ResourceStrings.LookupString(96209) + ex.Message, ResourceStrings.LookupString(96214), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Shows socket errors raised by the multicast component. One specific error code gets its
		/// own message text, and every other code gets a generic one.
		/// </summary>
		private void OnMulticastError(object e, McastErrorEventArgs m)
		{
			try {
				if (m.ErrorCode == 10040) {
					MessageBox.Show(ResourceStrings.LookupString(96251) + m.ErrorCode.ToString() + ResourceStrings.LookupString(96179) + m.Description, ResourceStrings.LookupString(96176), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				MessageBox.Show(ResourceStrings.LookupString(96186) + m.ErrorCode.ToString() + ResourceStrings.LookupString(96179) + m.Description, ResourceStrings.LookupString(96176), MessageBoxButtons.OK, MessageBoxIcon.Error);
			} catch (Exception ex) {
				MessageBox.Show(ResourceStrings.LookupString(96092) + ex.Message, ResourceStrings.LookupString(96176), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Hands incoming datagrams to a DatagramContext. A datagram is ignored if its args, its
		/// text or its byte data is null, or if its text does not contain "OPEN".
		/// </summary>
		private void OnMulticastDataIn(object e, McastDataInEventArgs m)
		{
			BoltConfigForm.DatagramContext context = new BoltConfigForm.DatagramContext();
			context.Owner = this;
			context.Args = m;
			try {
				// Check for data
				if ((context.Args == null)) return;
				if (context.Args.Datagram == null) return;
				if (context.Args.DatagramB == null) return;

				context.Payload = context.Args.DatagramB;
				if (context.Args.Datagram.Contains("OPEN"))
				{
					// Control.Invoke runs HandleDatagram on the form's thread and waits for it to
					// finish; the context carries the form, the args and the payload bytes it
					// needs.
					this.Invoke(new System.Windows.Forms.MethodInvoker(context.HandleDatagram));
				}
			} catch (Exception ex) {
				MessageBox.Show("Error in udp_PacketIn: " + ex.Message, "BoltConfig", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Binds the multicast socket to the selected adapter and joins the group named by
		/// RemoteHost. An adapter that fails to load stops the start with a warning.
		/// </summary>
		private void OnMulticastStartClick(object e, EventArgs m)
		{
			try {
				string strAdapter = NetworkHelper.GetSelectedAdapter();
				if (!NetworkHelper.LoadAdapter(strAdapter, true)) {
					MessageBox.Show(ResourceStrings.LookupString(96028) + strAdapter, ResourceStrings.LookupString(95963), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// The socket is deactivated first, so a restart reconfigures it from the closed
				// state.
				if (multicastSocket.Active) {
					multicastSocket.Active = false;
				}
				string strLocalAddress;
				// For IPv6, the local address is the adapter's IPv6 address joined to its scope id
				// by a resource separator; otherwise the IPv4 address is used. The same address is
				// then used for the local host and for both the send and the receive interfaces.
				if (NetworkHelper.IsIPv6ForDevice()) {
					strLocalAddress = NetworkHelper.Find(strAdapter).IPv6Address + ResourceStrings.LookupString(95971) + NetworkHelper.Find(strAdapter).IPv6ScopeId;
				} else {
					strLocalAddress = NetworkHelper.Find(strAdapter).IPv4Address;
				}
				multicastSocket.LocalHost = strLocalAddress;
				multicastSocket.SendInterface = strLocalAddress;
				multicastSocket.ReceiveInterface = strLocalAddress;
				// InvokeThrough makes the component raise its events through the form.
				multicastSocket.InvokeThrough = this;
				multicastSocket.LocalPort = Globals.mDNS_Port;
				multicastSocket.RemotePort = Globals.mDNS_Port;
				// ReuseAddress lets this socket bind the mDNS port even when another socket on the
				// machine has it open.
				multicastSocket.Config("ReuseAddress=TRUE");
				multicastSocket.Config("IPv6MulticastLoopback=FALSE");
				MessageBox.Show(multicastSocket.Config("IPv6MulticastLoopback"));
				multicastSocket.TimeToLive = 7;
				multicastSocket.Active = true;
				// The group is joined only after Active is set to true.
				multicastSocket.MulticastGroup = multicastSocket.RemoteHost;
				this.Invoke(new System.Windows.Forms.MethodInvoker(LogStartup));
			} catch (Exception ex) {
				// Socket failures arrive as the inner exception. One specific code gets its own
				// message text, and other socket codes and non-socket errors get generic ones.
				if (ex.InnerException is SocketException) {
					SocketException socketEx = ex.InnerException as SocketException;
					if (socketEx.ErrorCode == 10049) {
						MessageBox.Show(ResourceStrings.LookupString(95899) + socketEx.ErrorCode.ToString() + ResourceStrings.LookupString(95857) + socketEx.Message, ResourceStrings.LookupString(95862), MessageBoxButtons.OK, MessageBoxIcon.Error);
					} else {
						MessageBox.Show(ResourceStrings.LookupString(95864) + socketEx.ErrorCode.ToString() + ResourceStrings.LookupString(95857) + socketEx.Message, ResourceStrings.LookupString(95862), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				} else {
					MessageBox.Show(ResourceStrings.LookupString(95795) + ex.Message, ResourceStrings.LookupString(95862), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		
		/// <summary>
		/// Closes the multicast socket and logs the shutdown on the form's thread.
		/// </summary>
		private void OnMulticastStopClick(object e, EventArgs m)
		{
			try {
				multicastSocket.Active = false;
				this.Invoke(new System.Windows.Forms.MethodInvoker(LogShutdown));
			} catch (Exception ex) {
				MessageBox.Show(ResourceStrings.LookupString(95691) + ex.Message, ResourceStrings.LookupString(95708), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sends a PTR query for the mDNS service name to the multicast group, but only when the
		/// socket is active; otherwise it tells the user to start it first.
		/// </summary>
		private void OnMulticastSendClick(object e, EventArgs m)
		{
			try {
				string strAdapter = NetworkHelper.GetSelectedAdapter();
				if (!NetworkHelper.LoadAdapter(strAdapter, true)) {
					MessageBox.Show(ResourceStrings.LookupString(95718) + strAdapter, ResourceStrings.LookupString(95645), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (multicastSocket.Active) {
					// When a group is already set, the socket is cycled off and on before the
					// group is replaced.
					if (multicastSocket.MulticastGroup != "") {
						multicastSocket.Active = false;
						multicastSocket.Active = true;
					}
					multicastSocket.MulticastGroup = ResourceStrings.LookupString(95653) + multicastSocket.RemoteHost;
					// Assigning the built query bytes to DataToSendB is what sends the datagram.
					byte[] dataToSend = DnsPacket.BuildQuery(Globals.mDNS_ServiceName, DnsPacket.DnsRecordType.PTR, 4660);
					multicastSocket.DataToSendB = dataToSend;
					this.Invoke(new System.Windows.Forms.MethodInvoker(LogRefresh));
				} else {
					MessageBox.Show("Unable to send data until IP Address is added", "BoltConfig", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			} catch (Exception ex) {
				MessageBox.Show(ResourceStrings.LookupString(95565) + ex.Message, ResourceStrings.LookupString(95594), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Writes the same channel name to both the channel-name box and the receiver-address box,
		/// so the two stay in step.
		/// </summary>
		private void SetChannelName(string strName)
		{
			PocketGUIData.SetGUI_ChannelName(channelNameBox, strName);
			PocketGUIData.SetGUI_ChannelName(ReceiverAddressBox, strName);
		}
		/// <summary>
		/// Writes the same group id to both the group-id box and the receiver-id box.
		/// </summary>
		private void SetGroupId(ushort intName)
		{
			PocketGUIData.SetGUI_GroupID(groupIdBox, intName);
			PocketGUIData.SetGUI_GroupID(ReceiverIdBox, intName);
		}
		/// <summary>
		/// Reads the noise-gate value from its box through PocketGUIData.
		/// </summary>
		private ushort GetNoiseGate()
		{
			return PocketGUIData.GetGUI_InputNoiseGate(noiseGateBox);
		}
		/// <summary>
		/// Writes the noise-gate value into its single box through PocketGUIData.
		/// </summary>
		private void SetNoiseGate(ushort Value)
		{
			PocketGUIData.SetGUI_InputNoiseGate(noiseGateBox, Value);
		}
	}
}
