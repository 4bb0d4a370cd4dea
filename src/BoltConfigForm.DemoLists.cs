/*
 * Fills the form's list views and grid with fixed rows, each cell's text fetched from
 * ResourceStrings.LookupString by a numeric id. Every handler follows the same path: clear its
 * controls, add rows only while lockButton is checked, and show any exception in a message box
 * made of a looked-up prefix plus ex.Message. RefreshDeviceList2 is the exception to the
 * lockButton rule. It returns early once autoConnectDone is set and otherwise picks its rows,
 * column widths and status-label counts from categoryComboBox.SelectedIndex. PopulateBoundaryItems
 * chooses between two row pairs using modeCombo2.SelectedIndex.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;

using BoltConfig.Devices;

namespace BoltConfig
{
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Fills TransmitterList, ReceiverList and ChargerList with two rows each, every row having
		/// one extra column. ReceiverSelection and ChargerSelection are only cleared here and get
		/// no rows.
		/// </summary>
		private void PopulateChannelLists(object sender, EventArgs e)
		{
			try
			{
				// Clearing happens before the lockButton test, so the lists end up empty when it
				// is unchecked, and repeated calls do not stack duplicate rows.
				ReceiverList.Items.Clear();
				TransmitterList.Items.Clear();
				ReceiverSelection.Items.Clear();
				ChargerList.Items.Clear();
				ChargerSelection.Items.Clear();

				// Rows are added only while lockButton is checked; otherwise the handler leaves
				// every list it cleared empty.
				if (lockButton.Checked)
				{
					// Items.Add(string) returns the new ListViewItem, so the chained SubItems.Add
					// fills its second column. The first rows of all three lists share the same
					// second-column lookup (77060), and the second rows share 77094.
					TransmitterList.Items.Add(ResourceStrings.LookupString(77172)).SubItems.Add(ResourceStrings.LookupString(77060));
					TransmitterList.Items.Add(ResourceStrings.LookupString(77078)).SubItems.Add(ResourceStrings.LookupString(77094));
					ReceiverList.Items.Add(ResourceStrings.LookupString(77104)).SubItems.Add(ResourceStrings.LookupString(77060));
					ReceiverList.Items.Add(ResourceStrings.LookupString(76992)).SubItems.Add(ResourceStrings.LookupString(77094));
					ChargerList.Items.Add(ResourceStrings.LookupString(77008)).SubItems.Add(ResourceStrings.LookupString(77060));
					ChargerList.Items.Add(ResourceStrings.LookupString(77024)).SubItems.Add(ResourceStrings.LookupString(77094));
				}
			}
			catch (Exception ex)
			{
				// Any exception from clearing or lookups lands here. Lists keep whatever rows were
				// added before the failure, and the message box uses the Hand icon with an OK
				// button.
				MessageBox.Show(ResourceStrings.LookupString(77040) + ex.Message, ResourceStrings.LookupString(76967), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds two two-column rows each to chargerListView and multichannelListView.
		/// availableListView and receiverFooterList are only cleared.
		/// </summary>
		private void PopulateReceiverLists(object sender, EventArgs e)
		{
			try
			{
				chargerListView.Items.Clear();
				availableListView.Items.Clear();
				multichannelListView.Items.Clear();
				receiverFooterList.Items.Clear();

				if (lockButton.Checked)
				{
					// Each Add returns the new item, and the chained SubItems.Add gives it its
					// second column.
					chargerListView.Items.Add(ResourceStrings.LookupString(76969)).SubItems.Add(ResourceStrings.LookupString(76985));
					chargerListView.Items.Add(ResourceStrings.LookupString(76875)).SubItems.Add(ResourceStrings.LookupString(76891));
					multichannelListView.Items.Add(ResourceStrings.LookupString(76901)).SubItems.Add(ResourceStrings.LookupString(76911));
					multichannelListView.Items.Add(ResourceStrings.LookupString(76921)).SubItems.Add(ResourceStrings.LookupString(76803));
				}
			}
			catch (Exception ex)
			{
				// The caption id differs from the other handlers' captions, but the message is
				// built the same way: looked-up prefix plus the exception text.
				MessageBox.Show(ResourceStrings.LookupString(76813) + ex.Message, ResourceStrings.LookupString(86977), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// availableListView2 gets two two-column rows and TertiaryColumnList gets two five-column
		/// rows. chosenListView is cleared and left empty.
		/// </summary>
		private void PopulateTransmitterLists(object sender, EventArgs e)
		{
			try
			{
				availableListView2.Items.Clear();
				chosenListView.Items.Clear();
				TertiaryColumnList.Items.Clear();

				if (lockButton.Checked)
				{
					availableListView2.Items.Add(ResourceStrings.LookupString(86987)).SubItems.Add(ResourceStrings.LookupString(86993));
					availableListView2.Items.Add(ResourceStrings.LookupString(87011)).SubItems.Add(ResourceStrings.LookupString(87017));

					// The item is kept in a local because four subitems follow. Columns appear in
					// the order the subitems are added, after the item's own text.
					ListViewItem item1 = TertiaryColumnList.Items.Add(ResourceStrings.LookupString(87035));
					item1.SubItems.Add(ResourceStrings.LookupString(86918));
					item1.SubItems.Add(ResourceStrings.LookupString(86927));
					item1.SubItems.Add(ResourceStrings.LookupString(86938));
					item1.SubItems.Add(ResourceStrings.LookupString(86948));

					ListViewItem item2 = TertiaryColumnList.Items.Add(ResourceStrings.LookupString(86964));
					item2.SubItems.Add(ResourceStrings.LookupString(86855));
					item2.SubItems.Add(ResourceStrings.LookupString(86856));
					item2.SubItems.Add(ResourceStrings.LookupString(86872));
					item2.SubItems.Add(ResourceStrings.LookupString(86890));
				}
			}
			catch (Exception ex)
			{
				// On failure, rows added before the exception stay in the lists.
				MessageBox.Show(ResourceStrings.LookupString(86906) + ex.Message, ResourceStrings.LookupString(86833), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds two rows to ItemList, each with the item text plus six subitems, seven columns in
		/// all.
		/// </summary>
		private void PopulateMultichannelItems(object sender, EventArgs e)
		{
			try
			{
				ItemList.Items.Clear();

				if (lockButton.Checked)
				{
					// The order of the SubItems.Add calls fixes which column each lookup lands in,
					// so reordering them shifts every later column.
					ListViewItem item1 = ItemList.Items.Add(ResourceStrings.LookupString(86843));
					item1.SubItems.Add(ResourceStrings.LookupString(86844));
					item1.SubItems.Add(ResourceStrings.LookupString(86733));
					item1.SubItems.Add(ResourceStrings.LookupString(86751));
					item1.SubItems.Add(ResourceStrings.LookupString(86767));
					item1.SubItems.Add(ResourceStrings.LookupString(86769));
					item1.SubItems.Add(ResourceStrings.LookupString(86773));

					ListViewItem item2 = ItemList.Items.Add(ResourceStrings.LookupString(86781));
					item2.SubItems.Add(ResourceStrings.LookupString(86662));
					item2.SubItems.Add(ResourceStrings.LookupString(86678));
					item2.SubItems.Add(ResourceStrings.LookupString(86688));
					item2.SubItems.Add(ResourceStrings.LookupString(86704));
					item2.SubItems.Add(ResourceStrings.LookupString(86714));
					item2.SubItems.Add(ResourceStrings.LookupString(86596));
				}
			}
			catch (Exception ex)
			{
				// Same catch pattern: prefix lookup plus ex.Message, with its own caption id.
				MessageBox.Show(ResourceStrings.LookupString(86605) + ex.Message, ResourceStrings.LookupString(86529), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds two seven-column rows to ChannelList; note that this is a different control from
		/// the lower-case channelList used by PopulateBoundaryItems.
		/// </summary>
		private void PopulateStationaryItems(object sender, EventArgs e)
		{
			try
			{
				ChannelList.Items.Clear();

				if (lockButton.Checked)
				{
					// Item text plus six subitems gives each row seven columns.
					ListViewItem item1 = ChannelList.Items.Add(ResourceStrings.LookupString(86539));
					item1.SubItems.Add(ResourceStrings.LookupString(86540));
					item1.SubItems.Add(ResourceStrings.LookupString(86557));
					item1.SubItems.Add(ResourceStrings.LookupString(86575));
					item1.SubItems.Add(ResourceStrings.LookupString(86591));
					item1.SubItems.Add(ResourceStrings.LookupString(86465));
					item1.SubItems.Add(ResourceStrings.LookupString(86469));

					ListViewItem item2 = ChannelList.Items.Add(ResourceStrings.LookupString(86477));
					item2.SubItems.Add(ResourceStrings.LookupString(86486));
					item2.SubItems.Add(ResourceStrings.LookupString(86502));
					item2.SubItems.Add(ResourceStrings.LookupString(86512));
					item2.SubItems.Add(ResourceStrings.LookupString(86400));
					item2.SubItems.Add(ResourceStrings.LookupString(86410));
					item2.SubItems.Add(ResourceStrings.LookupString(86420));
				}
			}
			catch (Exception ex)
			{
				// A failing lookup or Add stops the fill partway, and the already-added rows
				// remain.
				MessageBox.Show(ResourceStrings.LookupString(86429) + ex.Message, ResourceStrings.LookupString(86352), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds four rows to SixthColumnList, and all four use the same first-column lookup
		/// (86362). Each row carries six subitems, giving seven columns.
		/// </summary>
		private void PopulatePocketItems(object sender, EventArgs e)
		{
			try
			{
				SixthColumnList.Items.Clear();

				if (lockButton.Checked)
				{
					ListViewItem item1 = SixthColumnList.Items.Add(ResourceStrings.LookupString(86362));
					item1.SubItems.Add(ResourceStrings.LookupString(86366));
					item1.SubItems.Add(ResourceStrings.LookupString(86368));
					item1.SubItems.Add(ResourceStrings.LookupString(86386));
					item1.SubItems.Add(ResourceStrings.LookupString(86274));
					item1.SubItems.Add(ResourceStrings.LookupString(86283));
					item1.SubItems.Add(ResourceStrings.LookupString(86287));

					ListViewItem item2 = SixthColumnList.Items.Add(ResourceStrings.LookupString(86362));
					item2.SubItems.Add(ResourceStrings.LookupString(86296));
					item2.SubItems.Add(ResourceStrings.LookupString(86306));
					item2.SubItems.Add(ResourceStrings.LookupString(86316));
					// The empty subitem holds the fifth column's position so the next two subitems
					// land in the sixth and seventh columns. Rows two to four leave that column
					// blank, while row one fills it.
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(86332));
					item2.SubItems.Add(ResourceStrings.LookupString(86208));

					ListViewItem item3 = SixthColumnList.Items.Add(ResourceStrings.LookupString(86362));
					item3.SubItems.Add(ResourceStrings.LookupString(86225));
					item3.SubItems.Add(ResourceStrings.LookupString(86235));
					item3.SubItems.Add(ResourceStrings.LookupString(86245));
					item3.SubItems.Add("");
					item3.SubItems.Add(ResourceStrings.LookupString(86261));
					item3.SubItems.Add(ResourceStrings.LookupString(86265));

					ListViewItem item4 = SixthColumnList.Items.Add(ResourceStrings.LookupString(86362));
					item4.SubItems.Add(ResourceStrings.LookupString(86154));
					item4.SubItems.Add(ResourceStrings.LookupString(86156));
					item4.SubItems.Add(ResourceStrings.LookupString(86174));
					item4.SubItems.Add("");
					item4.SubItems.Add(ResourceStrings.LookupString(86190));
					item4.SubItems.Add(ResourceStrings.LookupString(86194));
				}
			}
			catch (Exception ex)
			{
				// Failures here report through the same message-box pattern as the other handlers.
				MessageBox.Show(ResourceStrings.LookupString(86083) + ex.Message, ResourceStrings.LookupString(86134), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds two six-column rows to SelectedDeviceList; both rows reuse the same second-column
		/// lookup (86141).
		/// </summary>
		private void PopulateMicrophoneItems(object sender, EventArgs e)
		{
			try
			{
				SelectedDeviceList.Items.Clear();

				if (lockButton.Checked)
				{
					ListViewItem item1 = SelectedDeviceList.Items.Add(ResourceStrings.LookupString(86136));
					item1.SubItems.Add(ResourceStrings.LookupString(86141));
					item1.SubItems.Add(ResourceStrings.LookupString(86029));
					item1.SubItems.Add(ResourceStrings.LookupString(86045));
					item1.SubItems.Add(ResourceStrings.LookupString(86063));
					item1.SubItems.Add(ResourceStrings.LookupString(86079));

					// The second row's later columns come from lookups in a different id range
					// than the first row's.
					ListViewItem item2 = SelectedDeviceList.Items.Add(ResourceStrings.LookupString(86077));
					item2.SubItems.Add(ResourceStrings.LookupString(86141));
					item2.SubItems.Add(ResourceStrings.LookupString(88002));
					item2.SubItems.Add(ResourceStrings.LookupString(88018));
					item2.SubItems.Add(ResourceStrings.LookupString(88028));
					item2.SubItems.Add(ResourceStrings.LookupString(88044));
				}
			}
			catch (Exception ex)
			{
				// On error, SelectedDeviceList keeps whatever rows were added before the throw.
				MessageBox.Show(ResourceStrings.LookupString(88050) + ex.Message, ResourceStrings.LookupString(87974), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds four eight-column rows to sourceList, all sharing the first-column lookup 87976.
		/// Each row also stores a ushort in its Tag: 0 for the first two rows and 1 for the last
		/// two.
		/// </summary>
		private void PopulateSettingsItems(object sender, EventArgs e)
		{
			try
			{
				sourceList.Items.Clear();

				if (lockButton.Checked)
				{
					ListViewItem item1 = sourceList.Items.Add(ResourceStrings.LookupString(87976));
					item1.SubItems.Add(ResourceStrings.LookupString(87980));
					item1.SubItems.Add(ResourceStrings.LookupString(87990));
					item1.SubItems.Add(ResourceStrings.LookupString(87872));
					item1.SubItems.Add(ResourceStrings.LookupString(87888));
					item1.SubItems.Add(ResourceStrings.LookupString(87897));
					item1.SubItems.Add(ResourceStrings.LookupString(87901));
					item1.SubItems.Add(ResourceStrings.LookupString(87918));
					// Tag holds a boxed ushort, so reading it back needs an unbox to ushort; a
					// direct (int) unbox throws InvalidCastException.
					item1.Tag = (ushort)0;

					ListViewItem item2 = sourceList.Items.Add(ResourceStrings.LookupString(87976));
					item2.SubItems.Add(ResourceStrings.LookupString(87924));
					item2.SubItems.Add(ResourceStrings.LookupString(87934));
					item2.SubItems.Add(ResourceStrings.LookupString(87816));
					// Rows two to four leave the fifth column empty so that columns six to eight
					// stay aligned with row one.
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(87832));
					item2.SubItems.Add(ResourceStrings.LookupString(87836));
					item2.SubItems.Add(ResourceStrings.LookupString(87918));
					item2.Tag = (ushort)0;

					ListViewItem item3 = sourceList.Items.Add(ResourceStrings.LookupString(87976));
					item3.SubItems.Add(ResourceStrings.LookupString(87853));
					item3.SubItems.Add(ResourceStrings.LookupString(87863));
					item3.SubItems.Add(ResourceStrings.LookupString(87745));
					item3.SubItems.Add("");
					item3.SubItems.Add(ResourceStrings.LookupString(87761));
					item3.SubItems.Add(ResourceStrings.LookupString(87765));
					item3.SubItems.Add(ResourceStrings.LookupString(87782));
					// Rows three and four switch to Tag 1, and their final column shares lookup
					// 87782 instead of 87918.
					item3.Tag = (ushort)1;

					ListViewItem item4 = sourceList.Items.Add(ResourceStrings.LookupString(87976));
					item4.SubItems.Add(ResourceStrings.LookupString(87794));
					item4.SubItems.Add(ResourceStrings.LookupString(87796));
					item4.SubItems.Add(ResourceStrings.LookupString(87686));
					item4.SubItems.Add("");
					item4.SubItems.Add(ResourceStrings.LookupString(87702));
					item4.SubItems.Add(ResourceStrings.LookupString(87706));
					item4.SubItems.Add(ResourceStrings.LookupString(87782));
					item4.Tag = (ushort)1;
				}
			}
			catch (Exception ex)
			{
				// Same catch pattern: prefix lookup plus ex.Message under a Hand-icon box.
				MessageBox.Show(ResourceStrings.LookupString(87723) + ex.Message, ResourceStrings.LookupString(87650), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Fills channelList with one of two row pairs, each row nine columns wide (item text plus
		/// eight subitems). Mode index 1 selects rows three and four; any other index, including -1
		/// for no selection, selects rows one and two.
		/// </summary>
		private void PopulateBoundaryItems(object sender, EventArgs e)
		{
			try
			{
				channelList.Items.Clear();

				if (lockButton.Checked)
				{
					// This test and the one below are exact opposites, so exactly one pair of rows
					// is added on each call while locked.
					if (modeCombo2.SelectedIndex != 1)
					{
						ListViewItem item1 = channelList.Items.Add(ResourceStrings.LookupString(87652));
						item1.SubItems.Add(ResourceStrings.LookupString(87661));
						item1.SubItems.Add(ResourceStrings.LookupString(87678));
						item1.SubItems.Add(ResourceStrings.LookupString(87560));
						// The fifth column's subitem stores a copy of its own starting text in
						// Tag. If the cell text is later edited, Tag still holds the original
						// value, for example the text looked up from 87576.
						ListViewItem.ListViewSubItem sub1 = item1.SubItems.Add(ResourceStrings.LookupString(87576));
						sub1.Tag = sub1.Text;
						item1.SubItems.Add(ResourceStrings.LookupString(87586));
						item1.SubItems.Add(ResourceStrings.LookupString(87590));
						// In this mode the last two columns are blank placeholders that keep the
						// column count at nine.
						item1.SubItems.Add("");
						item1.SubItems.Add("");

						ListViewItem item2 = channelList.Items.Add(ResourceStrings.LookupString(87598));
						item2.SubItems.Add(ResourceStrings.LookupString(87607));
						item2.SubItems.Add(ResourceStrings.LookupString(87495));
						item2.SubItems.Add(ResourceStrings.LookupString(87505));
						ListViewItem.ListViewSubItem sub2 = item2.SubItems.Add(ResourceStrings.LookupString(87521));
						sub2.Tag = sub2.Text;
						item2.SubItems.Add(ResourceStrings.LookupString(87531));
						item2.SubItems.Add(ResourceStrings.LookupString(87541));
						item2.SubItems.Add("");
						item2.SubItems.Add("");
					}

					// In mode 1 the final two columns get looked-up text instead of blanks, and
					// the fifth column again keeps its starting text in Tag.
					if (modeCombo2.SelectedIndex == 1)
					{
						ListViewItem item3 = channelList.Items.Add(ResourceStrings.LookupString(87550));
						item3.SubItems.Add(ResourceStrings.LookupString(87427));
						item3.SubItems.Add(ResourceStrings.LookupString(87443));
						// The fourth column repeats the second column's lookup (87427); row four
						// does the same with 87481.
						item3.SubItems.Add(ResourceStrings.LookupString(87427));
						ListViewItem.ListViewSubItem sub3 = item3.SubItems.Add(ResourceStrings.LookupString(87457));
						sub3.Tag = sub3.Text;
						item3.SubItems.Add(ResourceStrings.LookupString(87586));
						item3.SubItems.Add(ResourceStrings.LookupString(87541));
						item3.SubItems.Add(ResourceStrings.LookupString(87460));
						item3.SubItems.Add(ResourceStrings.LookupString(87466));

						ListViewItem item4 = channelList.Items.Add(ResourceStrings.LookupString(87476));
						item4.SubItems.Add(ResourceStrings.LookupString(87481));
						item4.SubItems.Add(ResourceStrings.LookupString(87443));
						item4.SubItems.Add(ResourceStrings.LookupString(87481));
						ListViewItem.ListViewSubItem sub4 = item4.SubItems.Add(ResourceStrings.LookupString(87369));
						sub4.Tag = sub4.Text;
						item4.SubItems.Add(ResourceStrings.LookupString(87372));
						item4.SubItems.Add(ResourceStrings.LookupString(87590));
						item4.SubItems.Add(ResourceStrings.LookupString(87376));
						item4.SubItems.Add(ResourceStrings.LookupString(87466));
					}
				}
			}
			catch (Exception ex)
			{
				// A failure leaves channelList cleared and possibly holding some rows.
				MessageBox.Show(ResourceStrings.LookupString(87382) + ex.Message, ResourceStrings.LookupString(87309), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Fills channelGrid2 with four rows whose cells follow the grid's column order. The first
		/// cell of each row is false, and the eighth cell (index 7) is true only for the first row.
		/// Each eighth cell also gets a Tag equal to its starting bool.
		/// </summary>
		private void PopulateDataGridRows(object sender, EventArgs e)
		{
			try
			{
				channelGrid2.Rows.Clear();

				if (lockButton.Checked)
				{
					// Rows.Add(object[]) returns the new row's index. The -1 guard skips the Tag
					// write if no valid index comes back, and Cells[7] requires the grid to have
					// at least eight columns.
					int rowIndex = channelGrid2.Rows.Add(new object[] { false, ResourceStrings.LookupString(87319), ResourceStrings.LookupString(87323), ResourceStrings.LookupString(87325), ResourceStrings.LookupString(87343), ResourceStrings.LookupString(87359), ResourceStrings.LookupString(87240), true });
					if (rowIndex != -1)
					{
						// Tag keeps the cell's starting value, true here and false for rows two to
						// four, so it survives later edits to the cell's Value.
						channelGrid2.Rows[rowIndex].Cells[7].Tag = true;
					}

					// Rows two to four share the second-cell lookup 87319 and the seventh-cell
					// lookup 87183.
					rowIndex = channelGrid2.Rows.Add(new object[] { false, ResourceStrings.LookupString(87319), ResourceStrings.LookupString(87258), ResourceStrings.LookupString(87260), ResourceStrings.LookupString(87278), ResourceStrings.LookupString(87294), ResourceStrings.LookupString(87183), false });
					if (rowIndex != -1)
					{
						channelGrid2.Rows[rowIndex].Cells[7].Tag = false;
					}

					rowIndex = channelGrid2.Rows.Add(new object[] { false, ResourceStrings.LookupString(87319), ResourceStrings.LookupString(87201), ResourceStrings.LookupString(87211), ResourceStrings.LookupString(87221), ResourceStrings.LookupString(87109), ResourceStrings.LookupString(87183), false });
					if (rowIndex != -1)
					{
						channelGrid2.Rows[rowIndex].Cells[7].Tag = false;
					}

					rowIndex = channelGrid2.Rows.Add(new object[] { false, ResourceStrings.LookupString(87319), ResourceStrings.LookupString(87126), ResourceStrings.LookupString(87128), ResourceStrings.LookupString(87146), ResourceStrings.LookupString(87162), ResourceStrings.LookupString(87183), false });
					if (rowIndex != -1)
					{
						channelGrid2.Rows[rowIndex].Cells[7].Tag = false;
					}
				}
			}
			catch (Exception ex)
			{
				// Indexing past the grid's columns or a failed lookup ends up here after some rows
				// may already be added.
				MessageBox.Show(ResourceStrings.LookupString(87051) + ex.Message, ResourceStrings.LookupString(87089), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Rebuilds SecondaryColumnList for the current category and shows a count label for each
		/// device type added. Unlike the other handlers it ignores lockButton, but it does nothing
		/// once autoConnectDone is true.
		/// </summary>
		private void RefreshDeviceList2(object sender, EventArgs e)
		{
			// One counter per device type. Each is incremented once per row added, so a label
			// shows the number of rows its branch added; for example, category 0 adds three rows
			// and chargerStatus ends with "3". Counters never used by the chosen branch stay 0,
			// and their labels stay hidden.
			int currentRow = 0;
			int PocketRxRow = 0;
			int PocketTxRow = 0;
			int HandheldRow = 0;
			int BoundaryRow = 0;
			int MicRow = 0;
			int addBeamRow = 0;
			int STRow = 0;

			try
			{
				// The early return leaves the list, columns and labels exactly as they were.
				if (autoConnectDone) return;
				// The lead column is hidden by default; only category 3 widens it, to 30.
				leadColumnHeader.Width = 0;

				if (categoryComboBox.SelectedIndex == 0)
				{
					// Widening only from 0 preserves a width the user has already set while
					// category 0 stays selected. Any other category collapses the column to 0.
					if (subsystemVersionsColumn.Width == 0)
					{
						subsystemVersionsColumn.Width = 200;
					}
				}
				else
				{
					subsystemVersionsColumn.Width = 0;
				}

				// With no category selected (index -1) the old rows are kept, yet the status
				// labels below are still blanked.
				if (categoryComboBox.SelectedIndex >= 0)
				{
					SecondaryColumnList.Items.Clear();
				}

				// All eight status labels are blanked and hidden first, so only the labels set by
				// the chosen branch end up visible.
				multichannelStatus.Text = "";
				stationaryStatus.Text = "";
				chargerStatus.Text = "";
				pocketTransmitterStatus.Text = "";
				pocketReceiverStatus.Text = "";
				handheldStatus.Text = "";
				microphoneCountLabel.Text = "";
				boundaryStatus.Text = "";

				multichannelStatus.Visible = false;
				stationaryStatus.Visible = false;
				chargerStatus.Visible = false;
				pocketTransmitterStatus.Visible = false;
				pocketReceiverStatus.Visible = false;
				handheldStatus.Visible = false;
				microphoneCountLabel.Visible = false;
				boundaryStatus.Visible = false;

				// Checkboxes start off, and categories 0 to 2 turn them on; category 3 leaves them
				// off.
				SecondaryColumnList.CheckBoxes = false;

				// These category tests are separate ifs, but SelectedIndex matches at most one. An
				// index above 3 adds no rows.
				if (categoryComboBox.SelectedIndex == 0)
				{

					SecondaryColumnList.CheckBoxes = true;

					ListViewItem item1 = SecondaryColumnList.Items.Add(ResourceStrings.LookupString(87099));
					item1.ImageKey = ResourceStrings.LookupString(89030);
					item1.SubItems.Add(ResourceStrings.LookupString(89042));
					// The subitem's Name is set to its own text, so it can later be found through
					// the SubItems string-key indexer.
					item1.SubItems.Add(ResourceStrings.LookupString(89058)).Name = ResourceStrings.LookupString(89058);
					item1.SubItems.Add("");
					item1.SubItems.Add("");
					item1.SubItems.Add(ResourceStrings.LookupString(89069));
					item1.SubItems.Add(ResourceStrings.LookupString(89072));
					item1.SubItems.Add(ResourceStrings.LookupString(88960));
					// Without turning off UseItemStyleForSubItems, the item's own colors override
					// subitem colors and the BackColor below would not show.
					item1.UseItemStyleForSubItems = false;
					// SubItems[3] is the first empty placeholder: index 0 is the item text, 1 and
					// 2 are the looked-up subitems. Its text and color are set after the item is
					// built, LimeGreen here and Red for item2.
					item1.SubItems[3].BackColor = Color.LimeGreen;
					item1.SubItems[3].Text = ResourceStrings.LookupString(88991);
					currentRow++;
					item1.Checked = true;


					ListViewItem item2 = SecondaryColumnList.Items.Add(ResourceStrings.LookupString(87099));
					item2.ImageKey = ResourceStrings.LookupString(89030);
					item2.SubItems.Add(ResourceStrings.LookupString(89007));
					item2.SubItems.Add(ResourceStrings.LookupString(89023)).Name = ResourceStrings.LookupString(89023);
					item2.SubItems.Add("");
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(88906));
					item2.SubItems.Add(ResourceStrings.LookupString(88909));
					item2.SubItems.Add("");
					item2.UseItemStyleForSubItems = false;
					item2.SubItems[3].BackColor = Color.Red;
					item2.SubItems[3].Text = ResourceStrings.LookupString(88925);
					currentRow++;
					item2.Checked = true;


					// The third row keeps the shared item style and leaves column 3 blank. It is
					// unchecked, but it still counts toward currentRow.
					ListViewItem item3 = SecondaryColumnList.Items.Add(ResourceStrings.LookupString(87099));
					item3.ImageKey = ResourceStrings.LookupString(89030);
					item3.SubItems.Add(ResourceStrings.LookupString(88943));
					item3.SubItems.Add(ResourceStrings.LookupString(88959)).Name = ResourceStrings.LookupString(88959);
					item3.SubItems.Add("");
					item3.SubItems.Add("");
					item3.SubItems.Add(ResourceStrings.LookupString(88842));
					item3.SubItems.Add(ResourceStrings.LookupString(88845));
					item3.SubItems.Add("");
					currentRow++;
					item3.Checked = false;

					// Always true at this point, since three rows were just counted.
					if (currentRow > 0)
					{
						chargerStatus.Text = ResourceStrings.LookupString(88861) + currentRow.ToString();
						chargerStatus.Visible = true;
					}
				}
				if (categoryComboBox.SelectedIndex == 1)
				{
					SecondaryColumnList.CheckBoxes = true;

					// Categories 1 to 3 take the first column from DeviceTypeName rather than from
					// a lookup.
					ListViewItem item1 = SecondaryColumnList.Items.Add(DeviceTypeName.Multichannel);
					item1.ImageKey = ResourceStrings.LookupString(88875);
					item1.SubItems.Add(ResourceStrings.LookupString(88887));
					item1.SubItems.Add(ResourceStrings.LookupString(88889)).Name = ResourceStrings.LookupString(88889);
					item1.SubItems.Add("");
					item1.SubItems.Add("");
					item1.SubItems.Add(ResourceStrings.LookupString(88772));
					item1.SubItems.Add(ResourceStrings.LookupString(88783));
					item1.SubItems.Add("");
					addBeamRow++;
					item1.Checked = true;

					ListViewItem item2 = SecondaryColumnList.Items.Add(DeviceTypeName.Multichannel);
					item2.ImageKey = ResourceStrings.LookupString(88875);
					item2.SubItems.Add(ResourceStrings.LookupString(88799));
					item2.SubItems.Add(ResourceStrings.LookupString(88801)).Name = ResourceStrings.LookupString(88801);
					item2.SubItems.Add("");
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(88772));
					item2.SubItems.Add(ResourceStrings.LookupString(88812));
					item2.SubItems.Add("");
					addBeamRow++;
					item2.Checked = true;

					if (addBeamRow > 0)
					{
						// The switch has only a default branch, so any index reaching it sets and
						// shows the label.
						switch (categoryComboBox.SelectedIndex)
						{
							default:
								multichannelStatus.Text = ResourceStrings.LookupString(88828) + addBeamRow.ToString();
								multichannelStatus.Visible = true;
								break;
						}
					}
				}
				// Category 2 mirrors category 1 with two checked rows, counted in STRow and shown
				// on stationaryStatus.
				if (categoryComboBox.SelectedIndex == 2)
				{
					SecondaryColumnList.CheckBoxes = true;

					ListViewItem item1 = SecondaryColumnList.Items.Add(DeviceTypeName.Stationary);
					item1.ImageKey = ResourceStrings.LookupString(88717);
					item1.SubItems.Add(ResourceStrings.LookupString(88742));
					item1.SubItems.Add(ResourceStrings.LookupString(88753)).Name = ResourceStrings.LookupString(88753);
					item1.SubItems.Add("");
					item1.SubItems.Add("");
					item1.SubItems.Add(ResourceStrings.LookupString(88764));
					item1.SubItems.Add(ResourceStrings.LookupString(88647));
					item1.SubItems.Add("");
					STRow++;
					item1.Checked = true;


					ListViewItem item2 = SecondaryColumnList.Items.Add(DeviceTypeName.Stationary);
					item2.ImageKey = ResourceStrings.LookupString(88717);
					item2.SubItems.Add(ResourceStrings.LookupString(88663));
					item2.SubItems.Add(ResourceStrings.LookupString(88674)).Name = ResourceStrings.LookupString(88674);
					item2.SubItems.Add("");
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(88764));
					item2.SubItems.Add(ResourceStrings.LookupString(88685));
					item2.SubItems.Add("");
					STRow++;
					item2.Checked = true;

					if (STRow > 0)
					{
						switch (categoryComboBox.SelectedIndex)
						{
							default:
								stationaryStatus.Text = ResourceStrings.LookupString(88701) + STRow.ToString();
								stationaryStatus.Visible = true;
								break;
						}
					}
				}
				// Category 3 adds one row each for five device types. With checkboxes off it shows
				// the 30-pixel lead column, and its second-column subitems get no Name.
				if (categoryComboBox.SelectedIndex == 3)
				{
					leadColumnHeader.Width = 30;
					SecondaryColumnList.CheckBoxes = false;

					ListViewItem item1 = SecondaryColumnList.Items.Add(DeviceTypeName.PocketReceiver);
					item1.ImageKey = ResourceStrings.LookupString(88584);
					item1.SubItems.Add(ResourceStrings.LookupString(88603));
					item1.SubItems.Add(ResourceStrings.LookupString(88608));
					item1.SubItems.Add("");
					item1.SubItems.Add(ResourceStrings.LookupString(88631));
					item1.SubItems.Add(ResourceStrings.LookupString(88629));
					item1.SubItems.Add(ResourceStrings.LookupString(88632));
					item1.SubItems.Add("");
					// Each type's counter ends at 1, so each of the five labels below shows its
					// prefix followed by "1".
					PocketRxRow++;


					ListViewItem item2 = SecondaryColumnList.Items.Add(DeviceTypeName.PocketTransmitter);
					item2.ImageKey = ResourceStrings.LookupString(88520);
					item2.SubItems.Add(ResourceStrings.LookupString(88536));
					item2.SubItems.Add(ResourceStrings.LookupString(88608));
					item2.SubItems.Add("");
					item2.SubItems.Add(ResourceStrings.LookupString(88554));
					item2.SubItems.Add(ResourceStrings.LookupString(88552));
					item2.SubItems.Add(ResourceStrings.LookupString(88563));
					item2.SubItems.Add("");
					PocketTxRow++;

					ListViewItem item3 = SecondaryColumnList.Items.Add(DeviceTypeName.Handheld);
					item3.ImageKey = ResourceStrings.LookupString(88451);
					item3.SubItems.Add(ResourceStrings.LookupString(88462));
					item3.SubItems.Add(ResourceStrings.LookupString(88475));
					item3.SubItems.Add("");
					item3.SubItems.Add(ResourceStrings.LookupString(88490));
					item3.SubItems.Add(ResourceStrings.LookupString(88764));
					item3.SubItems.Add(ResourceStrings.LookupString(88488));
					item3.SubItems.Add("");
					HandheldRow++;

					ListViewItem item4 = SecondaryColumnList.Items.Add(DeviceTypeName.MicrophoneUnit);
					item4.ImageKey = ResourceStrings.LookupString(88504);
					item4.SubItems.Add(ResourceStrings.LookupString(88393));
					item4.SubItems.Add(ResourceStrings.LookupString(88475));
					item4.SubItems.Add("");
					item4.SubItems.Add(ResourceStrings.LookupString(88415));
					item4.SubItems.Add(ResourceStrings.LookupString(88764));
					item4.SubItems.Add(ResourceStrings.LookupString(88412));
					item4.SubItems.Add("");
					MicRow++;

					ListViewItem item5 = SecondaryColumnList.Items.Add(DeviceTypeName.Boundary);
					item5.ImageKey = ResourceStrings.LookupString(88428);
					item5.SubItems.Add(ResourceStrings.LookupString(88447));
					item5.SubItems.Add(ResourceStrings.LookupString(88475));
					item5.SubItems.Add("");
					item5.SubItems.Add(ResourceStrings.LookupString(88324));
					item5.SubItems.Add(ResourceStrings.LookupString(88764));
					item5.SubItems.Add(ResourceStrings.LookupString(88329));
					item5.SubItems.Add("");
					BoundaryRow++;

					// Each label is shown only if its counter is above zero, so an unused type
					// keeps its label hidden.
					if (PocketRxRow > 0)
					{
						pocketReceiverStatus.Text = ResourceStrings.LookupString(88345) + PocketRxRow.ToString();
						pocketReceiverStatus.Visible = true;
					}

					if (PocketTxRow > 0)
					{
						pocketTransmitterStatus.Text = ResourceStrings.LookupString(88358) + PocketTxRow.ToString();
						pocketTransmitterStatus.Visible = true;
					}

					if (HandheldRow > 0)
					{
						handheldStatus.Text = ResourceStrings.LookupString(88368) + HandheldRow.ToString();
						handheldStatus.Visible = true;
					}

					if (MicRow > 0)
					{
						microphoneCountLabel.Text = ResourceStrings.LookupString(88381) + MicRow.ToString();
						microphoneCountLabel.Visible = true;
					}

					if (BoundaryRow > 0)
					{
						boundaryStatus.Text = ResourceStrings.LookupString(88267) + BoundaryRow.ToString();
						boundaryStatus.Visible = true;
					}
				}
			}
			catch (Exception ex)
			{
				// Anything thrown while rebuilding is shown here. The list and labels stay in
				// whatever partly-filled state they reached.
				MessageBox.Show(ResourceStrings.LookupString(88272) + ex.Message, ResourceStrings.LookupString(88211), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
