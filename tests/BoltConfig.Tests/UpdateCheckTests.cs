using System;
using System.IO;
using System.Xml;
using XMLTools;
using Xunit;

namespace BoltConfig.Tests
{
	public class UpdateCheckTests
	{
		/// <summary>
		/// The update check's version file, read from a local folder as the update site: it passes the embedded schema
		/// the update window validates it with, and its manager version is newer than the program's.
		/// </summary>
		[Fact]
		public void VersionFileFromAFolderIsValidAndOffersANewerManager()
		{
			string folder = Path.Combine(Path.GetTempPath(), "UniteUpdateTest" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				File.WriteAllText(Path.Combine(folder, ResourceStrings.LookupString(244421)),
					"<updateinfo><manager name=\"UniteManager-1.7.0.0.exe\" version=\"1.7.0.0\" published=\"2026-12-01\" compatibility=\"1.6\" />" +
					"<driverconfig name=\"UniteDrivers.xml\" version=\"12\" published=\"2026-12-01\" lastmodified=\"changes.txt\" /></updateinfo>");
				string xml;
				string error;
				string warning;
				using (MessageBoxes boxes = new MessageBoxes())
				{
					xml = UpdateManager.FetchRemoteString(new Uri(folder).AbsoluteUri, ResourceStrings.LookupString(244421), false);
					Assert.Empty(boxes.Shown);
				}

				Assert.True(MyXml.IsXMLStringXSDResourceValid(xml, ResourceStrings.LookupString(244441), out error, out warning), error + warning);
				XmlDocument document = new XmlDocument();
				document.LoadXml(xml);
				Version offered = new Version(MyXml.GetSingleNode(document, "manager/@version", false));
				Assert.True(offered > typeof(UpdateForm).Assembly.GetName().Version);
				Assert.False(MyXml.IsXMLStringXSDResourceValid(xml.Replace("1.7.0.0\"", "latest\""), ResourceStrings.LookupString(244441), out error, out warning));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
