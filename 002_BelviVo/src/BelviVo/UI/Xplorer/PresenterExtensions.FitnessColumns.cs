/*
 * Supplies ready-made explorer grid columns for per-item fitness statistics: maximum altitude,
 * moving and paused time, sport tag, and heart rate and step minimum, maximum and average. Each
 * static property getter builds a new PresenterGridColumn whose TextBoxCell binding takes the
 * row's IGridItemMark, casts its Mark to IStatistic and turns one field of Statistics into display
 * text. Every row shown through these columns needs a Mark that implements IStatistic, since the
 * as cast otherwise yields null and reading Statistics throws. The sport cell aligns left and all
 * others right, and every column is 150 wide.
 */
using System;
using System.Text;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db.Statistic;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions 
    {
        /// <summary>
        /// Each read of this property creates a new column and cell, so two reads never return the
        /// same object and one instance cannot end up in two grids.
        /// </summary>
        public static GridColumn AltMaxColumn
        {
            get
            {
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextAltMax2 + " [m]", Width = 150 };
                // The altitude is rounded with Math.Round's default to-even rule before the int
                // cast, so 1234.4 shows as 1234, 1234.5 as 1234 and 1235.5 as 1236; no decimals
                // are ever displayed.
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, double>(x => (x.Mark as IStatistic).Statistics.AltMax)
                            .Convert(x => ((int)Math.Round(x)).ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }


        public static GridColumn TimeMovingColumn
        {
            get
            {
                // The header speaks of pace in min/km, but the binding shows the moving time value
                // shown as a short duration.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextPaceMoving + " [min/km]", Width = 150 };
                // The moving time is in seconds.
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, double>(x => (x.Mark as IStatistic).Statistics.TimeMoving)
                            .Convert(x => LanraVia.Geo.Units.ToStringDuration(x, true)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }

        
        public static GridColumn TimePausedColumn
        {
            get
            {
                // The header reads duration in h:mm, but the bound value is TimePaused, formatted
                // as a full duration rather than the short one of the moving time column.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextDuration2 + " [h:mm]", Width = 150 };
                // The raw TimePaused value goes straight to FmtDuration, a member of this partial
                // class defined elsewhere; no rounding or unit conversion happens here.
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, double>(x => (x.Mark as IStatistic).Statistics.TimePaused).Convert(x => FmtDuration(x)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }

        public static GridColumn SportColumn
        {
            get
            {
                // Unlike every other column here, the header is a fixed string rather than an
                // AppResources text, so it is not localized; the Sport string is bound as is, with
                // no Convert step.
                var gc = new PresenterGridColumn() { HeaderText = "Sport [tag]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(x => (x.Mark as IStatistic).Statistics.Sport),
                    TextAlignment = TextAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }


        public static GridColumn HeartbeatsMinColumn
        {
            get
            {
                // The number is turned into text inside the binding lambda through the value's own
                // ToString, so the binding is typed as string rather than double with a Convert
                // call as in the altitude and time columns.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextHeartbeats + " Min [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(
                            x => (x.Mark as IStatistic).Statistics.HeartbeatsMin.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }
        public static GridColumn HeartbeatsMaxColumn
        {
            get
            {
                // Same pattern as the minimum column, differing only in the header suffix and the
                // HeartbeatsMax field read.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextHeartbeats + " Max [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(
                            x => (x.Mark as IStatistic).Statistics.HeartbeatsMax.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }
        
        
        public static GridColumn HeartbeatsAvgColumn
        {
            get
            {
                // The average is shown exactly as its ToString renders it, so any fractional part
                // is not rounded or trimmed here, unlike the altitude column.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextHeartbeats + " Avg [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(
                            x => (x.Mark as IStatistic).Statistics.HeartbeatsAvg.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;

            }
        }
        
        public static GridColumn StepsMinColumn
        {
            get
            {
                // Step values use the same string-in-lambda formatting as the heart rate columns
                // and share their [1/min] header unit.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextSteps + " Min [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(x => (x.Mark as IStatistic).Statistics.StepsMin.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;
            }
        }
        
        public static GridColumn StepsMaxColumn
        {
            get
            {
                // Same pattern as the step minimum column, reading StepsMax instead.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextSteps + " Max [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(x => (x.Mark as IStatistic).Statistics.StepsMax.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;
            }
        }
        public static GridColumn StepsAvgColumn
        {
            get
            {
                // As with the heart rate average, the step average is not rounded before display;
                // its ToString output appears unchanged.
                var gc = new PresenterGridColumn() { HeaderText = AppResources.TextSteps + " Avg [1/min]", Width = 150 };
                gc.DataCell = new TextBoxCell()
                {
                    Binding =
                        Binding.Property<IGridItemMark, string>(x => (x.Mark as IStatistic).Statistics.StepsAvg.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return gc;
            }
        }
    }
}
