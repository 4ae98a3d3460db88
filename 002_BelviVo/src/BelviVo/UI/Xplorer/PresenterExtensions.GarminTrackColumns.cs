/*
 * Builds Eto grid columns for an explorer list whose rows are IGridItemMark items, each column
 * reading one value from the row's Mark. Every getter follows the same steps: create a
 * PresenterGridColumn, set a localized header, bind a TextBoxCell to an expression over the row,
 * format the value through a shared Fmt helper, and mostly name a SortColumn path. Each property
 * access builds a new column, so callers never share one instance between grids. Most getters cast
 * Mark to a concrete type such as Track, Photo or FileItem, so a column only fits rows whose Mark
 * has that type.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Files;
using LanraVia.Localization;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Extensions to PresenterGridColumn that are themselves extensions to IGridItemMark
    /// </summary>
    public static partial class PresenterExtensions
    {
        public static GridColumn AreaColumn
        {
            // NoInlining keeps the JIT from inlining this getter; every column getter here carries
            // the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.Area;

                // Area comes through the IStatistic.Statistics object, not from Mark directly, and
                // is shown with FmtKmeters, the same formatter the distance column uses.
                Expression<Func<IGridItemMark, double>> getter = (IGridItemMark itm) => ((IStatistic)itm.Mark).Statistics.Area;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtKmeters(val)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                // SortColumn is a plain string, so the compiler does not check it against the
                // getter; here the dotted path repeats the getter's two steps, and renaming
                // Statistics or Area means editing this text too.
                col.SortColumn = "Statistics.Area";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn GarminTrackExtCaloriesColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextCalories;

                // The number is turned into text with ToString inside the expression itself, so
                // the cell binds straight to a string and needs no Convert step; sorting still
                // uses the raw Calories property named below.
                Expression<Func<IGridItemMark, string>> getter = (IGridItemMark itm) => (itm.Mark as Track).Calories.ToString();
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "Calories";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn GarminTrackExtAvgCadenceColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextCadence;

                // A direct cast is used here rather than as, so a Mark that is not a Track throws
                // InvalidCastException instead of yielding null.
                Expression<Func<IGridItemMark, string>> getter = (IGridItemMark itm) => ((Track)itm.Mark).AvgCadence.ToString();
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "AvgCadence";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn GarminTrackExtAscentMetersColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.ElevAscent;

                // The binding stays typed as int and becomes text only in Convert, via ToString
                // with the current culture.
                Expression<Func<IGridItemMark, int>> getter = (IGridItemMark itm) => (itm.Mark as Track).AscentMeters;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => val.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "AscentMeters";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn GarminTrackExtDescentMetersColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.ElevDescent;

                // Same shape as the ascent column, reading DescentMeters instead; header and sort
                // path change with it.
                Expression<Func<IGridItemMark, int>> getter = (IGridItemMark itm) => (itm.Mark as Track).DescentMeters;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => val.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "DescentMeters";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn CourseColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextCourse;

                // The parameter type is inferred from the expression's declared Func type, so the
                // lambda needs no explicit IGridItemMark.
                Expression<Func<IGridItemMark, double>> getter = (itm) => ((IMarkPoint)itm.Mark).Course;
                // This binding converts both ways: FmtCourse for display, and back by trimming
                // degree signs from both ends and parsing with the invariant culture, so "270°"
                // becomes "270" and then 270.0. Text with a comma decimal or any other unit text
                // makes double.Parse throw FormatException.
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtCourse(val), str => double.Parse(str.Trim('°'), CultureInfo.InvariantCulture)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "Course";
                col.DataCell = cell;
                return col;
            }
        }


        public static GridColumn TotalDistColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.NaviDistance;

                // TotalMeters is read through IMarkPoint, the same interface the course column
                // uses.
                Expression<Func<IGridItemMark, double>> getter = itm => ((IMarkPoint)itm.Mark).TotalMeters;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtKmeters(val)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                // No SortColumn is set for this column, unlike the columns above.
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn TotalTimeColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                // The header adds the unit label from FmtDuration_Header in square brackets, so it
                // should match what FmtDuration shows in each cell.
                col.HeaderText = AppResources.TextTime + " [" + FmtDuration_Header() + "]";

                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, double>(itm => ((IMarkPoint)itm.Mark).TotalSeconds).Convert(val => FmtDuration(val)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                // Like the distance column, this one sets no SortColumn.
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn FilePropertiesSizeBytesColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Shares its header and FmtBytes with SizeBytesColumn but reads the size from a
                // FileItem's Properties, while that column reads it from a Photo.
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextSize;

                // Requires Mark to be a FileItem with non-null Properties. The
                // sort path follows the same two steps.
                Expression<Func<IGridItemMark, long>> getter = (IGridItemMark itm) => (itm.Mark as FileItem).Properties.SizeBytes;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtBytes(val)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "Properties.SizeBytes";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn SizeBytesColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextSize;

                // Reads SizeBytes straight off a Photo with a direct cast, so rows whose Mark is
                // not a Photo throw InvalidCastException here.
                Expression<Func<IGridItemMark, long>> getter = (IGridItemMark itm) => ((Photo)itm.Mark).SizeBytes;
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtBytes(val)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                // The sort path is the single property name, matching the one-step getter above.
                col.SortColumn = "SizeBytes";
                col.DataCell = cell;
                return col;
            }
        }

        public static GridColumn RatingColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn col = new PresenterGridColumn();
                col.HeaderText = AppResources.TextRating;

                // Rating is read from Mark without any cast, so this column works for any Mark
                // type rather than one concrete class.
                Expression<Func<IGridItemMark, int>> getter = itm => itm.Mark.Rating;
                // FmtRating renders the integer, and the cell is centered rather than
                // right-aligned like the numeric columns.
                TextBoxCell cell = new TextBoxCell()
                {
                    Binding = Binding.Property(getter).Convert(val => FmtRating(val)),
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };

                col.SortColumn = "ratingRating";
                col.DataCell = cell;
                return col;
            }
        }

    }
}
