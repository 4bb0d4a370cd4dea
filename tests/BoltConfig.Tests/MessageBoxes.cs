using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BoltConfig.Tests
{
	/// <summary>
	/// Records the message boxes the program shows while a test runs and answers them, so that no test waits for a
	/// user. Works on Mono's WinForms, where a message box is a MessageBoxForm in Application.OpenForms.
	/// </summary>
	internal sealed class MessageBoxes : IDisposable
	{
		public readonly List<string> Shown = new List<string>();
		public DialogResult Answer = DialogResult.OK;
		/// <summary>
		/// A Windows Forms timer ticks only while messages are pumped, by a test's Pump or by a
		/// modal box's own loop.
		/// </summary>
		private readonly Timer timer = new Timer { Interval = 20 };

		public MessageBoxes()
		{
			timer.Tick += delegate { CloseOpenBoxes(); };
			timer.Start();
		}

		private void CloseOpenBoxes()
		{
			// The open forms are copied first, since closing a box changes Application.OpenForms.
			foreach (Form form in Application.OpenForms.OfType<Form>().ToList())
			{
				// Only a message box form has msgbox_text; every other form is skipped.
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null && form.Visible)
				{
					Shown.Add(form.Text + ": " + text.GetValue(form));
					// Setting DialogResult closes the modal box, and the program receives Answer.
					form.DialogResult = Answer;
				}
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
