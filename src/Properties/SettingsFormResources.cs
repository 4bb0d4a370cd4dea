using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace BoltConfig.Properties
{
	/// <summary>
	/// The images of the settings form, embedded as PNG files named BoltConfig.SettingsForm.&lt;resource name&gt;.png
	/// (blank placeholders in this build); imageList1.ImageStream is the strip of the image list's two 16x16 images,
	/// cancel and tick
	/// </summary>
	internal class SettingsFormResources : ComponentResourceManager
	{
		public SettingsFormResources()
			: base(typeof(SettingsForm))
		{
		}

		public override object GetObject(string name)
		{
			return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("BoltConfig.SettingsForm." + name + ".png"));
		}
	}
}
