/*
 * Sends a map export to a printer using Eto.Forms printing. The parameter control captures the
 * current PrintSettings into _settings and keeps them updated from later edits. PrepareExport
 * turns the printable area into page sizes in pixels and millimetres, then asks the map control
 * for an export pass. Export renders again, collecting tile bitmaps per page in a PagePrinter
 * cache, and then prints one document page per prepared page. Each printed page draws its cached
 * tiles scaled to the paper, plus two footer texts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Localization;
using SylaNor.Maps;
using LanraVia.Tiles;
using Wj;

namespace SylaNor.Maps.Export
{
    /// <summary>
    /// Because _settings is first assigned in the ParameterControl getter, that control must be
    /// built before PrepareExport, c1dn or Export use the settings.
    /// </summary>
    class PrinterDest : IDestination
    {
        /// <summary>
        /// Replaced on each PrepareExport call; PagePrinter reads it through its owner reference.
        /// </summary>
        MapExportParameter _parameter;

        PrintDocument _doc;
        PrintSettings _settings;

        public PrinterDest(MapExportParameter parameter)
        { 
            _parameter = parameter; 
        }

        /// <summary>
        /// Called after every settings change from the control so the export dialog can react; it
        /// may stay null.
        /// </summary>
        Action _parameterChangedAction;
        public Action ParameterChangedAction { 
            get => _parameterChangedAction;
            set => _parameterChangedAction = value; }

        async Task IDestination.PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol)
        {
            // A zero printable height or width stops the export before any page size is derived.
            if (_settings.MorePrintSettings.PrintableAreaHeight == 0 || _settings.MorePrintSettings.PrintableAreaWidth == 0)
                throw new Exception("");

            _parameter = parameter;

            var prep = (Preparation)_parameter.Prepare;

            // Divides the millimetre printable area by a constant to get pixel dimensions; for
            // example, a 200 mm height gives about 755.9 pixels.
            prep.MaxAreaPixelPage = new LocationArea(
                _settings.MorePrintSettings.PrintableAreaHeight / 0.26458333333333334, 0, 0,
                _settings.MorePrintSettings.PrintableAreaWidth / 0.26458333333333334)
            {
                Name = "",
                Unit = eUnits.Pixel
            };

            // Keeps the same printable area unchanged, tagged in millimetres, next to the pixel
            // version.
            prep.SizeOnePageMM = new LocationArea(
                _settings.MorePrintSettings.PrintableAreaHeight, 0, 0,
                _settings.MorePrintSettings.PrintableAreaWidth)
            {
                Name = "",
                Unit = eUnits.Millimeter
            };

            await mapcontrol.ExportMapAsync(parameter, true);
        }

        bool IDestination.P1d0(out string sErrorMessage)
        {
            sErrorMessage = string.Empty;

            try
            {
                return true;
            }
            catch (Exception e)
            {
                sErrorMessage = HelperX.CreateExeptionMessage(e, false, null);
                return false;
            }
        }

        Control IDestination.ParameterControl
        {
            get
            {
                var p = new PrinterSettingsControl(false) { Padding = new Padding(0, 6, 0, 0) };

                // Takes the control's static settings at creation, so c1dn and PrepareExport see a
                // value even before the user changes anything.
                _settings = PrinterSettingsControl.Settings;

                p.OnNewValue += _on_new_value;

                return p;
            }
        }

        /// <summary>
        /// Returns false with an empty message when the control was never built, and with a
        /// localized message when no printer settings exist.
        /// </summary>
        bool IDestination.c1dn(IMapControlQvx1 mapcontrol, out string sErrorMessage)
        {
            sErrorMessage = "";

            if (_settings == null)
                return false;

            if (_settings.MorePrintSettings == null)
            {
                sErrorMessage = AppResources.PrintingPrinterNotSelected;
                return false;
            }

            // Passes the printer settings on to the export as its only destination parameter.
            _parameter.DestParams = new List<object> { _settings.MorePrintSettings };

            return true;
        }

        private void _on_new_value(PrintSettings newps)
        {
            // PrintPage later reads ResolutionY from these settings, and Export hands them to the
            // PrintDocument.
            _settings = newps; // нужно чтобы передать разрешение

            if (ParameterChangedAction == null)
                return;

            ParameterChangedAction();
        }

        /// <summary>
        /// Rendering finishes before printing starts, so every tile is in the cache by the time
        /// PrintPage runs.
        /// </summary>
        async Task IDestination.Export(IMapControlQvx1 mapcontrol)
        {
            var printer = new PagePrinter();

            printer.mapcontrol = mapcontrol;
            printer.owner = this;
            printer.pp = (Preparation)_parameter.Prepare;

            _parameter.ReportProgress(AppResources.Printing, eReportStatus.Start, 1);

            printer.cache = new List<Tuple<Bitmap, int, int, int>>();
            // Set before the render pass so that tiles passed to ProcessTileAction go into this
            // printer's cache.
            printer.pp.ProcessTileAction = printer.ProcessTile;

            await Task.Run(() => printer.RenderTilesAsync());

            var doc = new PrintDocument
            {
                PrintSettings = _settings,
                Name = mapcontrol.Layer.Basemap.MarkEx.Mark.Name + I18n.T(Wj.I18n.TextID.biPageSeparator)
            };

            // Page count comes from the preparation, so PrintPage indexes pp.Pages with zero-based
            // CurrentPage values.
            doc.PageCount = (_parameter.Prepare as Preparation).TotalPages;
            doc.PrintPage += printer.PrintPage;
            doc.Print();

            // Any non-success status is reported by its enum name rather than a localized text.
            if (_parameter.Status == ExportStatus.Success)
            {
                _parameter.ReportProgress(
                    AppResources.TextSuccess + Wj.I18n.TextID.teSeparator.T() + AppResources.PrintingSending,
                    eReportStatus.Progress, 0);
            }
            else
            {
                _parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.Progress, 0);
            }
        }

        private sealed class PagePrinter
        {
            /// <summary>
            /// Each entry holds a tile bitmap, its column and row in tile units, and the index of
            /// the page it belongs to.
            /// </summary>
            public List<Tuple<Bitmap, int, int, int>> cache;
            public IMapControlQvx1 mapcontrol;
            public PrinterDest owner;
            public Preparation pp;

            internal void ProcessTile(Wj.ABj image, int x, int y, int page, LanraVia.Tiles.WebTile webtile)
            {
                var which = (Bitmap)Wj.BitmapPixelExtensions.BgraPixelsToBitmap(image.l6a());
                cache.Add(new Tuple<Bitmap, int, int, int>(which, x, y, page));
            }

            internal async Task RenderTilesAsync()
            {
                await mapcontrol.ExportMapAsync(owner._parameter, false);
            }

            /// <summary>
            /// Called once per document page; it draws the tiles for that page, then the footer.
            /// </summary>
            internal void PrintPage(object sender, PrintPageEventArgs e)
            {
                var page = pp.Pages[e.CurrentPage];

                Size sizePrn = Size.Round(e.PageSize);

                float mul_x, mul_y;

                // A zero scale fits the page: if the width ratio is 0.8 and the height ratio 1.1,
                // both become 0.8, which keeps the aspect ratio.
                if (owner._parameter.PrintRealMapScale == 0)
                {
                    mul_x = (float) (sizePrn.Width / page.out_pixel_w);
                    mul_y = (float) (sizePrn.Height / page.out_pixel_h);

                    mul_x = mul_y = Math.Min(mul_x, mul_y);
                }
                else
                {
                    // With a real scale, each axis uses its own ratio times the page's print
                    // factor, so the axes may scale differently.
                    mul_x = (float) (sizePrn.Width / page.out_pixel_w * page.print_fx);
                    mul_y = (float) (sizePrn.Height / page.out_pixel_h * page.print_fy);
                }

                foreach (var t in cache)
                {
                    var bmp = t.Item1;

                    int x = t.Item2;
                    int y = t.Item3;


                    // Tiles for other pages are skipped, so the whole cache is scanned for every
                    // page.
                    if (t.Item4 != e.CurrentPage)
                        continue;


                    // For example, column 3, a 256-pixel tile, offset 500 and factor 0.8 give (768
                    // − 500) × 0.8 + 1 = 215.
                    int outx = (int)(((x * bmp.Width - page.out_offset_x) * mul_x) + 1);
                    int outy = (int)(((y * bmp.Height - page.out_offset_y) * mul_y) + 1);
                    // At a factor of 0.8 the tile size becomes 205 while the step between tiles is
                    // 204.8, so neighbouring tiles overlap slightly instead of leaving gaps after
                    // truncation.
                    int sizex = (int)(bmp.Width * mul_x) + 1;
                    int sizey = (int)(bmp.Height * mul_y) + 1;

                    RectangleF newrect = new RectangleF(outx, outy, sizex, sizey);

                    e.Graphics.DrawImage(bmp, newrect);
                }

                // Scales footer margins and font to the printer resolution: at 600 dpi the factor
                // is 6.25, the margin 100, the doubled margin 200 and the font size 56.
                double printscale = owner._settings.MorePrintSettings.ResolutionY / 96d;

                int semiframe = (int)(16 * printscale);

                int semiframe_x = 2 * semiframe;

                // Whites out everything to the right of and below the scaled map extent, hiding
                // tile parts that run past the page's area.
                if (owner._parameter.PrintRealMapScale > 1)
                {
                    e.Graphics.FillRectangle(Brushes.White,
                        new RectangleF((float)page.out_pixel_w * mul_x, 0, sizePrn.Width, sizePrn.Height));

                    e.Graphics.FillRectangle(Brushes.White,
                        new RectangleF(0, (float)page.out_pixel_h * mul_y, sizePrn.Width, sizePrn.Height));
                }

                var frame = new Font(FontFamilies.Sans, (int)(9 * printscale), FontStyle.None, FontDecoration.None);

                var s = pp.iMq();

                var ssize = Size.Round(e.Graphics.MeasureString(frame, s));

                // The preparation text sits at the bottom left, one margin in and two margins up
                // from the paper edge.
                e.Graphics.DrawText(frame, Colors.Black, new PointF(semiframe, sizePrn.Height - ssize.Height - semiframe_x), s);

                // CurrentPage is zero-based, so one is added for the human-readable page number.
                string s2 = string.Format(AppResources.PrintingPageInDoc, e.CurrentPage + 1, pp.Pages.Count);

                var ssize2 = Size.Round(e.Graphics.MeasureString(frame, s2));

                e.Graphics.DrawText(frame, Colors.Black, new PointF(sizePrn.Width - ssize2.Width - semiframe_x, sizePrn.Height - ssize2.Height - semiframe_x), s2);
            }
        }
    }
}
