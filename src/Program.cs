using System;
using System.Windows.Forms;

namespace BoltConfig
{
	internal static class Program
	{
		/// <summary>
		/// Starts Unite Manager with its main window
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new BoltConfigForm());
		}
	}
}
