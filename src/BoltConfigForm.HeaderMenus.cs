/*
 * Shows and hides view columns through context menus on the column headers. Three views
 * (sourceList, channelList, channelGrid2) each have an Opening handler, a menu builder and a
 * CheckedChanged handler. GridView has only a CheckedChanged handler, HideGridColumn. Each Opening
 * handler lets its menu appear only when the cursor is above the first row or inside the header
 * band. It then rebuilds the menu with one checkable entry per column, checked when the column is
 * shown. Toggling an entry finds the column whose text matches the entry. ListView columns are
 * hidden by setting their width to zero, with the old width kept in Tag; grid columns are hidden
 * through Visible.
 */
namespace BoltConfig {
	/// <summary>
	/// Class with program logic.
	/// </summary>
	public partial class BoltConfigForm {
		/// <summary>
		/// Occurs when user click on column menu item
		/// </summary>
		private void HideGridColumn(object sender, System.EventArgs e) {
			try {
				// The sender must be a ToolStripMenuItem; any other sender throws a cast exception
				// that the catch below reports.
				System.Windows.Forms.ToolStripMenuItem menuItem = (System.Windows.Forms.ToolStripMenuItem) sender;

				// Only the first column whose header text equals the entry text is changed.
				if (menuItem.Checked) {
					for (int i = 0; i < GridView.Columns.Count; ++i) {
						if (GridView.Columns[i].HeaderText == menuItem.Text) {
							GridView.Columns[i].Visible = true;
							break;
						}
					}
				} else {
					for (int i = 0; i < GridView.Columns.Count; ++i) {
						if (GridView.Columns[i].HeaderText == menuItem.Text) {
							GridView.Columns[i].Visible = false;
							menuItem.Checked = false;
							break;
						}
					}
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6953) + ex.Message, ResourceStrings.LookupString(6864), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs before context menu item of card table is loaded
		/// </summary>
		private void OnPrimaryMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
			// 24 is the fallback header height when the list has no items; otherwise the top of
			// the first visible item marks where the header ends.
			int limit = 24;
			try {
				if (sourceList.TopItem != null) {
					limit = sourceList.TopItem.Bounds.Top;
				}

				// With the first item's top at 24, a right-click at Y 10 opens the menu and one at
				// Y 40 cancels it. The menu is rebuilt in both cases.
				if (sourceList.PointToClient(System.Windows.Forms.Cursor.Position).Y < limit) {
					e.Cancel = false;
				} else {
					e.Cancel = true;
				}

				BuildPrimaryMenu();
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6874) + ex.Message, ResourceStrings.LookupString(6798), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Populates context menu with menu items
		/// </summary>
		private void BuildPrimaryMenu() {
			try {
				System.Windows.Forms.ToolStripItemCollection items = primaryMenu.Items;

				items.Clear();

				for (int i = 0; i < sourceList.Columns.Count; ++i) {
					// The column titled by resource string 6806 is left out of the menu unless
					// currentMode equals resource string 6800.
					if (currentMode != ResourceStrings.LookupString(6800) && sourceList.Columns[i].Text == ResourceStrings.LookupString(6806)) {
						continue;
					}

					System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem(sourceList.Columns[i].Text);
					// The first column's entry is disabled so that column cannot be hidden.
					if (i == 0) {
						menuItem.Enabled = false;
					}

					// A zero width marks a hidden column, the same convention
					// OnPrimaryMenuItemChanged uses. The check state is set before the handler is
					// attached, so building the menu fires no changes.
					if (sourceList.Columns[i].Width == 0) {
						menuItem.CheckOnClick = true;
						menuItem.Checked = false;
					} else {
						menuItem.CheckOnClick = true;
						menuItem.Checked = true;
					}
					menuItem.CheckedChanged += new System.EventHandler(OnPrimaryMenuItemChanged);

					_ = primaryMenu.Items.Add(menuItem);
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6809) + ex.Message, ResourceStrings.LookupString(6735), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on column menu item
		/// </summary>
		private void OnPrimaryMenuItemChanged(object sender, System.EventArgs e) {
			try {
				System.Windows.Forms.ToolStripMenuItem menuItem = (System.Windows.Forms.ToolStripMenuItem) sender;

				for (int i = 0; i < sourceList.Columns.Count; ++i) {
					if (sourceList.Columns[i].Text != menuItem.Text) {
						continue;
					}

					// Restores the width saved in Tag when the column was hidden, or sizes it to
					// its header if none was saved.
					if (menuItem.Checked) {
						if (sourceList.Columns[i].Tag != null) {
							sourceList.Columns[i].Width = (int) sourceList.Columns[i].Tag;
						} else {
							sourceList.Columns[i].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					} else {
						// Width is saved only when nonzero, so hiding an already hidden column
						// keeps the earlier width: a width of 80 goes into Tag and becomes 0, and
						// checking the entry again restores 80.
						int w = sourceList.Columns[i].Width;
						if (w != 0) {
							sourceList.Columns[i].Tag = w;
						}
						sourceList.Columns[i].Width = 0;
						menuItem.Checked = false;
					}
					break;
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6737) + ex.Message, ResourceStrings.LookupString(6780), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs before context menu item of card group table is loaded
		/// </summary>
		private void OnSecondaryMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
			// Same header-area test as OnPrimaryMenuOpening, applied to channelList.
			int limit = 24;
			try {
				if (channelList.TopItem != null) {
					limit = channelList.TopItem.Bounds.Top;
				}

				if (channelList.PointToClient(System.Windows.Forms.Cursor.Position).Y < limit) {
					e.Cancel = false;
				} else {
					e.Cancel = true;
				}

				BuildSecondaryMenu();
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6662) + ex.Message, ResourceStrings.LookupString(6595), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Populates context menu with menu items
		/// </summary>
		private void BuildSecondaryMenu() {
			int i;
			try {
				System.Windows.Forms.ToolStripItemCollection items = secondaryMenu.Items;

				items.Clear();

				for (i = 0; i < channelList.Columns.Count; ++i) {
					// Only column 0 is disabled. Unlike the primary menu, no column is skipped by
					// mode.
					System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem(channelList.Columns[i].Text) {
						Enabled = !(i == 0)
					};

					if (channelList.Columns[i].Width == 0) {
						menuItem.CheckOnClick = true;
						menuItem.Checked = false;
					} else {
						menuItem.CheckOnClick = true;
						menuItem.Checked = true;
					}
					menuItem.CheckedChanged += new System.EventHandler(OnSecondaryMenuItemChanged);

					_ = secondaryMenu.Items.Add(menuItem);
				}

			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6597) + ex.Message, ResourceStrings.LookupString(6652), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on column menu item
		/// </summary>
		private void OnSecondaryMenuItemChanged(object sender, System.EventArgs e) {
			try {
				System.Windows.Forms.ToolStripMenuItem menuItem = (System.Windows.Forms.ToolStripMenuItem) sender;

				for (int i = 0; i < channelList.Columns.Count; ++i) {
					if (channelList.Columns[i].Text != menuItem.Text) {
						continue;
					}

					// Same width and Tag handling as OnPrimaryMenuItemChanged, applied to
					// channelList.
					if (menuItem.Checked) {
						if (channelList.Columns[i].Tag != null) {
							channelList.Columns[i].Width = (int) channelList.Columns[i].Tag;
						} else {
							channelList.Columns[i].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					} else {
						int w = channelList.Columns[i].Width;
						if (w != 0) {
							channelList.Columns[i].Tag = w;
						}
						channelList.Columns[i].Width = 0;
						menuItem.Checked = false;
					}
					break;
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6534) + ex.Message, ResourceStrings.LookupString(6586), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs before context menu of channel table header is loaded
		/// </summary>
		private void OnHeaderMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
			int limit = 24;
			try {
				// The grid's header height replaces the 24 default, so the menu opens only over
				// the column header band.
				limit = channelGrid2.ColumnHeadersHeight;

				if (channelGrid2.PointToClient(System.Windows.Forms.Cursor.Position).Y < limit) {
					e.Cancel = false;
				} else {
					e.Cancel = true;
				}

				BuildHeaderMenu();
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6588) + ex.Message, ResourceStrings.LookupString(6511), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Populates context menu with menu items
		/// </summary>
		private void BuildHeaderMenu() {
			try {
				System.Windows.Forms.ToolStripItemCollection items = headerMenu.Items;

				items.Clear();

				for (int i = 0; i < channelGrid2.Columns.Count; ++i) {
					// The column titled by resource string 6519 is left out unless currentMode
					// equals resource string 6513.
					if (currentMode != ResourceStrings.LookupString(6513) && channelGrid2.Columns[i].HeaderText == ResourceStrings.LookupString(6519)) {
						continue;
					}

					// Column 0 is never listed, so column 1 is the only one reached by the
					// disabling check below.
					if (i == 0) {
						continue;
					}

					System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem(channelGrid2.Columns[i].HeaderText);
					if (i <= 1) {
						menuItem.Enabled = false;
					}

					if (!channelGrid2.Columns[i].Visible) {
						menuItem.CheckOnClick = true;
						menuItem.Checked = false;
					} else {
						menuItem.CheckOnClick = true;
						menuItem.Checked = true;
					}
					menuItem.CheckedChanged += new System.EventHandler(OnHeaderMenuItemChanged);

					_ = headerMenu.Items.Add(menuItem);
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6522) + ex.Message, ResourceStrings.LookupString(6439), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Occurs when user click on column menu item
		/// </summary>
		private void OnHeaderMenuItemChanged(object sender, System.EventArgs e) {
			try {
				System.Windows.Forms.ToolStripMenuItem menuItem = (System.Windows.Forms.ToolStripMenuItem) sender;

				// Grid columns are matched by header text and toggled through Visible rather than
				// width.
				if (menuItem.Checked) {
					for (int i = 0; i < channelGrid2.Columns.Count; ++i) {
						if (channelGrid2.Columns[i].HeaderText == menuItem.Text) {
							channelGrid2.Columns[i].Visible = true;
							break;
						}
					}
				} else {
					for (int i = 0; i < channelGrid2.Columns.Count; ++i) {
						if (channelGrid2.Columns[i].HeaderText == menuItem.Text) {
							channelGrid2.Columns[i].Visible = false;
							menuItem.Checked = false;
							break;
						}
					}
				}
			} catch (System.Exception ex) {
				_ = System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6441) + ex.Message, ResourceStrings.LookupString(6355), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
	};
}
