using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Folders of the program and small helpers of the main window
/// </summary>
internal static class AppUtils
{
	/// <summary>
	/// The program's data folder (per user); created when missing
	/// </summary>
	public static string GetDataRoot()
	{
		string dataRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UniteManager");
		// CreateDirectory does nothing when the folder already exists, so each call may create it.
		Directory.CreateDirectory(dataRoot);
		return dataRoot;
	}

	/// <summary>
	/// Folder of the SSH command scripts; created when missing
	/// </summary>
	public static string GetScriptDirectory()
	{
		string scriptDirectory = Path.Combine(GetDataRoot(), "Scripts");
		Directory.CreateDirectory(scriptDirectory);
		return scriptDirectory;
	}

	/// <summary>
	/// Takes a control (a tab page, a group box) off the form it sits on
	/// </summary>
	public static void RemoveFromParent(Control control)
	{
		if (control != null && control.Parent != null)
		{
			control.Parent.Controls.Remove(control);
		}
	}

	/// <summary>
	/// The first maxLength characters of a text (a name shortened for a small label)
	/// </summary>
	public static string Truncate(string text, int maxLength)
	{
		if (text == null)
		{
			return "";
		}
		// A negative maxLength makes Substring throw. Example: ("Channel", 4) gives "Chan".
		return text.Length > maxLength ? text.Substring(0, maxLength) : text;
	}

	/// <summary>
	/// Checks printable ASCII only; InputValidator.IsValidName is the stricter check for letters,
	/// digits and spaces.
	/// </summary>
	public static bool IsValidName(string name)
	{
		return InputValidator.IsPrintableText(name);
	}

	public static bool IsValidText(string text)
	{
		return InputValidator.IsPrintableText(text);
	}

	/// <summary>
	/// Passes the text of the output box on to the debug output (trace listeners)
	/// </summary>
	public static void TraceOutput(string text)
	{
		// Null or empty text is not traced.
		if (!string.IsNullOrEmpty(text))
		{
			Trace.WriteLine(text);
		}
	}
}
