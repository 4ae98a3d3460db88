/*
 * Builds the grid column definitions for the explorer's list and tree grids, and flattens a tree
 * grid's items into a list. Each property getter creates a new PresenterGridColumn on every
 * access, pairing a bound cell with a header text and, usually, a SortColumn name used for
 * sorting. The factory methods take loosely typed arguments, cast them to string and build
 * parameterized columns. ContainsColumn finds columns by their SortColumn, and GetAllItems walks a
 * TreeGridView's data store depth-first.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Localization;
using CheckBoxCell = Eto.Forms.CheckBoxCell;
using TextAlignment = Eto.Forms.TextAlignment;
using VerticalAlignment = Eto.Forms.VerticalAlignment;


namespace BelviVo.UI.Xplorer
{
	/// <summary>
	/// QvXplorer does not create it`s gridcolumn-definitions from the sqlitecolumnnames.
	/// This permits fine tuning and manual design/appearance adjustments.
	/// </summary>
	public static partial class PresenterExtensions
	{
		/// <summary>
		/// The binding casts each row's Mark directly to IMarkPoint, so this column only fits grids
		/// whose marks implement that interface.
		/// </summary>
		public static GridColumn CoordinateColumn { get { return new PresenterGridColumn { HeaderText = i18n("Coordinate"), DataCell = new TextBoxCell { Binding = Binding.Property((IGridItemMark m) => ((IMarkPoint)m.Mark).Coordinate).Convert((v) => v.ToString(), null), TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Stretch }, SortColumn = "Coordinate" }; } }

		/// <summary>
		/// The cell shows the LinksCount property, but sorting uses the differently named
		/// RowLinksCount.
		/// </summary>
		public static GridColumn LinksCountColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("LinksCount") { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch }, HeaderText = i18n("Links"), SortColumn = "RowLinksCount" }; } }

		public static GridColumn DatetimeLocalColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("LocalDate") { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch }, HeaderText = AppResources.ParameterDate + " @" +i18n("Local"), SortColumn = "LocalDate" }; } }

		public static GridColumn ShortDatetimeColumn
		{
			get
			{
				// A child of a cluster node shows its parent's DynamicDate, so every row in a
				// cluster shows the cluster's date. Otherwise the row shows its own date. The
				// null-conditional on Parent lets root rows fall through to their own value.
				return new PresenterGridColumn
				{
					HeaderText = i18n("Local"),
					SortColumn = "LocalDate",
					DataCell = new TextBoxCell { Binding = Binding.Property((ListPresenterItem m) => m).Convert((v) => ((ListPresenterTreeItem)v.Parent)?.IsClusterNode==true ? ((ListPresenterTreeItem)v.Parent).DynamicDate : ((ListPresenterTreeItem)v).DynamicDate, null), VerticalAlignment = VerticalAlignment.Stretch },
				};
			}
		}

		/// <summary>
		/// This follows the same parent-or-self rule as ShortDatetimeColumn but shows TimeOfDay.
		/// Both share the header and the LocalDate sort key.
		/// </summary>
		public static GridColumn TimeofdayColumn { get { return new PresenterGridColumn { HeaderText = i18n("Local"), SortColumn = "LocalDate", DataCell = new TextBoxCell { Binding = Binding.Property((ListPresenterItem m) => m).Convert((v) => ((ListPresenterTreeItem)v.Parent)?.IsClusterNode == true ? ((ListPresenterTreeItem)v.Parent).TimeOfDay : ((ListPresenterTreeItem)v).TimeOfDay, null), VerticalAlignment = VerticalAlignment.Stretch } }; } }

		public static GridColumn DateDeletedColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("DateDeleted") { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch }, HeaderText = i18n("Deleted"), SortColumn = "DateDeleted" }; } }

		public static GridColumn ModifiedColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("RowDateModified") { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch }, HeaderText = AppResources.ParameterModified, SortColumn = "RowDateModified" }; } }

		public static GridColumn RecordCreatedColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("RowDateCreated") { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch }, HeaderText = AppResources.ParameterCreated, SortColumn = "RowDateCreated" }; } }

		/// <summary>
		/// No SortColumn is set; the column is identified by its ID instead.
		/// </summary>
		public static GridColumn CalibrationColumn { get { return new PresenterGridColumn { HeaderText = AppResources.CaliText, ID = "MapCalibration", DataCell = new TextBoxCell { Binding = Binding.Property((ListPresenterGridItem m) => ((MapItem)m.Mark).Calibration).Convert((v) => v.ToString(), null), VerticalAlignment = VerticalAlignment.Stretch } }; } }

		public static GridColumn ProjItemMapPosColumn { get { return new PresenterGridColumn { ID = "ProjItemMapPosColumn", HeaderText = i18n("In Map"), DataCell = new TextBoxCell { Binding = Binding.Property((ListPresenterGridItem m) => (ProjectItem)m.Mark).Convert((v) => v.RowMapPosition.ToString(), null), VerticalAlignment = VerticalAlignment.Stretch, TextAlignment = TextAlignment.Center } }; } }

		public static GridColumn UrlColumn { get { return new PresenterGridColumn { DataCell = new TextBoxCell("OpenUrl") { VerticalAlignment = VerticalAlignment.Stretch }, ID = "BaseUri", SortColumn = "Url", HeaderText = "Url" }; } }

		/// <summary>
		/// Editable is false, so the checkbox shows FixProperty read-only.
		/// </summary>
		public static GridColumn FpColumn { get { return new PresenterGridColumn { DataCell = new CheckBoxCell("FixProperty"), SortColumn = "FixProperty", HeaderText = "⌾", Editable = false }; } }

		/// <summary>
		/// The sort key is an SQL expression assembled with nameof, "MapProperties.GarminMapIndex
		/// is NULL", so rows are ordered by whether a Garmin index is missing.
		/// </summary>
		public static GridColumn GarminShpColumn { get { return new PresenterGridColumn { DataCell = new CheckBoxCell("HasGarminShape"), SortColumn = $"{nameof(MapItem.MapProperties)}.{nameof(MapProperties.GarminMapIndex)} is NULL", HeaderText = "Shape", SqlCollateNocase = true }; } }


		/// <summary>
		/// Sortable is derived from the SQL column name through IsNonSortableColumn. A width of 0
		/// leaves the column's default width.
		/// </summary>
		public static GridColumn MarkStatusColumn(object cellcontents, object headertext, string sqlcolumnname=null, TextAlignment a=TextAlignment.Left, bool nocase=false, int width=0, bool multiline=false)
		{
			var result = new PresenterGridColumn
			{
				DataCell = new TextBoxCell((string)cellcontents) { TextAlignment = a, VerticalAlignment = VerticalAlignment.Stretch},
				             HeaderText = (string)headertext,
				             SortColumn = sqlcolumnname,
				             Sortable=!PresenterGridColumn.IsNonSortableColumn(sqlcolumnname),
				             SqlCollateNocase=nocase
			             };
			// The bound property name doubles as the column ID, so columns built here can be
			// looked up by that name.
			result.ID = (string)cellcontents;
			if(width!=0)
				result.Width = width;
			return result;
		}
		
		/// <summary>
		/// The named property must be a DateTime. It is shown with DateTime.ToString(), which
		/// follows the current culture's format.
		/// </summary>
		public static GridColumn DateTimeColumn(object propertyname, object headertext, string sqlcolumnname=null)
		{
			return new PresenterGridColumn
			{
				HeaderText = (string)headertext,
				SortColumn = sqlcolumnname,
				DataCell = new TextBoxCell { Binding = Binding.Property<DateTime>((string)propertyname).Convert((v) => v.ToString(), null), VerticalAlignment = VerticalAlignment.Stretch }
			};
		}


		public static GridColumn MultiTextColumn(object headertext, object sqlcolumnname, object direct_sqlcolumn, object extended_name)
		{
			// The three names go to MultiTextCell unchanged. No SortColumn is set, so
			// ContainsColumn cannot find this column by name.
			var result = new PresenterGridColumn { DataCell=new MultiTextCell((string)sqlcolumnname, (string)direct_sqlcolumn, (string)extended_name), HeaderText=(string)headertext };
			return result;
		}

		public static GridColumn ImgColumn(object headertext, int instance_width=150)
		{
			// AutoSize is off, so the image column keeps the given width, 150 by default.
			var result = new PresenterGridColumn
			{
				DataCell = new ImageViewCell { Binding = Binding.Property((ListPresenterItem option) => option.WebIcon) },
				HeaderText = (string)headertext, AutoSize = false,Width=instance_width
			};
			return result;
		}

		public static bool ContainsColumn(this List<GridColumn> source, object sqlcolumnname)
		{
			// A null list gives false. Only PresenterGridColumn entries can carry a SortColumn. A
			// null name matches the first column without one, including any column of another
			// type.
			return source?.Find((item) => (item as PresenterGridColumn)?.SortColumn == (string)sqlcolumnname) != null;
		}

		//Unknown Entity <=> Not available data entry
		public static ListPresenterItem Unkown => new ListPresenterTreeItem(new FileEx(new FileItem { Url = "Db://OK" }, null, null)) ; 

		/// <summary>
		/// Pre-order recursion adds each item before its descendants, and recursion depth equals
		/// tree depth.
		/// </summary>
		static void AddWithChildren(ListPresenterItem item, List<ListPresenterItem> storage)
		{
			storage.Add(item);
			if (item.Children != null)
			{
				foreach (var child in item.Children)
				{
					AddWithChildren((ListPresenterItem)child, storage);
				}
			}
		}

		/// <summary>
		/// The instance must be a TreeGridView, because the direct cast throws otherwise. A null
		/// DataStore yields an empty list. For example, roots A (with children A1 and A2) and B
		/// give A, A1, A2, B.
		/// </summary>
		public static List<ListPresenterItem> GetAllItems(this object instance)
		{
			var view = (TreeGridView)instance;
			List<ListPresenterItem> result = new List<ListPresenterItem>();
			if (view.DataStore != null)
			{
				for (int i = 0; i < view.DataStore.Count; i++)
				{
					// Root entries are expected to be ListPresenterItem. For any other type the as
					// cast yields null, which AddWithChildren then dereferences.
					AddWithChildren(view.DataStore[i] as ListPresenterItem, result);
				}
			}
			return result;
		}



	}
}
