using Eto.Forms;
using static BelviVo.UI.Xplorer.PresenterExtensions;

namespace Wj
{
	public partial class IFs
	{
		/// <summary>
		/// A text column showing the property of the row's Module1 snapshot, sorted by the module
		/// value named sortcolumn.
		/// </summary>
		static GridColumn NText(string headertext, string propertyname, string sortcolumn, TextAlignment a = TextAlignment.Left)
		{
			return new PresenterGridColumn
			{
				ID = headertext,
				HeaderText = headertext,
				SortColumn = sortcolumn,
				DataCell = new TextBoxCell(nameof(ModulesTreeGridItem.Module1) + "." + propertyname) { TextAlignment = a, VerticalAlignment = VerticalAlignment.Stretch }
			};
		}

		/// <summary>
		/// A column showing the date property of the row's Module1 snapshot, under the header text
		/// and sorted by the property.
		/// </summary>
		static GridColumn TextWithDate(string id, string headertext, string propertyname)
		{
			return new PresenterGridColumn
			{
				ID = id,
				HeaderText = headertext,
				SortColumn = propertyname,
				DataCell = new TextBoxCell { Binding = Binding.Property<System.DateTime>(nameof(ModulesTreeGridItem.Module1) + "." + propertyname).Convert(v => v.ToString(), null), VerticalAlignment = VerticalAlignment.Stretch }
			};
		}
	}
}
