using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace BoltConfig.Tests
{
	/// <summary>
	/// The program's main window as the program starts it (constructor, Show, Load), for tests that drive its
	/// controls. Message boxes it shows are recorded and answered (Boxes).
	/// </summary>
	internal sealed class FormHarness : IDisposable
	{
		public readonly BoltConfigForm Form;
		public readonly MessageBoxes Boxes = new MessageBoxes();

		public FormHarness()
		{
			Form = new BoltConfigForm();
			Form.Show();
			// Show creates and shows the window, but the messages posted during start (paints,
			// timers) run only when pumped, so they finish before a test reads a control.
			Pump(200);
		}

		/// <summary>A control, component or field of the form by its name</summary>
		public T Get<T>(string name)
		{
			// An unknown name makes GetField return null and this line throw
			// NullReferenceException; a field of another type throws InvalidCastException.
			return (T)typeof(BoltConfigForm).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
		}

		/// <summary>Lets the form handle its messages for the given time</summary>
		public void Pump(int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			do
			{
				// DoEvents is also what lets the Boxes timer tick, so a message box shown during a
				// pump is answered.
				Application.DoEvents();
				// The do-loop makes at least one pass, even for zero milliseconds.
				System.Threading.Thread.Sleep(10);
			}
			while (watch.ElapsedMilliseconds < milliseconds);
		}

		/// <summary>Pumps until the condition holds or the time is up; returns the condition</summary>
		public bool PumpUntil(Func<bool> condition, int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			// The condition is checked once more, so one that came true right at the deadline
			// still counts.
			return condition();
		}

		public void Dispose()
		{
			// Close runs the form's closing handlers before Dispose; Boxes goes last so a box
			// shown while closing is still answered.
			Form.Close();
			Form.Dispose();
			Boxes.Dispose();
		}
	}
}
