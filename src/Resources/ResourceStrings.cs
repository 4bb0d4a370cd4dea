/*
 * Maps numbers to text from the embedded string table. The whole table is parsed on the first
 * look-up and kept for later ones, with each entry unescaped once while loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// The program's string table: the embedded resource Strings.txt, one line per number, "N&lt;TAB&gt;text",
/// with the escapes \\ \t \n \r. Read once, on the first look-up.
/// </summary>
internal static class ResourceStrings
{
	/// <summary>
	/// Null until the first look-up fills it.
	/// </summary>
	private static Dictionary<int, string> _table;

	public static string LookupString(int number)
	{
		if (_table == null)
		{
			_table = Load();
		}
		string text;
		if (!_table.TryGetValue(number, out text))
		{
			// An unknown number throws rather than returning null or an empty string.
			throw new KeyNotFoundException("String " + number + " is not in the string table.");
		}
		return text;
	}

	private static Dictionary<int, string> Load()
	{
		Dictionary<int, string> table = new Dictionary<int, string>();
		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BoltConfig.Strings.txt"))
		using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				int tab = line.IndexOf('\t');
				// Lines with no tab, or with nothing before it, are skipped. A repeated number
				// keeps its last line, and a non-numeric prefix makes int.Parse throw.
				if (tab > 0)
				{
					table[int.Parse(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
		}
		return table;
	}

	private static string Unescape(string text)
	{
		if (text.IndexOf('\\') < 0)
		{
			return text;
		}
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// A lone backslash at the end is kept as it is. Any other escaped character, such as a
			// second backslash, stands for itself, so "a\\b" becomes "a\b".
			if (c == '\\' && i + 1 < text.Length)
			{
				i++;
				switch (text[i])
				{
					case 't': c = '\t'; break;
					case 'n': c = '\n'; break;
					case 'r': c = '\r'; break;
					default: c = text[i]; break;
				}
			}
			sb.Append(c);
		}
		return sb.ToString();
	}
}
