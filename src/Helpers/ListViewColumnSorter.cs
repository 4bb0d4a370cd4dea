using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace BoltConfig
{
	/// <summary>
	/// Sorts the rows of a ListView by one column: numbers as numbers, other texts case-insensitively
	/// </summary>
	internal class ListViewColumnSorter : IComparer
	{
		/// <summary>Index of the column sorted by</summary>
		public int SortColumn { get; set; }

		/// <summary>Ascending, descending, or None (rows keep their order)</summary>
		public SortOrder Order { get; set; }

		public ListViewColumnSorter()
		{
			this.SortColumn = 0;
			this.Order = SortOrder.None;
		}

		public int Compare(object x, object y)
		{
			if (this.Order == SortOrder.None)
			{
				return 0;
			}
			string textX = CellText(x as ListViewItem);
			string textY = CellText(y as ListViewItem);
			int result;
			double numberX;
			double numberY;
			if (double.TryParse(textX, NumberStyles.Float, CultureInfo.CurrentCulture, out numberX) &&
				double.TryParse(textY, NumberStyles.Float, CultureInfo.CurrentCulture, out numberY))
			{
				result = numberX.CompareTo(numberY);
			}
			else
			{
				result = string.Compare(textX, textY, StringComparison.CurrentCultureIgnoreCase);
			}
			return this.Order == SortOrder.Descending ? -result : result;
		}

		private string CellText(ListViewItem item)
		{
			if (item == null || this.SortColumn >= item.SubItems.Count)
			{
				return "";
			}
			return item.SubItems[this.SortColumn].Text;
		}
	}
}
