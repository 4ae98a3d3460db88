/*
 * Builds the Eto grid columns that the explorer list views use to show ListPresenterItem rows,
 * each through a static property or factory that constructs a new column on every access. Most
 * columns are PresenterGridColumn instances that pair a data cell with a localized header and a
 * SortColumn string. The sort key is either a ListPresenterItem member name or a dotted path
 * through the row's Mark object, such as Mark.Alt. Text cells bind by property name, while the
 * altitude, scale, statistic and database columns bind through lambdas that cast the row's Mark to
 * one specific type and format the value through Units or DbHelper. The class keeps no fields, so
 * no state is shared between its members.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Linq.Expressions;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {
        /// <summary>
        /// Icon and name share one cell: ImageTextCell takes the picture from the row's "Image"
        /// property and the text from Name, and the column sorts by Name with SqlCollateNocase set.
        /// </summary>
        public static GridColumn ImageTextIconNameStatusColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new ImageTextCell("Image", nameof(ListPresenterItem.Name))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.Name,
                    SortColumn = nameof(ListPresenterItem.Name),
                    SqlCollateNocase = true
                };
                return col;
            }
        }

        /// <summary>
        /// Built with the same cell, header and sort settings as ImageTextIconNameStatusColumn.
        /// </summary>
        public static GridColumn ImageTextIconNameColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new ImageTextCell("Image", nameof(ListPresenterItem.Name))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.Name,
                    SortColumn = nameof(ListPresenterItem.Name),
                    SqlCollateNocase = true
                };
                return col;
            }
        }

        /// <summary>
        /// Displays the "Image" property but sorts by IconImage, so the bound property name and the
        /// SortColumn string differ here.
        /// </summary>
        public static GridColumn ImageColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new ImageViewCell("Image"),
                    SortColumn = nameof(ListPresenterItem.IconImage),
                    HeaderText = AppResources.ImageName
                };
                return col;
            }
        }

        public static GridColumn StyleColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    HeaderText = AppResources.StylePageTitle,
                    SortColumn = nameof(ListPresenterItem.Style),
                    DataCell = new ImageViewCell("styleImage")
                };
                return col;
            }
        }

        /// <summary>
        /// Sets ID instead of SortColumn, so this column carries no sort key; AutoSize lets the
        /// grid size the column to fit the preview images.
        /// </summary>
        public static GridColumn ThumbColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    ID = nameof(ListPresenterItem.Thumbnail),
                    HeaderText = AppResources.TextPreview,
                    DataCell = new ImageViewCell("Image"),
                    AutoSize = true
                };
                return col;
            }
        }

        /// <summary>
        /// Neither SortColumn nor ID is set, so this column has no sort key.
        /// </summary>
        public static GridColumn IconColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new ImageViewCell("Image"), HeaderText = AppResources.Symbol
                };
                return col;
            }
        }

        /// <summary>
        /// Plain-text variant of the name column: same header, sort key and SqlCollateNocase flag
        /// as the image-text columns, but a TextBoxCell bound only to Name.
        /// </summary>
        public static GridColumn NameColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(nameof(ListPresenterItem.Name))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.Name,
                    SortColumn = nameof(ListPresenterItem.Name),
                    SqlCollateNocase = true
                };
                return col;
            }
        }

        public static GridColumn NameColumnTEST
        {
            get
            {
                // Constructed as a plain GridColumn rather than a PresenterGridColumn, with no
                // data cell or sort key, a fixed width of 800 that cannot be resized, and the
                // literal string "NameTest" as its header.
                var col = new GridColumn()
                {
                    HeaderText = nameof(ListPresenterItem.NameTest),
                    AutoSize = false,
                    Resizable = false,
                    Width = 800
                };
                return col;
            }
        }

        public static GridColumn CommentColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(nameof(ListPresenterItem.Comment))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.Comment,
                    SortColumn = nameof(ListPresenterItem.Summary),
                    SqlCollateNocase = true
                };
                return col;
            }
        }

        /// <summary>
        /// Text bound to Summary and sorted by Summary, with SqlCollateNocase set like the other
        /// free-text columns.
        /// </summary>
        public static GridColumn SummaryColumn
        {
            get
            {
                var col = new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(nameof(ListPresenterItem.Summary))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.ColumnSummary,
                    SortColumn = nameof(ListPresenterItem.Summary),
                    SqlCollateNocase = true
                };
                return col;
            }
        }


        public static GridColumn SourceColumn
        {
            get
            {
                // ParameterSource is passed through ToString() before it is used as the header;
                // SqlCollateNocase is left unset here, unlike the name and summary columns.
                var col = new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(nameof(ListPresenterItem.Source))
                        { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.ParameterSource.ToString(),
                    SortColumn = nameof(ListPresenterItem.Source)
                };

                return col;
            }
        }


        /// <summary>
        /// Binds the cell to the row property formed by prefixing "Summary" to name. For example,
        /// name "Length" gives the binding "SummaryLength", with header and sort key "Length".
        /// Unlike SummaryValueColumn, it sets no ID, alignment or custom header.
        /// </summary>
        public static GridColumn PDe(object name)
        {
            var col = new PresenterGridColumn
            {
                DataCell = new TextBoxCell("Summary" + name),
                HeaderText = name.ToString(),
                SortColumn = name.ToString()
            };
            return col;
        }

        /// <summary>
        /// Uses the same "Summary"+name binding as PDe. The alignment is chosen by the caller and
        /// defaults to right, and a null header falls back to name.ToString().
        /// </summary>
        public static GridColumn SummaryValueColumn(object name, string header = null,
            TextAlignment align = TextAlignment.Right)
        {
            var col = new PresenterGridColumn
            {
                DataCell = new TextBoxCell("Summary" + name) { TextAlignment = align, VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = header == null ? name.ToString() : header,
            };
            // Called on every path, so a null name throws NullReferenceException here even when a
            // header was supplied; ID then repeats the sort key.
            col.SortColumn = name.ToString();
            col.ID = name.ToString();
            return col;
        }

        /// <summary>
        /// Binds the cell directly to the property named by val, with no "Summary" prefix; for
        /// example, val "Count" binds to Count. The header falls back to val.ToString(), and
        /// sortCol is passed through as given, so the column has no sort key when sortCol is
        /// omitted.
        /// </summary>
        public static GridColumn kj7(object val,
            string header = null, string sortCol = null)
        {
            var col =
                new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(val.ToString())
                        { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = header ?? val.ToString(),
                    SortColumn = sortCol
                };
            return col;
        }

        public static GridColumn AltitudeColumn
        {
            get
            {
                // The lambda casts Mark to IMarkPoint, so this column only suits rows whose Mark
                // implements that interface; any other Mark type throws InvalidCastException when
                // the cell is read. Display text comes from Units.ToStringMetre, and edited text
                // is converted back through double.Parse using the current culture.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding = Binding.Property<IGridItemMark, double>(
                            x => ((IMarkPoint)x.Mark).Alt)
                            .Convert(d => Units.ToStringMetre(d),
                                s => double.Parse(s)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = AppResources.ParameterAlt,
                    SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(IMarkPoint.Alt)
                };
            }
        }

        public static GridColumn ScaleColumn
        {
            get
            {
                // Reads Scale from Mark cast to MapItem and formats it with Units.ToStringMapscale
                // inside a string-typed binding, so no back-conversion is supplied. The sort key
                // follows the same Mark.member path pattern as the other Mark-based columns.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding =
                            Binding.Property<IGridItemMark, string>(x =>
                                Units.ToStringMapscale(((MapItem)x.Mark).Scale)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = AppResources.ParameterRange,
                    SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(MapItem.Scale)
                };
            }
        }

        /// <summary>
        /// Although expression-bodied, this property still builds a new column on each access. The
        /// count is read from Mark cast to IStatistic and shown through ToString(), and the header
        /// is a fixed literal rather than a resource.
        /// </summary>
        public static GridColumn StatisticCount => new PresenterGridColumn
        {
            DataCell = new TextBoxCell
            {
                Binding = Binding.Property<IGridItemMark, string>(x =>
                    ((IStatistic)x.Mark).CountPoints.ToString()),
                TextAlignment = TextAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            },
            HeaderText = "Pkt",
            SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(IStatistic.CountPoints),
        };

        public static GridColumn StatisticLength
        {
            get
            {
                // Formats IStatistic.LengthMeters with Units.ToStringMetre. Only the forward
                // conversion is given, unlike AltitudeColumn, which also parses edited text back.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding = Binding.Property<IGridItemMark, double>(x => ((IStatistic)x.Mark).LengthMeters)
                            .Convert(d => Units.ToStringMetre(d)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = AppResources.Statistic_ColumnLength,
                    SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(IStatistic.LengthMeters)
                };
            }
        }

        public static GridColumn StatisticDuration
        {
            get
            {
                // DurationSeconds is formatted by Units.ToStringDuration, while the sort key
                // points at the raw seconds member rather than the formatted text.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding = Binding.Property<IGridItemMark, double>(
                            x => ((IStatistic)x.Mark).DurationSeconds)
                            .Convert(d => Units.ToStringDuration(d)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = AppResources.Statistic_ColumnDuration,
                    SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(IStatistic.DurationSeconds)
                };
            }
        }

        public static GridColumn StatisticStarttime
        {
            get
            {
                // StartTime is converted with ToLocalTime before Units.ToStringDateTimeUser
                // formats it, so the cell shows local time while the sort key names the
                // unconverted StartTime. ToLocalTime treats a value of Unspecified kind as UTC.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding = Binding.Property<IGridItemMark, DateTime>(
                            x => ((IStatistic)x.Mark).StartTime.ToLocalTime())
                            .Convert(d => Units.ToStringDateTimeUser(d)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = "Start",
                    SortColumn = nameof(ListPresenterItem.Mark) + "." + nameof(IStatistic.StartTime)
                };
            }
        }

        /// <summary>
        /// Shows the database name of an item.
        /// </summary>
        public static GridColumn DbName
        {
            get
            {
                // Unlike the other Mark-based columns, this binding is typed on ListPresenterItem
                // and passes its MarkEx to DbHelper.GetDatabaseName with the flag true. The sort
                // key comes from EnvFormActi.Molt_NodesDatabase rather than a member path.
                return new PresenterGridColumn()
                {
                    HeaderText = AppResources.LogboxDatabase,
                    DataCell = new TextBoxCell
                    {
                        Binding =
                            Binding.Property<ListPresenterItem, string>(
                                x => DbHelper.GetDatabaseName(x.MarkEx, true)),
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    SortColumn = EnvFormActi.Molt_NodesDatabase
                };
            }
        }
    }
}
