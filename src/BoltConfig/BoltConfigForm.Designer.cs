using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BoltConfig
{
	partial class BoltConfigForm : Form
	{
		private IContainer components;
		private MenuStrip mainMenu;
		private ToolStrip toolStrip;
		private TabControl mainTabs;
		private StatusStrip statusStrip;

		public BoltConfigForm()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.mainMenu = new MenuStrip();
			this.toolStrip = new ToolStrip();
			this.mainTabs = new TabControl();
			this.statusStrip = new StatusStrip();
			this.SuspendLayout();
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Text = "mainMenu";
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Text = "toolStrip";
			this.mainTabs.Dock = DockStyle.Fill;
			this.mainTabs.Name = "mainTabs";
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Text = "statusStrip";
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(1024, 700);
			this.Controls.Add(this.mainTabs);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.mainMenu);
			this.MainMenuStrip = this.mainMenu;
			this.Name = "BoltConfigForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Unite Manager";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
