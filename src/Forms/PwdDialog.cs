using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BoltConfig.Forms
{
	/// <summary>
	/// Asks for the password of a pairing file (masked); OK and Cancel
	/// </summary>
	internal class PwdDialog : Form
	{
		public PwdDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The password typed
		/// </summary>
		public string GetPwd()
		{
			return this.passwordBox.Text;
		}

		/// <summary>
		/// Whether the dialog may close with OK; a dialog that refuses says why
		/// </summary>
		protected virtual bool CheckPassword()
		{
			return true;
		}

		/// <summary>
		/// OK closes the dialog only when the password is accepted (set here, not by the button, so that a refused
		/// password keeps the dialog open on every WinForms)
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (this.CheckPassword())
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.passwordBox.Focus();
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
			this.passwordLabel = new Label();
			this.passwordBox = new TextBox();
			this.confirmLabel = new Label();
			this.confirmBox = new TextBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Location = new Point(12, 15);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new Size(56, 13);
			this.passwordLabel.TabIndex = 0;
			this.passwordLabel.Text = "Password:";
			this.passwordBox.Location = new Point(120, 12);
			this.passwordBox.Name = "passwordBox";
			this.passwordBox.Size = new Size(180, 20);
			this.passwordBox.TabIndex = 1;
			this.passwordBox.UseSystemPasswordChar = true;
			this.confirmLabel.AutoSize = true;
			this.confirmLabel.Location = new Point(12, 45);
			this.confirmLabel.Name = "confirmLabel";
			this.confirmLabel.Size = new Size(93, 13);
			this.confirmLabel.TabIndex = 2;
			this.confirmLabel.Text = "Repeat password:";
			this.confirmLabel.Visible = false;
			this.confirmBox.Location = new Point(120, 42);
			this.confirmBox.Name = "confirmBox";
			this.confirmBox.Size = new Size(180, 20);
			this.confirmBox.TabIndex = 3;
			this.confirmBox.UseSystemPasswordChar = true;
			this.confirmBox.Visible = false;
			this.okButton.Location = new Point(144, 76);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 10;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(225, 76);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 11;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(312, 111);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.passwordBox);
			this.Controls.Add(this.confirmLabel);
			this.Controls.Add(this.confirmBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PwdDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "File Password";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;

		protected Label passwordLabel;

		protected TextBox passwordBox;

		/// <summary>Second password box, shown by the dialogs that ask for a new password</summary>
		protected Label confirmLabel;

		protected TextBox confirmBox;

		private Button okButton;

		private Button cancelButton;
	}

	/// <summary>
	/// Asks for the password a pairing file is saved with: typed twice, both must match
	/// </summary>
	internal class PwdDialogSave : PwdDialog
	{
		public PwdDialogSave()
		{
			this.confirmLabel.Visible = true;
			this.confirmBox.Visible = true;
			this.Text = "Save With Password";
		}

		protected override bool CheckPassword()
		{
			if (this.passwordBox.Text != this.confirmBox.Text)
			{
				MessageBox.Show("The two passwords do not match.", "File Password", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.confirmBox.Text = "";
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Asks for the password of a pairing file being loaded; a wrong password can be typed again
	/// </summary>
	internal class PwdDialogLoad : PwdDialog
	{
		private readonly string filePassword;

		/// <param name="filePassword">the password stored in the file</param>
		public PwdDialogLoad(string filePassword)
		{
			this.filePassword = filePassword;
			this.Text = "Open Password-Protected File";
		}

		protected override bool CheckPassword()
		{
			if (this.passwordBox.Text != this.filePassword)
			{
				MessageBox.Show("The password is wrong. Type it again or cancel.", "File Password", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.passwordBox.Text = "";
				return false;
			}
			return true;
		}
	}
}
