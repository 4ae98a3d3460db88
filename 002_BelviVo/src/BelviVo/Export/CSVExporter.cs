/*
 * Builds a semicolon-separated text listing of the selected routes, waypoints and tracks, and
 * either saves it to a file or prints it. CreateOptionsControl sets up two flag pickers and a
 * read-only preview, then calls UpdateHeaderText. UpdateHeaderText runs again whenever either
 * picker changes. Each run writes the chosen flags back into the parameter object and the app
 * settings, and stores the finished text in _output. Export consumes that stored text: it writes
 * it to the file when no extra parameter is given, or lays it out page by page when print settings
 * are passed. Because of this, the options control has to be built before Export is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
    /// <summary>
    /// Acts as a database export destination that turns the selection into text, with a preview
    /// that follows the chosen header and column flags.
    /// </summary>
    public class CSVExporter : IDbExportDestination
    {
        /// <summary>
        /// Holds the target file path and the two flag sets; UpdateHeaderText changes its flags in
        /// place and then stores the whole object back into the app settings.
        /// </summary>
        readonly MarksExportParameter _parameter;
        ReportProgressDelegate _progress;
        Selection _selection;
        /// <summary>
        /// Text produced by the most recent preview rebuild; both Export paths read this field
        /// rather than rebuilding the text.
        /// </summary>
        string _output;
        TextArea _txtPreview;
        int _pages;
        FlagsPicker<MarkExportFlags> _headerPicker, _pointsPicker;

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportCsv;

        /// <summary>
        /// Keeps the parameter and selection; the options control and the export both work from
        /// these two stored values.
        /// </summary>
        public CSVExporter(MarksExportParameter parameter, ReportProgressDelegate progress, Selection selection)
        {
            _parameter = parameter;
            _selection = selection;
        }

        /// <summary>
        /// Only two cases act here: print settings send the text to the printer, and a null
        /// parameter writes the file; any other value does nothing.
        /// </summary>
        public async Task Export(Selection selection, object moreparameter)
        {
            if (moreparameter is PrintSettings printsettings)
            {
                int linesperpage;
                double left;
                var font = new Font("Courier New", 10f);
                // Scales the font's line height by 1.33333 and then by 1.1 for extra spacing, so a
                // line height of 12 gives about 17.6 per printed line.
                var fontheight = font.LineHeight * 1.33333 * 1.1;
                // Multiplies by 96/25.4, treating the printable height as millimetres converted at
                // 96 units per inch; for example, 200 becomes about 755.9.
                double width = printsettings.MorePrintSettings.PrintableAreaHeight * 96 / 25.4;
                // Truncates to whole lines, so 755.9 / 17.6 gives 42 lines per page.
                linesperpage = (int)(width / fontheight);
                // The left margin is three line heights, and it is used only as the x offset of
                // each drawn line.
                left = fontheight * 3;
                // Printing uses the text from the most recent preview rebuild, so CreateOptionsControl must have
                // run before Export is called.
                var lines = _output.Split('\n');

                var doc = new PrintDocument();
                doc.PrintSettings = printsettings;
                doc.Name = selection.ToString();
                // Integer division plus one; for example, 100 lines at 42 per page give 100 / 42 +
                // 1 = 3 pages.
                doc.PageCount = lines.Length / linesperpage + 1;
                doc.PrintPage += (s, e) =>
                {
                    int i = 0;
                    for (; i < linesperpage; i++)
                    {
                        var idx = e.CurrentPage * linesperpage + i;
                        // On the last page the slice runs past the end of the text, so drawing
                        // stops at the final line.
                        if (idx >= lines.Length)
                            break;
                        // Each line sits at a fixed multiple of the scaled line height, measured
                        // from the top of the page.
                        e.Graphics.DrawText(font, Colors.Black, new PointF((float)left, (float)(i * fontheight)), lines[idx]);
                    }
                };
                doc.Print();
            }
            else if (moreparameter == null)
            {
                // Writes whatever text the last rebuild produced, using the platform default
                // encoding.
                File.WriteAllText(_parameter.File, _output, Encoding.Default);   // to show special chars as they are
            }
        }

        /// <summary>
        /// Builds an expander with the two pickers and a stretching preview box below it, then
        /// fills the preview once so that _output is ready before any export runs.
        /// </summary>
        public Control CreateOptionsControl()
        {
            var exp = new ExpanderEx(AppResources.TextColumns, false, true);
            // The header picker controls which title lines appear above each route or track, and
            // it starts from the saved mark flags.
            _headerPicker = new FlagsPicker<MarkExportFlags>(AppResources.TextHeader, 0, 0)
            {
                Values = new List<MarkExportFlags>
                {
                    MarkExportFlags.Name,
                    MarkExportFlags.Profile,
                    MarkExportFlags.Summary
                },
                Value = _parameter.MarkFlags
            };

            // The handler is attached after the object initializer, so setting the initial Value
            // does not reach this handler.
            _headerPicker.OnNewValue += HeaderPicker_OnNewValue;

            // The column picker controls the per-point columns; the DecimalPoint flag adds no
            // column but switches every value to plain numbers.
            _pointsPicker = new FlagsPicker<MarkExportFlags>(AppResources.TextColumns, 0, 0)
            {
                Values = new List<MarkExportFlags>
                {
                    MarkExportFlags.Number,
                    MarkExportFlags.Name,
                    MarkExportFlags.Symbol,
                    MarkExportFlags.TotalMeters,
                    MarkExportFlags.Distance,
                    MarkExportFlags.TotalSeconds,
                    MarkExportFlags.Comment,
                    MarkExportFlags.Coordinate,
                    MarkExportFlags.DecimalPoint
                },
                Value = _parameter.MarkpointFlags
            };
            _pointsPicker.OnNewValue += PointsPicker_OnNewValue;


            exp.Header = new Label { Text = AppResources.TextColumns + " " + AppResources.AppBarOptionsText };
            exp.Content = StandardLayouts.VerticalMargin(_headerPicker, _pointsPicker);

            // The preview must exist before UpdateHeaderText runs, because that method writes its
            // text here.
            _txtPreview = new TextArea { ReadOnly = true };
            _txtPreview.Height = 250;
            UpdateHeaderText();

            return StandardLayouts.VerticalMargin(exp, new StackLayoutItem(_txtPreview, HorizontalAlignment.Stretch, true), VerticalAlignment.Stretch);
        }

        /// <summary>
        /// Rebuilds the whole text from scratch on every picker change: it loops over the selection
        /// and handles each route, waypoint or track in its own branch. Each branch ends with
        /// continue, and any other mark type adds nothing.
        /// </summary>
        void UpdateHeaderText()
        {
            try
            {
                var sb = new StringBuilder();

                var separator = ";";
                // The total distance of the previously written point; the Distance column is the
                // current total minus this value. It is declared once per rebuild, so it carries
                // over from one route or track to the next. For example, totals 0, 150.5 and 420
                // give distances 0, 150.5 and 269.5.
                double lasttd = 0;
                // Ensures that a single header row covers every waypoint, however many waypoints
                // appear in the selection.
                var waypointheader = false;

                // Header lines are written only for routes and tracks, so the header picker is
                // hidden when the selection holds waypoints.
                _headerPicker.Visible = !_selection.IsWaypoints;

                var headerflags = _headerPicker.Value;
                _parameter.MarkFlags = headerflags;

                var ppv = _pointsPicker.Value;
                _parameter.MarkpointFlags = ppv;

                // When this flag is set, distances and seconds are written with two decimals and
                // coordinates with five, in place of the unit-formatted strings.
                var decimalpoint = (ppv & MarkExportFlags.DecimalPoint) != 0;

                string line;
                RouteEx rt;

                // Each branch reads the picker values captured above, so one rebuild uses a single
                // flag set for all marks.
                foreach (var mm in (List<IMarkEx>)_selection)
                {
                    // Route
                    if ((rt = mm as RouteEx) != null)
                    {
                        if ((headerflags & MarkExportFlags.Name) != 0)
                            sb.AppendLine(rt.Mark.Name);

                        if ((headerflags & MarkExportFlags.Profile) != 0)
                            sb.AppendLine(rt.Profile.ToString());

                        if ((headerflags & MarkExportFlags.Summary) != 0)
                            sb.AppendLine(rt.Mark.Summary);

                        if ((headerflags & MarkExportFlags.Comment) != 0)
                            sb.AppendLine(rt.Mark.Info);

                        // header row
                        line = "";

                        // The header names follow the same flag checks and the same order as the
                        // point lines below, so columns line up. In decimal mode the coordinate
                        // header holds two names because the value is split into latitude and
                        // longitude.
                        if ((ppv & MarkExportFlags.Number) != 0)
                            HelperX.AddToString(ref line, separator, "#");
                        if ((ppv & MarkExportFlags.Name) != 0)
                            HelperX.AddToString(ref line, separator, "Name");
                        if ((ppv & MarkExportFlags.Symbol) != 0)
                            HelperX.AddToString(ref line, separator, "Symbol");
                        if ((ppv & MarkExportFlags.TotalMeters) != 0)
                            HelperX.AddToString(ref line, separator, decimalpoint ? "Total distance" : "Total distance (statute)");
                        if ((ppv & MarkExportFlags.Distance) != 0)
                            HelperX.AddToString(ref line, separator, decimalpoint ? "Distance" : "Distance (statute)");
                        if ((ppv & MarkExportFlags.TotalSeconds) != 0)
                            HelperX.AddToString(ref line, separator, decimalpoint ? "Seconds" : AppResources.ParameterTime);
                        if ((ppv & MarkExportFlags.Coordinate) != 0)
                            HelperX.AddToString(ref line, separator, decimalpoint ? $"Latitude{separator}Longitude" : AppResources.TextCoordinate);
                        if ((ppv & MarkExportFlags.Comment) != 0)
                            HelperX.AddToString(ref line, separator, AppResources.Comment);

                        sb.AppendLine(line);

                        // The formatter captures lasttd and updates it on every call, so points
                        // must be formatted in route order for the Distance values to be correct.
                        Func<RouteWaypoint, string> format = rwp =>
                        {
                            var markline = "";
                            var td = rwp.TotalMeters - lasttd;
                            lasttd = rwp.TotalMeters;

                            if ((ppv & MarkExportFlags.Number) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, rwp.Pos.ToString());
                            }

                            if ((ppv & MarkExportFlags.Name) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, rwp.Name);
                            }

                            if ((ppv & MarkExportFlags.Symbol) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, rwp.Symbol);
                            }

                            if ((ppv & MarkExportFlags.TotalMeters) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? rwp.TotalMeters.ToString("0.00") : Units.ToStringDist(rwp.TotalMeters, false, false, false, false));
                            }

                            if ((ppv & MarkExportFlags.Distance) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? td.ToString("0.00") : Units.ToStringDist(td, false, false, false, false));
                            }

                            if ((ppv & MarkExportFlags.TotalSeconds) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? rwp.TotalSeconds.ToString("0.00") : Units.ToStringDuration(rwp.TotalSeconds, true));
                            }

                            if ((ppv & MarkExportFlags.Coordinate) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? rwp.Lat.ToString("0.00000") + separator + rwp.Lon.ToString("0.00000") : Units.ToStringCoo(rwp.Coordinate));
                            }

                            if ((ppv & MarkExportFlags.Comment) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, rwp.Info);
                            }

                            return markline;
                        };

                        foreach (var point in rt.RWPs)
                        {
                            sb.AppendLine(format(point));
                        }

                        // A blank line separates this route from the next mark.
                        sb.AppendLine("");

                        continue;
                    }

                    // Waypoint
                    if ((mm is  WaypointEx ))
                    {
                        if (!waypointheader)
                        {
                            // header row
                            line = "";

                            // Waypoint rows offer only name, symbol, coordinate and comment; the
                            // number, distance and time flags are ignored here.
                            if ((ppv & MarkExportFlags.Name) != 0)
                            {
                                HelperX.AddToString(ref line, separator, "Name");
                            }

                            if ((ppv & MarkExportFlags.Symbol) != 0)
                            {
                                HelperX.AddToString(ref line, separator, "Symbol");
                            }

                            if ((ppv & MarkExportFlags.Coordinate) != 0)
                            {
                                HelperX.AddToString(ref line, separator, decimalpoint ? $"Latitude{separator}Longitude" : AppResources.TextCoordinate);
                            }

                            if ((ppv & MarkExportFlags.Comment) != 0)
                            {
                                HelperX.AddToString(ref line, separator, AppResources.Comment);
                            }

                            sb.AppendLine(line);
                            waypointheader = true;
                        }

                        Func<Waypoint, string> format = wp =>
                        {
                            var markline = "";

                            if ((ppv & MarkExportFlags.Name) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, wp.Name);
                            }

                            if ((ppv & MarkExportFlags.Symbol) != 0)
                            {
                                // Symbols that pass the Base64 check are replaced by a
                                // placeholder, so that encoded image data does not fill the cell.
                                HelperX.AddToString(ref markline, separator, LanraVia.Extensions.IsBase64(wp.Symbol) ? "[graphic data]" : wp.Symbol);
                            }

                            if ((ppv & MarkExportFlags.Coordinate) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? wp.Lat.ToString("0.00000") + separator + wp.Lon.ToString("0.00000") : Units.ToStringCoo(wp.Coordinate));
                            }

                            if ((ppv & MarkExportFlags.Comment) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, wp.Info);
                            }

                            return markline;
                        };

                        // The underlying mark is cast with as, and the formatter reads its fields
                        // directly.
                        line = format(((WaypointEx)mm).Mark as Waypoint);

                        sb.AppendLine(line);

                        continue;
                    }

                    // Track
                    if (mm is TrackEx)
                    {
                        // Tracks get the optional title lines but no column header row, and
                        // profile lines are never written for them.
                        var tx = (TrackEx)mm;

                        if ((headerflags & MarkExportFlags.Name) != 0)
                        {
                            sb.AppendLine(tx.Mark.Name);
                        }

                        if ((headerflags & MarkExportFlags.Summary) != 0)
                        {
                            sb.AppendLine(tx.Mark.Summary);
                        }

                        if ((headerflags & MarkExportFlags.Comment) != 0)
                        {
                            sb.AppendLine(tx.Mark.Info);
                        }

                        // Works the same way as the route formatter but without name and symbol
                        // columns, and it shares the same running lasttd.
                        Func<Trackpoint, string> format = (trp) =>
                        {
                            var markline = "";
                            var td = trp.TotalMeters - lasttd;
                            lasttd = trp.TotalMeters;

                            if ((ppv & MarkExportFlags.Number) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, trp.Pos.ToString());
                            }

                            if ((ppv & MarkExportFlags.TotalMeters) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? trp.TotalMeters.ToString("0.00") : Units.ToStringDist(trp.TotalMeters, false, false, false, false));
                            }

                            if ((ppv & MarkExportFlags.Distance) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? td.ToString("0.00") : Units.ToStringDist(td, false, false, false, false));
                            }

                            if ((ppv & MarkExportFlags.TotalSeconds) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? trp.TotalSeconds.ToString("0.00") : Units.ToStringDuration(trp.TotalSeconds, true));
                            }

                            if ((ppv & MarkExportFlags.Coordinate) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, decimalpoint ? trp.Lat.ToString("0.00000") + separator + trp.Lon.ToString("0.00000") : Units.ToStringCoo(trp.Coordinate));
                            }

                            if ((ppv & MarkExportFlags.Comment) != 0)
                            {
                                HelperX.AddToString(ref markline, separator, trp.Info);
                            }

                            return markline;
                        };

                        foreach (var seg in (List<Segment>)tx.Track)
                        {
                            // A line holding a single space is written before each segment, which
                            // keeps the segments visually apart in the output.
                            sb.AppendLine(" ");

                            foreach (var point in (List<IMarkPoint>)seg)
                            {
                                // Each point is cast with as before formatting, because the
                                // segment is iterated as a list of general mark points.
                                sb.AppendLine(format(point as Trackpoint));
                            }
                        }

                        sb.AppendLine("");

                        continue;
                    }
                }

                // The preview, the settings and _output are updated only after the whole text has
                // been built. If an exception is thrown earlier, it is swallowed, so the preview
                // and _output keep the text from the previous rebuild.
                _txtPreview.Text = sb.ToString();
                QvxApp.Settings.MarksExportParameter = _parameter;
                _output = sb.ToString();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Any change to the header flags rebuilds the entire preview and the export text; the
        /// flags argument is not used, because the rebuild reads the picker directly.
        /// </summary>
        void HeaderPicker_OnNewValue(MarkExportFlags flags) 
        {
            UpdateHeaderText();
        }

        /// <summary>
        /// Column changes trigger the same full rebuild as header changes, so the preview and
        /// _output always reflect both pickers together.
        /// </summary>
        void PointsPicker_OnNewValue(MarkExportFlags flags) 
        {
            UpdateHeaderText();
        }
    }
}
