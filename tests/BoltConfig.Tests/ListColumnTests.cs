using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BoltConfig.Tests
{
	/// <summary>
	/// The lists' conveniences (header clicks sort, header menus show and hide columns, the output box, Exit) and the
	/// developer test menu items, on the rows the program itself puts into its lists.
	/// </summary>
	public class ListColumnTests
	{
		/// <summary>
		/// The Test menu: its items fill the Discovery list and the receiver list with 800 rows each, move the selected
		/// receivers into the selection list and time the output writer, each time telling how long it took.
		/// </summary>
		[Fact]
		public void TestMenuFillsMovesAndTimes()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<ToolStripMenuItem>("fillDeviceListMenuItem").PerformClick();
				Assert.Equal(800, h.Get<ListView>("deviceList").Items.Count);
				ListView receivers = h.Get<ListView>("ReceiverList");
				// The receiver list is on the pairing page, which is shown before it is filled.
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("pairingTab");
				h.Get<ToolStripMenuItem>("fillReceiverListMenuItem").PerformClick();
				Assert.Equal(800, receivers.Items.Count);
				receivers.Items[1].Selected = true;
				receivers.Items[2].Selected = true;
				h.Get<ToolStripMenuItem>("moveReceiversMenuItem").PerformClick();
				// 800 rows minus the 2 moved leaves 798.
				Assert.Equal(798, receivers.Items.Count);
				Assert.Equal(new[] { "站点_1", "站点_2" }, Cells(h.Get<ListView>("ReceiverSelection"), 0));
				h.Get<ToolStripMenuItem>("logStressTestMenuItem").PerformClick();
				h.Pump(100);
				// One timing box for each of the four Test items; the last one, with an empty
				// title, is the output writer's.
				Assert.Equal(4, h.Boxes.Shown.Count);
				Assert.Matches(@"^: Time: \d\d:\d\d\.\d\d\d$", h.Boxes.Shown[3]);
			}
		}

		/// <summary>
		/// Test > Fill device list puts 800 rows into the Discovery list and times it; a click on a header sorts the
		/// rows by that column (numbers as numbers), a second click reverses them.
		/// </summary>
		[Fact]
		public void FilledDeviceListSortsByClickedColumnAndReverses()
		{
			using (FormHarness h = new FormHarness())
			{
				ListView list = h.Get<ListView>("deviceList");
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("networkDiscoveryTab");
				h.Get<ToolStripMenuItem>("fillDeviceListMenuItem").PerformClick();
				// Pumping gives the Boxes timer time to catch the fill's timing box, which is the
				// only box shown.
				h.Pump(100);
				Assert.Equal(800, list.Items.Count);
				Assert.Single(h.Boxes.Shown);

				ClickHeader(list, 1);
				// Numbers sort as numbers: 0, 1, 2, 3 rather than 0, 1, 10, 100.
				Assert.Equal(new[] { "0", "1", "2", "3" }, Cells(list, 1).Take(4));
				ClickHeader(list, 1);
				Assert.Equal(new[] { "799", "798", "797" }, Cells(list, 1).Take(3));
				ClickHeader(list, 0);
				// The name column sorts as text, so SNQ_ROOM10 and SNQ_ROOM100 come before
				// SNQ_ROOM2.
				Assert.Equal(new[] { "SNQ_ROOM0", "SNQ_ROOM1", "SNQ_ROOM10", "SNQ_ROOM100" }, Cells(list, 0).Take(4));
			}
		}

		/// <summary>
		/// A right click on a list's header opens its column menu (not one on a row); unchecking a column there hides it,
		/// checking it again brings it back at its old width. The first column cannot be hidden.
		/// </summary>
		[Fact]
		public void ColumnMenuOnTheHeaderHidesAndRestoresAColumn()
		{
			using (FormHarness h = new FormHarness())
			{
				ListView list = h.Get<ListView>("deviceList2");
				h.Get<ToolStripMenuItem>("fillPocketReceiversMenuItem").PerformClick();
				h.Pump(100);
				ContextMenuStrip menu = list.ContextMenuStrip;

				// Two pixels below row 3's top is inside that row, where no menu may open; y = 5
				// is inside the header.
				Assert.False(OpenMenu(h, list, list.Items[3].Bounds.Top + 2));
				Assert.True(OpenMenu(h, list, 5));
				ToolStripMenuItem[] items = menu.Items.Cast<ToolStripMenuItem>().ToArray();
				Assert.Equal(list.Columns.Cast<ColumnHeader>().Select(c => c.Text), items.Select(i => i.Text));
				Assert.False(items[0].Enabled);
				Assert.True(items.All(i => i.Checked));
				int width = list.Columns[2].Width;
				items[2].PerformClick();
				// The menu is closed so that the next OpenMenu reports a fresh opening, not the
				// one still showing.
				menu.Close();
				// A hidden column keeps its place with width 0, so column indexes stay the same.
				Assert.Equal(0, list.Columns[2].Width);

				Assert.True(OpenMenu(h, list, 5));
				Assert.False(((ToolStripMenuItem)menu.Items[2]).Checked);
				menu.Items[2].PerformClick();
				menu.Close();
				Assert.Equal(width, list.Columns[2].Width);
				// The first box is the fill item's timing box; no other box may follow.
				Assert.Empty(h.Boxes.Shown.Skip(1));
			}
		}

		/// <summary>
		/// The System configuration page with the sample rows of demo mode: the channel list draws its label column
		/// itself without repainting endlessly, a header click sorts the source list, and the grid's header menu
		/// hides a grid column.
		/// </summary>
		[Fact]
		public void SystemConfigurationPageSortsAndHidesColumnsOfSampleRows()
		{
			using (FormHarness h = new FormHarness())
			{
				h.Get<ToolStripButton>("lockButton").Checked = true;
				// Load already ran in the constructor, before lockButton could be checked; running
				// it again fills the page with the demo mode sample rows.
				typeof(BoltConfigForm).GetMethod("OnFormLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(h.Form, new object[] { h.Form, EventArgs.Empty });
				ListView channels = h.Get<ListView>("channelList");
				int paints = 0;
				// Counts the subitem draws; past 1000 owner drawing is switched off, which ends a
				// repaint loop and makes InRange fail.
				channels.DrawSubItem += delegate
				{
					if (++paints > 1000)
					{
						channels.OwnerDraw = false;
					}
				};
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("systemTab");
				h.Pump(300);
				Assert.InRange(paints, 1, 1000);

				ListView sources = h.Get<ListView>("sourceList");
				ClickHeader(sources, 1);
				// The four sample rows, sorted by column 1 as text.
				Assert.Equal(new[] { "Annex", "Foyer", "Lobby", "Stage" }, Cells(sources, 1));
				ClickHeader(sources, 1);
				Assert.Equal(new[] { "Stage", "Lobby", "Foyer", "Annex" }, Cells(sources, 1));

				DataGridView grid = h.Get<DataGridView>("GridView");
				Assert.True(OpenMenu(h, grid, 5));
				ToolStripItem item = grid.ContextMenuStrip.Items[1];
				item.PerformClick();
				grid.ContextMenuStrip.Close();
				// The clicked item's text names the grid column it hid.
				Assert.False(grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == item.Text).Visible);
				Assert.Empty(h.Boxes.Shown);
			}
		}

		/// <summary>The Log page's buttons pass the output box's text on to the trace and clear it; File > Exit closes the window</summary>
		[Fact]
		public void OutputBoxTextGoesToTheTraceAndIsClearedAndExitCloses()
		{
			using (FormHarness h = new FormHarness())
			using (System.IO.StringWriter trace = new System.IO.StringWriter())
			{
				TextWriterTraceListener listener = new TextWriterTraceListener(trace);
				// The listener is added only for the button's click and flushed before the writer
				// is read.
				Trace.Listeners.Add(listener);
				h.Get<TabControl>("mainTabs").SelectedTab = h.Get<TabPage>("logTab");
				TextBox output = h.Get<TextBox>("outputBox");
				output.AppendText("trap from 127.0.0.21");
				h.Get<Button>("traceOutputButton").PerformClick();
				Trace.Listeners.Remove(listener);
				listener.Flush();
				Assert.Contains("trap from 127.0.0.21", trace.ToString());
				h.Get<Button>("clearOutputButton").PerformClick();
				Assert.Equal("", output.Text);

				h.Get<ToolStripMenuItem>("exitMenuItem").PerformClick();
				h.Pump(100);
				Assert.False(h.Form.Visible);
			}
		}

		/// <summary>Raises the list's ColumnClick as a click on the header of the column does</summary>
		private static void ClickHeader(ListView list, int column)
		{
			// OnColumnClick is protected, so it is called by reflection; the DoEvents after it
			// runs anything the sort posted.
			typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new ColumnClickEventArgs(column) });
			Application.DoEvents();
		}

		/// <summary>Right click at height y of the control: opens its context menu there; true when it opened</summary>
		private static bool OpenMenu(FormHarness h, Control control, int y)
		{
			Point point = new Point(20, y);
			// The cursor is moved to the same point, so code that reads Cursor.Position agrees
			// with the point passed to Show.
			Cursor.Position = control.PointToScreen(point);
			control.ContextMenuStrip.Show(control, point);
			h.Pump(100);
			// An Opening handler can cancel the menu; Visible tells whether it did.
			return control.ContextMenuStrip.Visible;
		}

		/// <summary>
		/// Texts of one column in the list's current row order.
		/// </summary>
		private static string[] Cells(ListView list, int column)
		{
			return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
		}
	}
}
