using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BoltConfig.Tests
{
	public class StringTableTests
	{
		/// <summary>Source files the build compiles: every .cs under src/ but the csproj's Compile Remove lines.</summary>
		internal static IEnumerable<string> BuiltSources()
		{
			string src = Path.GetFullPath(".");
			// Climbs from the working directory to the folder holding src/BoltConfig.csproj;
			// without one, the walk reaches the root and Path.Combine gets null.
			while (!File.Exists(Path.Combine(src, "src", "BoltConfig.csproj")))
			{
				src = Path.GetDirectoryName(src);
			}
			src = Path.Combine(src, "src");
			HashSet<string> removed = new HashSet<string>(
				Regex.Matches(File.ReadAllText(Path.Combine(src, "BoltConfig.csproj")), "<Compile Remove=\"([^\"]+)\"")
					.Cast<Match>().Select(m => Path.GetFullPath(Path.Combine(src, m.Groups[1].Value.Replace('\\', '/')))));
			return Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
				.Where(f => !removed.Contains(Path.GetFullPath(f)) && !f.Contains("/obj/") && !f.StartsWith(Path.Combine(src, "bin")));
		}

		[Fact]
		public void EveryNumberLookedUpByTheBuildHasAText()
		{
			List<string> missing = new List<string>();
			foreach (string file in BuiltSources())
			{
				// Only literal numbers are matched, e.g. LookupString( 9622 ); a computed argument
				// is not checked.
				foreach (Match m in Regex.Matches(File.ReadAllText(file), @"(?:ResourceStrings|StringTable)\s*\.\s*LookupString\s*\(\s*(\d+)\s*\)"))
				{
					try
					{
						ResourceStrings.LookupString(int.Parse(m.Groups[1].Value));
					}
					catch (KeyNotFoundException)
					{
						// Every missing number is collected, so one run lists them all.
						missing.Add(Path.GetFileName(file) + ":" + m.Groups[1].Value);
					}
				}
			}
			Assert.Empty(missing);
		}
	}
}
