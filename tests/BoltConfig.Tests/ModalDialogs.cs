using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Answers the program's modal dialogs other than message boxes (file dialogs, password dialogs) in the order
	/// a test queues the answers, so that no test waits for a user. Works on Mono's WinForms, where a file dialog
	/// shows a form of its own and takes the typed name from its name box when its Open/Save button is clicked.
	/// </summary>
	internal sealed class ModalDialogs : IDisposable
	{
		/// <summary>
		/// Each answer returns true once it has answered its dialog. The front one is tried on
		/// every tick until that dialog appears, so answers go out strictly in queue order.
		/// </summary>
		private readonly Queue<Func<bool>> answers = new Queue<Func<bool>>();
		private readonly Timer timer = new Timer { Interval = 30 };

		public ModalDialogs()
		{
			timer.Tick += delegate
			{
				if (answers.Count > 0 && answers.Peek()())
				{
					answers.Dequeue();
				}
			};
			timer.Start();
		}

		/// <summary>True when every queued answer was given</summary>
		public bool Done
		{
			get { return answers.Count == 0; }
		}

		/// <summary>The next file dialog shown is given this path and confirmed</summary>
		public void File(FileDialog dialog, string path)
		{
			answers.Enqueue(delegate
			{
				// The dialog's form is null or hidden until the program shows the dialog.
				Form form = (Form)Field(typeof(CommonDialog), dialog, "form");
				if (form == null || !form.Visible)
				{
					return false;
				}
				((ComboBox)Field(typeof(FileDialog), dialog, "fileNameComboBox")).Text = path;
				((Button)Field(typeof(FileDialog), dialog, "openSaveButton")).PerformClick();
				return true;
			});
		}

		/// <summary>The next password dialog shown gets this password (in every box it has) and OK; null cancels it</summary>
		public void Password(string password)
		{
			answers.Enqueue(delegate
			{
				// This matches every form type whose full name begins with
				// BoltConfig.Forms.PwdDialog.
				Form form = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().FullName.StartsWith("BoltConfig.Forms.PwdDialog"));
				if (form == null)
				{
					return false;
				}
				if (password == null)
				{
					// Setting DialogResult closes the modal dialog with Cancel.
					form.DialogResult = DialogResult.Cancel;
					return true;
				}
				// Both boxes get the same text, so a dialog that asks twice accepts it.
				form.Controls["passwordBox"].Text = password;
				form.Controls["confirmBox"].Text = password;
				((Button)form.Controls["okButton"]).PerformClick();
				return true;
			});
		}

		private static object Field(Type type, object target, string name)
		{
			return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
