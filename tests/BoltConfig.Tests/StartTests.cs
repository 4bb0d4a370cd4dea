using System.Windows.Forms;
using Xunit;
namespace BoltConfig.Tests {
public class StartTests {
	[Fact]
	public void MainWindowStartsWithoutErrors()
	{
		using (FormHarness h = new FormHarness())
		{
			Assert.True(h.Form.Visible);
			// Starting shows no box at all.
			Assert.Empty(h.Boxes.Shown);
			// More than ten pages means the whole tab set was built.
			Assert.True(h.Get<TabControl>("mainTabs").TabPages.Count > 10);
		}
	}
}}
