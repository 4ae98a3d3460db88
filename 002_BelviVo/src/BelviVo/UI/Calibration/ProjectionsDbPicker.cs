/*
 * Lists projection-database rows in a grid, narrowed by a category picker and a name text box, and
 * exposes the selected row's ProjParams as the picker value. Either filter change rebuilds the
 * query, replaces the grid's data store and refreshes the record-count label. The first category
 * is selected only after both filter handlers are attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;

using Eto.Forms;

using LanraVia.Localization;
using BelviVo.UI.Xplorer;

using LanraVia;
using LanraVia.Db;
using QvLoc.Resources;
using BelviVo;
using SQLite;
namespace BelviVo.UI.Calibration
{
    public class ProjectionsDbPicker : IProjParamsPicker<ProjParams>
	{
		GridView _list;
		Label _counts;
		TableLayout _table;
		public ProjectionsDbPicker(ParameterMode mode) {
			var pickerType = new OptionPicker<string>(Resources.Find, 0, 0, 0);
		
			var textfilter = new LabelTextbox(Resources.r1751, "", 0, 0, false, true, "");
			_list = new GridView();
			_list.Columns.Add(PresenterExtensions.MarkStatusColumn(Resources.RefellipsoidHelpText, Resources.RefellipsoidHelpText, null, TextAlignment.Right, false, 0, false));
			_list.Columns.Add(PresenterExtensions.CommentColumn);
			_list.Columns.Add(PresenterExtensions.MarkStatusColumn(Resources.RefEllipsoidName, Resources.RefEllipsoidName, null, TextAlignment.Left, false, 0, false));
		
			// The category values are SQL filter fragments, and their labels are shown to the
			// user.
			if (mode == ParameterMode.Projections)
			{
				pickerType.ValueLabels = new List<string> { AppResources.FindAll, Resources.CZsd, Resources7.r1827 };
				pickerType.Values = new List<string> { "%", Resources.xo12, Resources.CLSuyFv };
			}
			else if (mode == ParameterMode.Datums)
			{
				// Datums mode offers a single category.
				pickerType.ValueLabels = new List<string> { Resources.r1811 };	
				pickerType.Values = new List<string> { Resources.IBsxK };
			}

			_counts = new Label();
			
			pickerType.OnNewValue += (string s) =>
				UpdateList(pickerType.SelectedItem, textfilter.Text);
			textfilter.OnNewValue += (TextControl s) =>
				UpdateList(pickerType.SelectedItem, textfilter.Text);

			_table = StandardLayouts.GenericForm(new object[] { StandardLayouts.CenterVertical(pickerType, textfilter, null, _counts, 6), new TableRow(_list) { ScaleHeight = true }, new Size(6, 6) });

			pickerType.SelectedItem = pickerType.Values.First();
			// The selection handler is attached after the first category is set, so a selection
			// change from that first load is not reported.
			_list.SelectionChanged += OnSelectionChanged;
		}
		public Control PickerControl { get { return _table; } }
		public ProjParams Value {
			get {
				// Gives null when no row is selected or the row's Mark is not a ProjParams.
				return (_list.SelectedItem as ListPresenterGridItem)?.Mark as ProjParams;
			}
			set {
				// Only rows under the current filter are searched; if no match is found, the
				// selection is left as it was.
				var item = _list.DataStore.FirstOrDefault(i => ((i as ListPresenterGridItem).Mark as ProjParams).Equals(value));
				if (item != null) {
					var idx = (item as ListPresenterGridItem).IndexOf;
					_list.SelectRow(idx);
					_list.ScrollToRow(idx);
					_list.Focus();
				}
			}

		}

		void UpdateList(string sqlFilter, string nameFilter) { 
			SQLiteConnectionEx d = QvxApp.DatabaseFactory.ProjectionsDb.GetConenction();
			var findMoli = new QueryCursor(QvxApp.MainWindow.ReportProgress, System.Threading.CancellationToken.None);
            string soutput = sqlFilter;
            if (!string.IsNullOrEmpty(nameFilter))
            {
                // Doubling each single quote keeps the name inside its SQL literal, so O'Brien
                // becomes O''Brien.
                string escapedName = nameFilter.Replace("'", "''");
                // With category fragment F and the name utm, the filter becomes "F AND (ej LIKE
                // '%utm%' OR EN LIKE '%utm%')".
                soutput += $" AND (ej LIKE '%{escapedName}%' OR EN LIKE '%{escapedName}%')";
            }

            findMoli.SetQuery<ProjParams>(d, AppResources.FindAll, 0, soutput, "");
																									
			// The cursor itself becomes the grid's data, and its Count gives the number shown in
			// the count label.
			_list.DataStore = findMoli;
			int records = findMoli.Count;
			_counts.Text = DbHelper.CountRecords(LanraVia.Db.EnumsConsts.eDatatypes.ProjParams, records);
		}

		void OnSelectionChanged(object a, EventArgs b)
		{
			var priorValueChanged = OnNewValue;
			if (priorValueChanged == null)
				return;
			// Listeners receive null rather than the selection, so they must read Value.
			priorValueChanged(null);
		}
		public event ProjParamsChangedDelegate<ProjParams> OnNewValue;
	}
}
