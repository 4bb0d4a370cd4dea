using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BoltConfig.Properties;

/// <summary>
/// Checks of what the user types, conversions of device values, and the folders the program stores files in
/// </summary>
internal static class InputValidator
{
	/// <summary>
	/// Upper case only; IsValidBase32 upper-cases each character first, so lower case passes too.
	/// </summary>
	private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

	#region Text checks

	/// <summary>
	/// A unit's or channel's label, as its callers' message says: not empty (the label writes pad a name to 5 with
	/// blanks before the check, so an empty name comes as blanks; "" is a label the device keeps unnamed, as
	/// WriteDeviceConfig writes a blank one, and passes), at most the 5 characters a label holds (WriteChannelValue,
	/// WriteDeviceConfig), printable characters only
	/// </summary>
	public static bool IsValidText(string text)
	{
		// Examples: "" and "A B" pass; "   " fails (blank) and "ABCDEF" fails (6 characters).
		return IsPrintableText(text) && (text == "" || text.Trim() != "") && text.Length <= 5;
	}

	/// <summary>
	/// A text a device can store: printable ASCII characters only (letters, digits, punctuation, spaces)
	/// </summary>
	public static bool IsPrintableText(string text)
	{
		if (text == null)
		{
			return false;
		}
		foreach (char c in text)
		{
			// Allowed range is 0x20..0x7E; tab, newline and non-ASCII letters such as 'é' fail.
			if (c < ' ' || c > '~')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A name (channel name, label, comment): letters, digits and spaces only, as the callers' messages say
	/// </summary>
	public static bool IsValidName(string name)
	{
		if (!IsPrintableText(name))
		{
			return false;
		}
		foreach (char c in name)
		{
			// char.IsLetterOrDigit sees ASCII only here, because the printable check has already
			// run.
			if (c != ' ' && !char.IsLetterOrDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsValidInput(string input)
	{
		return IsPrintableText(input);
	}

	public static bool IsValid(string value)
	{
		return IsPrintableText(value);
	}

	public static bool IsValidSerial(string serial)
	{
		return IsPrintableText(serial);
	}

	/// <summary>
	/// A radio address (SSID): Base32 characters (A-Z, 2-7), padded with spaces at the end
	/// </summary>
	public static bool IsValidBase32(string address)
	{
		if (address == null)
		{
			return false;
		}
		// Only trailing spaces count as padding; a leading or inner space fails, and so does an
		// all-space address.
		string code = address.TrimEnd(' ');
		if (code == "")
		{
			return false;
		}
		foreach (char c in code)
		{
			if (Base32Alphabet.IndexOf(char.ToUpperInvariant(c)) < 0)
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsValidNetString(string address)
	{
		return IsValidBase32(address);
	}

	public static bool ValidateSSID(string ssid)
	{
		return IsValidBase32(ssid);
	}

	/// <summary>
	/// True when every character is a hexadecimal digit
	/// </summary>
	public static bool AllCharactersHex(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		foreach (char c in text)
		{
			// Uri.IsHexDigit accepts both upper- and lower-case a-f.
			if (!Uri.IsHexDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A value written in Base64; says what is wrong
	/// </summary>
	public static bool CheckBase64String(string text)
	{
		try
		{
			// A null text is checked as an empty one.
			Convert.FromBase64String(text ?? "");
			return true;
		}
		catch (FormatException)
		{
			MessageBox.Show("Not a valid Base64 value: " + text, "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
	}

	#endregion

	#region Conversions

	public static byte[] ConvertBase64StringToBytes(string text)
	{
		// Throws FormatException on malformed text and ArgumentNullException on null;
		// CheckBase64String is the non-throwing check.
		return Convert.FromBase64String(text);
	}

	public static string ConvertBytesToBase64String(byte[] bytes)
	{
		return bytes == null ? "" : Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Bytes as space-separated hexadecimal pairs
	/// </summary>
	public static string ReturnHexDump(byte[] bytes)
	{
		return MultichannelDevice.BytesToHexString(bytes);
	}

	/// <summary>
	/// A text as UTF-16 big-endian bytes (how a device takes a raw command)
	/// </summary>
	public static byte[] StringUTF16BE2Byte(string text)
	{
		// Two bytes per character, high byte first: "A" gives 00 41.
		return Encoding.BigEndianUnicode.GetBytes(text ?? "");
	}

	#endregion

	#region Controls and folders

	public static void ParentRemove(Control control)
	{
		AppUtils.RemoveFromParent(control);
	}

	/// <summary>
	/// Folder the file dialogs start in: the program's data folder
	/// </summary>
	public static string GetBaseDirectory()
	{
		return AppUtils.GetDataRoot();
	}

	/// <summary>
	/// Folder of the user's files (and the log): the one chosen in the settings, else the program's data folder
	/// </summary>
	public static string GetFileStoragePath()
	{
		string folder = Settings.Default.UserSettingsFolder;
		// A chosen folder that no longer exists falls back to the data folder instead of failing.
		if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
		{
			return folder;
		}
		return AppUtils.GetDataRoot();
	}

	/// <summary>
	/// The program's temp folder; downloads go to its sub-folder Globals.localDownloadPath (both created when missing)
	/// </summary>
	public static string GetMyTempPath()
	{
		string tempPath = Path.Combine(Path.GetTempPath(), "UniteManager");
		// Creating the sub-folder also creates tempPath. The parent folder is returned, not the
		// download folder.
		Directory.CreateDirectory(Path.Combine(tempPath, BoltConfig.Globals.localDownloadPath));
		return tempPath;
	}

	#endregion
}
