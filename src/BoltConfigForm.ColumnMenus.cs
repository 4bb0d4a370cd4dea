/*
 * Builds the right-click column pickers for seven list views and one grid, and applies the show or
 * hide choices made in them. Each Build method fills a menu with one check item per column,
 * checked when that column is showing, and wires each item to a handler that acts on the same
 * control. A list toggle hides a column by setting its Width to 0 after saving the old width in
 * the column's Tag, and shows it again by restoring that saved width or by sizing it to its
 * header. The Closing handlers keep a menu open unless the pointer is above a control's header
 * boundary, and then rebuild a menu so its checks match the current columns. Every method catches
 * any exception and reports it in an error message box built from looked-up strings.
 */
using System;

namespace BoltConfig {
public partial class BoltConfigForm : System.Windows.Forms.Form {
	//Create PrimaryColumnList's ColumnGUI
	private void BuildPrimaryColumnMenu(){
		// Column 0 always gets a disabled item, so it can be neither hidden nor shown from this
		// menu. A column whose Width is 0 counts as hidden and gets an unchecked item. The toggle
		// handler is attached only after Checked is set, so filling the menu fires no toggles.
		// With three columns at widths 120, 0 and 80, the menu reads: disabled and checked,
		// unchecked, checked.
		try{
			//Remove all existing Items before adding them
			this.PrimaryColumnMenu.Items.Clear();
			for (int i = 0; i < this.PrimaryColumnList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.PrimaryColumnList.Columns[i].Text);
			if (i==0){
			c.Enabled = false;
			}
			// CheckOnClick is set the same way in both branches; only Checked differs, and it
			// mirrors whether the column currently has a nonzero width.
			if (this.PrimaryColumnList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnPrimaryColumnToggled);
			this.PrimaryColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			// Any failure is reported to the user and then swallowed, so the menu may hold only
			// the items that were added before the exception.
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(4115)+e.Message,ResourceStrings.LookupString(6093),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnPrimaryColumnToggled(object obj, System.EventArgs ev){

		try{
			// The sender must be a ToolStripMenuItem; any other sender makes this cast throw, and
			// the catch below reports it.
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.PrimaryColumnList.Columns.Count; j++) {
				// Columns are matched by header text rather than by position, and the loop stops
				// at the first match, so if two columns share a header only the leftmost one is
				// ever toggled.
				if (this.PrimaryColumnList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						// A saved width in Tag wins over auto-sizing. Hiding a column at width 150
						// stores 150, and showing it again restores exactly 150. Tag must hold a
						// boxed int here; any other value makes the cast throw.
						if (this.PrimaryColumnList.Columns[j].Tag!=null){
							this.PrimaryColumnList.Columns[j].Width = (int)this.PrimaryColumnList.Columns[j].Tag;
						}else{
							// With no saved width, the column is sized to fit its header text.
							this.PrimaryColumnList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						// The current width is saved only when it is nonzero, so hiding a column
						// that is already hidden keeps the earlier saved width instead of
						// overwriting it with 0.
						if (this.PrimaryColumnList.Columns[j].Width!=0){
							this.PrimaryColumnList.Columns[j].Tag = this.PrimaryColumnList.Columns[j].Width;							
						}
						this.PrimaryColumnList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			// The handler ends here, whichever way it went; a failed toggle leaves the column
			// width as it was at the point of the exception.
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6103)+e.Message,ResourceStrings.LookupString(6030),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnPrimaryMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against SecondaryColumnList, and it is the secondary menu that
		// gets rebuilt at the end. That rebuild runs whether or not the close is cancelled, but an
		// exception before it skips the rebuild.
		try{
			// The top edge of the first visible row marks where the header ends. With no rows, the
			// fixed 24 pixels is used instead.
			if (this.SecondaryColumnList.TopItem!=null){
				headerHeight = this.SecondaryColumnList.TopItem.Bounds.Top;
			}

			// Cursor.Position is in screen coordinates, so it is converted to the list's client
			// area first. A pointer above the boundary, say Y = 10 against 24, lets the menu
			// close; at or below it, say Y = 30, the close is cancelled and the menu stays open.
			if (this.SecondaryColumnList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildSecondaryColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(6032)+ex.Message,ResourceStrings.LookupString(5958),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	/// <summary>
	/// Built like the primary menu, with one extra filter that depends on the mode. Unless
	/// currentMode equals one looked-up string, a column whose header equals another looked-up
	/// string gets no item, and the item already created for it is dropped.
	/// </summary>
	private void BuildSecondaryColumnMenu(){
		try{
			//Remove all existing Items before adding them
			this.SecondaryColumnMenu.Items.Clear();
			for (int i = 0; i < this.SecondaryColumnList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.SecondaryColumnList.Columns[i].Text);
			// The skip check runs before the i == 0 check, and i is the column index, not the
			// item's position in the menu. After a skip, menu positions no longer line up with
			// column indexes.
			if (this.currentMode != ResourceStrings.LookupString(5960)) {
			// only show columns that fits the location
			if (this.SecondaryColumnList.Columns[i].Text.Equals(ResourceStrings.LookupString(5966))) {
				continue;
			}

			}
			if (i == 0){
			c.Enabled = false;
			}
			if (this.SecondaryColumnList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}
			c.CheckedChanged += new System.EventHandler(this.OnSecondaryColumnToggled);
			this.SecondaryColumnMenu.Items.Add(c);
			
			}
		}
		catch (Exception e){
			// Reports the failure and returns; items added before the exception stay in the menu.
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5969)+e.Message,ResourceStrings.LookupString(5889),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnSecondaryColumnToggled(object obj, System.EventArgs ev){

		try{
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.SecondaryColumnList.Columns.Count; j++) {
				// As in the primary toggle, the first column with a matching header text wins.
				if (this.SecondaryColumnList.Columns[j].Text==item.Text){
					if (item.Checked){
						if (this.SecondaryColumnList.Columns[j].Tag!=null){
							// Tag can hold a marker string instead of a width. When its text
							// equals a looked-up string, the column is first sized to its header,
							// and that width replaces the marker in Tag. The cast below then reads
							// an int, so the column shows at header width, and later hides
							// overwrite Tag with the width in use at that moment.
							if(this.SecondaryColumnList.Columns[j].Tag.ToString() == ResourceStrings.LookupString(5899)){
								this.SecondaryColumnList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
								this.SecondaryColumnList.Columns[j].Tag = this.SecondaryColumnList.Columns[j].Width;
							}
							//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
							this.SecondaryColumnList.Columns[j].Width = (int)this.SecondaryColumnList.Columns[j].Tag;
						}else{
							// With no Tag at all, the column is sized to its header, and nothing
							// is stored until it is next hidden.
							this.SecondaryColumnList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						// Same rule as the primary toggle: a zero width never overwrites a saved
						// one.
						if (this.SecondaryColumnList.Columns[j].Width!=0){
							this.SecondaryColumnList.Columns[j].Tag = this.SecondaryColumnList.Columns[j].Width;							
						}
						this.SecondaryColumnList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5909)+e.Message,ResourceStrings.LookupString(5826),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnSecondaryMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against TertiaryColumnList and the tertiary menu is rebuilt. The
		// header boundary comes from the first visible row, or 24 pixels when the list is empty.
		try{
			if (this.TertiaryColumnList.TopItem!=null){
				headerHeight = this.TertiaryColumnList.TopItem.Bounds.Top;
			}
			// At or below the boundary, the close is cancelled and the menu stays open.
			if (this.TertiaryColumnList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildTertiaryColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5828)+ex.Message,ResourceStrings.LookupString(5768),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Create ColumnGUI
	private void BuildTertiaryColumnMenu(){
		// Builds the tertiary menu with the primary rules: no filtering, column 0 disabled, and
		// checks taken from nonzero widths.
		try{
			//Remove all existing Items before adding them
			this.TertiaryColumnMenu.Items.Clear();
			for (int i = 0; i < this.TertiaryColumnList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.TertiaryColumnList.Columns[i].Text);
			if (i==0){
			c.Enabled = false;
			}
			if (this.TertiaryColumnList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnTertiaryColumnToggled);
			this.TertiaryColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5778)+e.Message,ResourceStrings.LookupString(5712),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnTertiaryColumnToggled(object obj, System.EventArgs ev){

		try{
			// Toggles a TertiaryColumnList column, saving its width to Tag and restoring it from
			// Tag the same way the primary toggle does.
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.TertiaryColumnList.Columns.Count; j++) {
				if (this.TertiaryColumnList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						if (this.TertiaryColumnList.Columns[j].Tag!=null){
							this.TertiaryColumnList.Columns[j].Width = (int)this.TertiaryColumnList.Columns[j].Tag;
						}else{
							this.TertiaryColumnList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						if (this.TertiaryColumnList.Columns[j].Width!=0){
							this.TertiaryColumnList.Columns[j].Tag = this.TertiaryColumnList.Columns[j].Width;							
						}
						this.TertiaryColumnList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5722)+e.Message,ResourceStrings.LookupString(5653),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnQuaternaryMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against ItemList and the quaternary menu is rebuilt. The same
		// 24-pixel fallback applies when ItemList has no rows.
		try{
			if (this.ItemList.TopItem!=null){
				headerHeight = this.ItemList.TopItem.Bounds.Top;
			}
			if (this.ItemList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildQuaternaryColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5663)+ex.Message,ResourceStrings.LookupString(5585),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
}
	//Create ColumnGUI
	private void BuildQuaternaryColumnMenu(){
		// Fills QuaternaryColumnMenu from ItemList's columns and wires each item to the quaternary
		// toggle, so both stay bound to ItemList.
		try{
			//Remove all existing Items before adding them
			this.QuaternaryColumnMenu.Items.Clear();
			for (int i = 0; i < this.ItemList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.ItemList.Columns[i].Text);
			if (i==0){
			c.Enabled = false;
			}
			if (this.ItemList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnQuaternaryColumnToggled);
			this.QuaternaryColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5595)+e.Message,ResourceStrings.LookupString(5519),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnQuaternaryColumnToggled(object obj, System.EventArgs ev){

		try{
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.ItemList.Columns.Count; j++) {
				// Matches on ItemList header text. Tag values on ItemList columns must be boxed
				// ints for the restore cast to succeed.
				if (this.ItemList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						if (this.ItemList.Columns[j].Tag!=null){
							this.ItemList.Columns[j].Width = (int)this.ItemList.Columns[j].Tag;
						}else{
							this.ItemList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						// Only a nonzero width is saved before the column is collapsed to 0.
						if (this.ItemList.Columns[j].Width!=0){
							this.ItemList.Columns[j].Tag = this.ItemList.Columns[j].Width;							
						}
						this.ItemList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5521)+e.Message,ResourceStrings.LookupString(5442),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnFifthMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against ChannelList and the fifth menu is rebuilt. The header
		// boundary is found as in the other list handlers.
		try{
			if (this.ChannelList.TopItem!=null){
				headerHeight = this.ChannelList.TopItem.Bounds.Top;
			}
			if (this.ChannelList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildFifthColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5444)+ex.Message,ResourceStrings.LookupString(5501),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Create ColumnGUI
	private void BuildFifthColumnMenu(){
		// Fills FifthColumnMenu from ChannelList's columns with the primary rules and wires each
		// item to the fifth toggle.
		try{
			//Remove all existing Items before adding them
			this.FifthColumnMenu.Items.Clear();
			for (int i = 0; i < this.ChannelList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.ChannelList.Columns[i].Text);
			if (i==0){
			c.Enabled = false;
			}
			if (this.ChannelList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnFifthColumnToggled);
			this.FifthColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5383)+e.Message,ResourceStrings.LookupString(5434),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnFifthColumnToggled(object obj, System.EventArgs ev){

		try{
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.ChannelList.Columns.Count; j++) {
				// Matches the ChannelList column by header text; the first match is the only one
				// changed.
				if (this.ChannelList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						if (this.ChannelList.Columns[j].Tag!=null){
							this.ChannelList.Columns[j].Width = (int)this.ChannelList.Columns[j].Tag;
						}else{
							this.ChannelList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						// Hiding keeps the last nonzero width in Tag, so the next show restores
						// it.
						if (this.ChannelList.Columns[j].Width!=0){
							this.ChannelList.Columns[j].Tag = this.ChannelList.Columns[j].Width;							
						}
						this.ChannelList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5436)+e.Message,ResourceStrings.LookupString(5356),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnSixthMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against SixthColumnList and the sixth menu is rebuilt.
		try{
			if (this.SixthColumnList.TopItem!=null){
				headerHeight = this.SixthColumnList.TopItem.Bounds.Top;
			}
			if (this.SixthColumnList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildSixthColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5366)+ex.Message,ResourceStrings.LookupString(5286),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Create ColumnGUI
	private void BuildSixthColumnMenu(){
		// Fills SixthColumnMenu from SixthColumnList's columns, with a mode filter like the
		// secondary menu's.
		try{
			//Remove all existing Items before adding them
			this.SixthColumnMenu.Items.Clear();
			for (int i = 0; i < this.SixthColumnList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.SixthColumnList.Columns[i].Text);
			// Uses its own pair of looked-up strings, one compared with currentMode and one naming
			// the header to skip. A skipped column simply has no menu item.
			if (this.currentMode != ResourceStrings.LookupString(5288)) {
			// only show columns that fits the location
			if (this.SixthColumnList.Columns[i].Text.Equals(ResourceStrings.LookupString(5294))) {
				continue;
			}

			}
			if (i==0){
			c.Enabled = false;
			}
			if (this.SixthColumnList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnSixthColumnToggled);
			this.SixthColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5297)+e.Message,ResourceStrings.LookupString(5219),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnSixthColumnToggled(object obj, System.EventArgs ev){

		try{
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.SixthColumnList.Columns.Count; j++) {
				// Matches the SixthColumnList column by header text and toggles it through Tag and
				// Width like the other list toggles.
				if (this.SixthColumnList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						if (this.SixthColumnList.Columns[j].Tag!=null){
							this.SixthColumnList.Columns[j].Width = (int)this.SixthColumnList.Columns[j].Tag;
						}else{
							this.SixthColumnList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						if (this.SixthColumnList.Columns[j].Width!=0){
							this.SixthColumnList.Columns[j].Tag = this.SixthColumnList.Columns[j].Width;							
						}
						this.SixthColumnList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5221)+e.Message,ResourceStrings.LookupString(5132),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnSeventhMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;//Default header height, used when the list has no items
		// The pointer is tested against SelectedDeviceList and the seventh menu is rebuilt.
		try{
			if (this.SelectedDeviceList.TopItem!=null){
				headerHeight = this.SelectedDeviceList.TopItem.Bounds.Top;
			}
			if (this.SelectedDeviceList.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildSeventhColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(5142)+ex.Message,ResourceStrings.LookupString(7111),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Create ColumnGUI
	private void BuildSeventhColumnMenu(){
		// Fills SeventhColumnMenu from SelectedDeviceList's columns with the primary rules and
		// wires each item to the seventh toggle.
		try{
			//Remove all existing Items before adding them
			this.SeventhColumnMenu.Items.Clear();
			for (int i = 0; i < this.SelectedDeviceList.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.SelectedDeviceList.Columns[i].Text);
			if (i==0){
			c.Enabled = false;
			}
			if (this.SelectedDeviceList.Columns[i].Width==0){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}

			c.CheckedChanged += new System.EventHandler(this.OnSeventhColumnToggled);
			this.SeventhColumnMenu.Items.Add(c);
			}
		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(7113)+e.Message,ResourceStrings.LookupString(7156),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Show or hide the column picked in the menu
	private void OnSeventhColumnToggled(object obj, System.EventArgs ev){

		try{
			System.Windows.Forms.ToolStripMenuItem item=(System.Windows.Forms.ToolStripMenuItem) obj;

			//Enable and disable selected column
			for (int j = 0; j < this.SelectedDeviceList.Columns.Count; j++) {
				// Matches the SelectedDeviceList column by header text; only the first match is
				// changed.
				if (this.SelectedDeviceList.Columns[j].Text==item.Text){
					//Resizing columns using ColumnHeader.AutoResize() leaves an ugly blank space, remember the width instead
					if (item.Checked){
						if (this.SelectedDeviceList.Columns[j].Tag!=null){
							this.SelectedDeviceList.Columns[j].Width = (int)this.SelectedDeviceList.Columns[j].Tag;
						}else{
							this.SelectedDeviceList.Columns[j].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize);
						}
					}else{
						// Hiding keeps the last nonzero width in Tag, so the next show restores
						// it.
						if (this.SelectedDeviceList.Columns[j].Width!=0){
							this.SelectedDeviceList.Columns[j].Tag = this.SelectedDeviceList.Columns[j].Width;							
						}
						this.SelectedDeviceList.Columns[j].Width = 0;
						item.Checked = false;
					}
					break;
				}

			}

		}
		catch (Exception e){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(7166)+e.Message,ResourceStrings.LookupString(7078),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
	//Cancel Display ColumnGUI
	private void OnGridMenuClosing(object obj, System.ComponentModel.CancelEventArgs e){
		int headerHeight = 24;
		try{
			// A grid reports its header height directly, so no row bounds are needed to find the
			// boundary.
			headerHeight = this.GridView.ColumnHeadersHeight;
			// The cancel rule matches the lists: above the header the menu may close, and at or
			// below it the menu stays open.
			if (this.GridView.PointToClient(System.Windows.Forms.Cursor.Position).Y < headerHeight) {
				e.Cancel = false;
			}else{
				e.Cancel = true;
			}

			//Clear and Set columns on the GUI menu
			BuildGridColumnMenu();

		}
		catch (Exception ex){
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(7080)+ex.Message,ResourceStrings.LookupString(7000),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
}
	//Create ColumnGUI
	private void BuildGridColumnMenu(){
		// Grid columns are tracked by Visible rather than Width. Items use HeaderText and are
		// checked when their column is visible, and each item's check change goes to
		// HideGridColumn.
		try{
			//Remove all existing Items before adding them
			this.GridColumnMenu.Items.Clear();
			for (int i = 0; i < this.GridView.Columns.Count; i++) {
			System.Windows.Forms.ToolStripMenuItem c = new System.Windows.Forms.ToolStripMenuItem(this.GridView.Columns[i].HeaderText);
			// Index 0 is disabled before the skip checks run, so the item for column 0 is disabled
			// only if it survives them.
			if (i==0){
			c.Enabled = false;
			}
			// A header matching one looked-up string is skipped unless currentMode equals another
			// looked-up string.
			if (this.currentMode != ResourceStrings.LookupString(7010) && this.GridView.Columns[i].HeaderText==ResourceStrings.LookupString(7008)){
				continue;
			}
			// Two more headers, named by looked-up strings, never get items in any mode, so they
			// cannot be toggled from this menu.
			if (this.GridView.Columns[i].HeaderText==ResourceStrings.LookupString(7019)||this.GridView.Columns[i].HeaderText==ResourceStrings.LookupString(7021)){
				continue;
			}
			if (this.GridView.Columns[i].Visible==false){
			c.CheckOnClick = true;
			c.Checked = false;
			}
			else{
			c.CheckOnClick = true;
			c.Checked = true;
			}
			c.CheckedChanged += new System.EventHandler(this.HideGridColumn);
			this.GridColumnMenu.Items.Add(c);
			
			}
		}
		catch (Exception e){
			// Reports the failure and returns; items added before the exception stay in the grid
			// menu.
			System.Windows.Forms.MessageBox.Show(ResourceStrings.LookupString(7029)+e.Message,ResourceStrings.LookupString(6951),
							System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
}

}
