using System.Drawing;
using System.Reflection;

namespace BoltConfig.Properties
{
	/// <summary>
	/// The program's images, embedded from src/Resources
	/// </summary>
	internal static class Resources
	{
		private static Bitmap _wordmark;

		/// <summary>Maker's wordmark, 225 x 54 (a blank placeholder image in this build)</summary>
		internal static Bitmap COR_syrorix_18_03_wordmark_black_225x54
		{
			get
			{
				if (_wordmark == null)
				{
					_wordmark = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("BoltConfig.wordmark.png"));
				}
				return _wordmark;
			}
		}
	}
}
