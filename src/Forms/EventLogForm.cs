/*
 * Shows event entries as rows of a detail list, colouring errors red and warnings orange. Calls
 * from other threads are moved onto the UI thread. Each entry is also passed to the base class's
 * WriteEntry while the WriteEventlogFile setting is on. A user close is turned into a hide, so the
 * rows survive until Clear.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BoltConfig.Properties;

namespace MyEventlogForm
{
	/// <summary>
	/// The event log window: one row per entry (time, type, source, text, name, address). Its EventlogType and
	/// EventlogSource are those of FileLogger, its base; when file logging is on in the settings, each entry is
	/// also written to the log file. Clear empties the list; closing the window hides it.
	/// </summary>
	internal class EventLogForm : FileLogger
	{
		/// <summary>
		/// Cached copy of the setting; it starts false, so SetEnabled(true) runs on the first Add
		/// made while the setting is on.
		/// </summary>
		private bool fileLogging;

		public EventLogForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Adds an entry to the list (and to the log file when file logging is on)
		/// </summary>
		public void Add(EventlogType type, string text, EventlogSource source, string name, string address)
		{
			// Invoke blocks the caller until the UI thread has run this same Add, which then takes
			// the direct path; the return keeps the entry from being added twice.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(delegate { this.Add(type, text, source, name, address); }));
				return;
			}
			// The time is taken when the UI thread adds the row, not when the caller raised the
			// event.
			ListViewItem item = new ListViewItem(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			item.SubItems.Add(type.ToString());
			item.SubItems.Add(source.ToString());
			item.SubItems.Add(text);
			item.SubItems.Add(name);
			item.SubItems.Add(address);
			if (type == EventlogType.Error)
			{
				item.ForeColor = Color.Red;
			}
			else if (type == EventlogType.Warning)
			{
				item.ForeColor = Color.DarkOrange;
			}
			this.eventList.Items.Add(item);

			// The setting is re-read on every entry, so a change applies from the next Add, and
			// SetEnabled is called only when the value differs from the cache.
			if (Settings.Default.WriteEventlogFile != this.fileLogging)
			{
				this.fileLogging = Settings.Default.WriteEventlogFile;
				SetEnabled(this.fileLogging);
			}
			if (this.fileLogging)
			{
				WriteEntry(type, text + "," + name + "," + address, source);
			}
		}

		public void Clear()
		{
			this.eventList.Items.Clear();
		}

		/// <summary>
		/// Stops redrawing the list while many entries are added
		/// </summary>
		public void BeginUpdateListView()
		{
			this.eventList.BeginUpdate();
		}

		public void EndUpdateListView()
		{
			this.eventList.EndUpdate();
		}

		private void clearButton_Click(object sender, EventArgs e)
		{
			this.Clear();
		}

		private void EventLogForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close by the user is cancelled; application exit or system shutdown still
			// closes the form.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.eventList = new ListView();
			this.timeColumn = new ColumnHeader();
			this.typeColumn = new ColumnHeader();
			this.sourceColumn = new ColumnHeader();
			this.textColumn = new ColumnHeader();
			this.nameColumn = new ColumnHeader();
			this.addressColumn = new ColumnHeader();
			this.clearButton = new Button();
			this.SuspendLayout();
			this.eventList.Columns.AddRange(new ColumnHeader[]
			{
				this.timeColumn,
				this.typeColumn,
				this.sourceColumn,
				this.textColumn,
				this.nameColumn,
				this.addressColumn
			});
			this.eventList.Dock = DockStyle.Fill;
			this.eventList.FullRowSelect = true;
			this.eventList.GridLines = true;
			this.eventList.HideSelection = false;
			this.eventList.Location = new Point(0, 0);
			this.eventList.Name = "eventList";
			this.eventList.Size = new Size(884, 338);
			this.eventList.TabIndex = 0;
			this.eventList.UseCompatibleStateImageBehavior = false;
			this.eventList.View = View.Details;
			this.timeColumn.Text = "Time";
			this.timeColumn.Width = 130;
			this.typeColumn.Text = "Type";
			this.typeColumn.Width = 80;
			this.sourceColumn.Text = "Source";
			this.sourceColumn.Width = 70;
			this.textColumn.Text = "Event";
			this.textColumn.Width = 380;
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 110;
			this.addressColumn.Text = "Address";
			this.addressColumn.Width = 110;
			this.clearButton.Dock = DockStyle.Bottom;
			this.clearButton.Location = new Point(0, 338);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new Size(884, 23);
			this.clearButton.TabIndex = 1;
			this.clearButton.Text = "Clear";
			this.clearButton.UseVisualStyleBackColor = true;
			this.clearButton.Click += new EventHandler(this.clearButton_Click);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(884, 361);
			this.Controls.Add(this.eventList);
			this.Controls.Add(this.clearButton);
			this.Name = "EventLogForm";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Event Log";
			this.FormClosing += new FormClosingEventHandler(this.EventLogForm_FormClosing);
			this.ResumeLayout(false);
		}

		private IContainer components;

		private ListView eventList;

		private ColumnHeader timeColumn;

		private ColumnHeader typeColumn;

		private ColumnHeader sourceColumn;

		private ColumnHeader textColumn;

		private ColumnHeader nameColumn;

		private ColumnHeader addressColumn;

		private Button clearButton;
	}
}
