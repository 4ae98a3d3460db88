/*
 * Collects map scene elements, converts their coordinates to pixels, and renders them into a
 * 32-bit image through a SkiaSharp surface that writes straight into the image's pixel buffer. The
 * Add methods fill _elements, and Setup or SetExportFactors sets the line, text and icon size
 * factors. RenderAsync then sorts the elements and draws drawings, images, lines and areas. It
 * hands polyline texts and labels to SkiaLabelRenderer, and blits POI icons last, skipping icons
 * that overlap one already placed. Paints and hatching bitmaps live in static caches shared by
 * every instance, and static helpers build text images and draw labels for other callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using LanraVia.Db;
using LanraVia.Qmv;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene
{
    public class SkiaRenderer : IRenderScene
    {
        /// <summary>
        /// Filled by the Add methods, sorted in place on each render, and emptied only by Clear, so
        /// a second render without Clear draws the same elements again.
        /// </summary>
        List<SceneElementSK> _elements = new List<SceneElementSK>();
        /// <summary>
        /// Recreated at the start of each render that has elements, so POI overlap is only detected
        /// within one pass.
        /// </summary>
        private LanraVia.Geo.RTree.RTreeOverlap _rtreeOverlap { get; set; }
        public bool DontUseTree { get; set; }
        /// <summary>
        /// The size factors stay 1 until Setup or SetExportFactors runs; whichever of the two was
        /// called last decides them.
        /// </summary>
        float _lineSizeFactor = 1;
        float _textSizeFactor = 1;
        float _iconSizeFactor = 1;
        /// <summary>
        /// Output width relative to a 512-pixel tile, also used in DrawPoi to take the tile scale
        /// back out of the icon factor.
        /// </summary>
        float _tileScaleFactor = 1;
        /// <summary>
        /// Set by the constructor; when the third argument is true the values are treated as pixels
        /// and only truncated to whole numbers.
        /// </summary>
        Func<float, float, bool, SkiaSharp.SKPoint> ToTilePoint;
        Wj.H3X<byte> _backColor = new Wj.H3X<byte>(220, 245, 245, 255);

        /// <summary>
        /// Hatching bitmaps keyed by style key. A style's bitmap is built once, at the line factor
        /// of the first render that needs it, and reused at that size afterwards.
        /// </summary>
        static Dictionary<string, SkiaSharp.SKBitmap> BitmapCache;
        private static readonly object BitmapCacheLock = new object();
        /// <summary>
        /// Paints keyed by style key and shared by every caller. Callers change TextSize, Color,
        /// Style and StrokeWidth on the returned object, so each user sets every property it relies
        /// on before drawing.
        /// </summary>
        static Dictionary<string, SkiaSharp.SKPaint> PaintCache;
        /// <summary>
        /// Loaded lazily by the first text paint GetPaint creates, then reused for all text paints.
        /// </summary>
        static SkiaSharp.SKTypeface ArialTypeface;
        /// <summary>
        /// Used by the text image methods when no style is passed.
        /// </summary>
        static SingleStyle _defaultStyle = new SingleStyle() { Color = LanraVia.HelperX.Rgb2Color(0, 0, 0), Size = 20, Flagstyle = 5 };

        /// <summary>
        /// Tile bounds are in source coordinates and the size is in pixels; the lambda maps one
        /// onto the other.
        /// </summary>
        public SkiaRenderer(double tileL, double tileT, double tileW, double tileH, int sizeW, int sizeH)
        {
            // A 1024-pixel wide tile gives 2, a 512-pixel tile gives 1.
            _tileScaleFactor = (float)sizeW / 512f;

            ToTilePoint = (x, y, dont_convert_points) =>
            {
                if (dont_convert_points)
                {
                    return new SkiaSharp.SKPoint((float)(int)x, (float)(int)y);
                }
                // Example: tileL 100, tileW 10, sizeW 512 and x 105 give (5 / 10) * 512 = 256. The
                // int cast truncates toward zero, so points just left of the tile land on 0 rather
                // than -1.
                int xp = (int)((x - tileL) / tileW * sizeW);
                int yp = (int)((y - tileT) / tileH * sizeH);
                return new SkiaSharp.SKPoint(xp, yp);
            };
        }

        /// <summary>
        /// Without tile bounds every coordinate is taken as a pixel value whatever flag is passed,
        /// and _tileScaleFactor stays 1.
        /// </summary>
        public SkiaRenderer()
        {
            ToTilePoint = (x, y, dont_convert_points) =>
            {
                return new SkiaSharp.SKPoint((float)(int)x, (float)(int)y);
            };
        }

        public void SetBackColor(int BackColor)
        {
            // Zero selects cPK; any other value goes through FPF.
            if (BackColor == 0)
                _backColor = Wj.H3X<byte>.cPK();
            else
                _backColor = Wj.H3X<byte>.FPF(BackColor);
        }

        public void Clear()
        {
            _elements.Clear();
        }

    #region AddFunctions
        /// <summary>
        /// Drawing coordinates are always converted and stored as one ring; Ypoints needs at least
        /// as many entries as Xpoints.
        /// </summary>
        public void AddDrawing(int draworder, float[] Xpoints, float[] Ypoints, SingleStyle style, SingleStyle style2, DrawingEntityType entitytype)
        {
            var se = new SceneElementDrawing();
            se.Draworder = draworder;
            se.Style = style;
            se.Style2 = style2;
            se.EntityType = entitytype;

            se.Points = new List<SkiaSharp.SKPoint[]>();
            SkiaSharp.SKPoint[] p1 = new SkiaSharp.SKPoint[Xpoints.Length];
            for (int i = 0; i < Xpoints.Length; i++)
            {
                p1[i] = ToTilePoint(Xpoints[i], Ypoints[i], false);
            }
            se.Points.Add(p1);
            _elements.Add(se);
        }

        /// <summary>
        /// The parameter order is y2 before x2. The two converted corners are stored as one ring of
        /// two points, which DrawImage reads as top-left and bottom-right.
        /// </summary>
        public void AddImage(int draworder, float x1, float y1, float y2, float x2, Wj.ABj image, bool dont_convert_points = false)
        {
            var topLeft = ToTilePoint(x1, y1, dont_convert_points);
            var bottomRight = ToTilePoint(x2, y2, dont_convert_points);

            var se = new SceneElementSK();
            se.Draworder = draworder;
            se.Points = new List<SkiaSharp.SKPoint[]>() { new SkiaSharp.SKPoint[] { topLeft, bottomRight } };
            se.Image = image;
            _elements.Add(se);
        }

        /// <summary>
        /// Passes true for dont_convert_points, so x and y are used as pixel coordinates even when
        /// the renderer has tile bounds.
        /// </summary>
        public void AddPoint(int draworder, float x, float y, SingleStyle style, string label)
        {
            float[] x1= new float[] { x};
            float[] y1 = new float[] { y };

            AddElement(draworder, x1, y1, style, label, null, true);

        }

        public void AddElement(int draworder, float[] Xpoints, float[] Ypoints, SingleStyle style, string label , int[] InnerBorders=null, bool dont_convert_points = false)
        {
            // Text styles without text are dropped before anything is stored.
            if ((style.IsPolylineText || style.IsLabel) && string.IsNullOrEmpty(label))
                return;

            var se = new SceneElementSK();
            se.Draworder = draworder;
            se.Style = style;
            se.Label = label;

            // Geometry styles are tested first, so a style that is both a line and a label is
            // stored as geometry and never gets a label point.
            if (style.IsLine || style.IsFilledArea || style.IsOutlinedArea || style.IsPolylineText)
            {
                se.Points = new List<SkiaSharp.SKPoint[]>();

                SkiaSharp.SKPoint[] p1;

                // InnerBorders holds ring boundaries: ring j spans indices InnerBorders[j-1] up
                // to, but not including, InnerBorders[j]. For example {0, 5, 9} gives rings of
                // points 0-4 and 5-8. With fewer than two entries no ring is added and Points
                // stays empty.
                if (InnerBorders != null)
                {
                    List<SkiaSharp.SKPoint> list;
                    for (int j = 1; j < InnerBorders.Length; j++)
                    {
                        list = new List<SkiaSharp.SKPoint>();
                        for (int k = InnerBorders[j - 1]; k < InnerBorders[j]; k++)
                        {
                            list.Add(ToTilePoint(Xpoints[k], Ypoints[k], dont_convert_points));
                        }

                        // areas need at least three points
                        if ((style.IsFilledArea || style.IsOutlinedArea) && list.Count <= 2)
                            continue;

                        se.Points.Add(list.ToArray());
                    }
                }
                else
                {
                    // Without borders all points form a single ring; here no minimum point count
                    // is applied, even for areas.
                    p1 = new SkiaSharp.SKPoint[Xpoints.Length];
                    for (int i = 0; i < Xpoints.Length; i++)
                    {
                        p1[i] = ToTilePoint(Xpoints[i], Ypoints[i], dont_convert_points);
                    }
                    se.Points.Add(p1);
                }
            }
            else if (style.IsLabel)
            {
                // Already guaranteed non-empty by the check at the top, so a label element always
                // gets Point1.
                if (!string.IsNullOrEmpty(se.Label))
                {
                    float x, y;
                    GetLabelPoint(Xpoints, Ypoints, false, out x, out y);
                    se.Point1 = ToTilePoint(x, y, dont_convert_points);
                }
            }
            else if (style.IsPoi)
            {
                // A POI without Image or ImageData keeps the default Point1 but is still added to
                // the list.
                if (se.Style.Image != null || se.Style.ImageData != null)
                {
                    se.Point1 = ToTilePoint(Xpoints[0], Ypoints[0], dont_convert_points);
                }
            }
            _elements.Add(se);
        }
        #endregion

        public void Setup(float zoom, VecmapSettings settings)
        {
            float baseFactor = 1.3f;
            float scale = BelviVo.QvxApp.Settings.Maps.RenderScaleFactor * _tileScaleFactor;

            if (settings == null)
                settings = new VecmapSettings();

            float lineZoom = 1f;
            // Zooms from 16 to 19 are matched by equality, so a fractional zoom below 20 keeps a
            // line zoom of 1. Each whole step from 16 doubles the line width.
            if (zoom == 16)
                lineZoom = 2f;
            else if (zoom == 17)
                lineZoom = 4f;
            else if (zoom == 18)
                lineZoom = 8f;
            else if (zoom == 19)
                lineZoom = 16f;
            else if (zoom >= 20)
                lineZoom = 32f;

            _lineSizeFactor = settings.LineFactor * lineZoom * scale * baseFactor;

            float textZoom = 1.2f;
            if (zoom == 17)
                textZoom = 1.7f;
            else if (zoom == 18)
                textZoom = 2.1f;
            else if (zoom >= 19)
                textZoom = 2.6f;

            _textSizeFactor = settings.FontFactor * textZoom * scale * baseFactor;
            // Icons get no zoom step and no base factor, only the settings factor and the scale.
            _iconSizeFactor = settings.IconFactor * scale;
        }

        /// <summary>
        /// Export factors are percentages, for example 150 becomes 1.5. The tile scale is reset to
        /// 1 so DrawPoi passes the icon factor through unchanged.
        /// </summary>
        public void SetExportFactors(MapExportParameter parameter)
        {
            _lineSizeFactor = (float)parameter.LineFactor / 100f;
            _textSizeFactor = (float)parameter.LabelFactor / 100f;
            _iconSizeFactor = (float)parameter.PoiFactor / 100f;
            _tileScaleFactor = 1f;
        }

        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread and returns an
        /// already completed task.
        /// </summary>
        public async Task RenderAsync(IGraphicsRendererImg32 graphicrenderer, CancellationToken cancellationtoken)
        {
            // The background is filled after the null image check, and the flag is cleared only
            // after a full pass, so a cancelled or empty render fills it again next time.
            if (graphicrenderer.Image == null)
                return;

            if (graphicrenderer.NeedBackground)
                graphicrenderer.Image.t60(_backColor);

            // The background is still filled when there are no elements, but NeedBackground stays
            // set because the method returns early.
            if (_elements.Count <= 0)
                return;

            _rtreeOverlap = new LanraVia.Geo.RTree.RTreeOverlap();
            // Sorts _elements in place with ElementComparer, so the POI loop below sees the same
            // order as the main loop.
            _elements.Sort(new ElementComparer());

            // pixels exposes ImageData, the buffer the Skia surface draws into, so every canvas
            // call below changes graphicrenderer.Image directly. The row stride is Width * 4
            // bytes.
            using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(graphicrenderer.Image.l6a()))
            {
                // The byte order is picked per platform: Android surfaces use RGBA and all others
                // BGRA.
                var colorType = LanraVia.PlatformDependant.OS_Platform == LanraVia.PlatformDependant.OS.Android
                    ? SkiaSharp.SKColorType.Rgba8888
                    : SkiaSharp.SKColorType.Bgra8888;

                using (var surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(graphicrenderer.Width, graphicrenderer.Height, colorType, SkiaSharp.SKAlphaType.Premul), pixels.ImageData, graphicrenderer.Width * 4))
                {
                    // If Skia cannot create the surface, nothing is drawn and NeedBackground stays
                    // set.
                    if (surface == null)
                        return;

                    var rect = new SkiaSharp.SKRect(0f, 0f, (float)graphicrenderer.Width, (float)graphicrenderer.Height);
                    var canvas = surface.Canvas;
                    var polylineTexts = new List<SceneElementSK>();
                    var labels = new List<SceneElementSK>();

                    foreach (var el in _elements)
                    {
                        if (cancellationtoken.IsCancellationRequested)
                            return;

                        // Image elements carry no style, so they are caught before any Style
                        // property is read. POI elements fall through this chain and are handled
                        // in the second loop.
                        if (el is SceneElementDrawing)
                            DrawDrawing(canvas, el as SceneElementDrawing);
                        else if (el.Image != null)
                            DrawImage(graphicrenderer.Image, el);
                        else if (el.Style.IsLine || el.Style.IsOutlinedArea)
                            DrawLine(canvas, el);
                        else if (el.Style.IsFilledArea)
                            DrawArea(canvas, el);
                        else if (el.Style.IsPolylineText)
                            polylineTexts.Add(el);
                        else if (el.Style.IsLabel)
                            labels.Add(el);
                    }

                    // Polyline texts and then labels are drawn after all geometry, so text sits
                    // above lines and areas; each list gets its own label renderer.
                    if (polylineTexts.Count > 0)
                        new SkiaLabelRenderer(DontUseTree).Render(canvas, rect, polylineTexts, _textSizeFactor);

                    if (labels.Count > 0)
                        new SkiaLabelRenderer(DontUseTree).Render(canvas, rect, labels, _textSizeFactor);
                }

                // POIs are blitted after the surface is disposed, straight onto the image, so
                // icons end up above every line, area and label.
                foreach (var el in _elements)
                {
                    if (cancellationtoken.IsCancellationRequested)
                        return;

                    if (el.Style == null)
                        continue;

                    if (el.Style.IsPoi)
                        DrawPoi(graphicrenderer.Image, el);
                }
            }

            graphicrenderer.NeedBackground = false;
        }

        #region drawing

        /// <summary>
        /// For every entity type, Style2 is the fill and is painted first, and Style is the outline
        /// painted over it. Either may be null.
        /// </summary>
        void DrawDrawing(SkiaSharp.SKCanvas canvas, SceneElementDrawing el)
        {
            switch (el.EntityType)
            {
                case DrawingEntityType.POLYGON:
                case DrawingEntityType.POLYLINE:
                case DrawingEntityType.LINE:
                    using (var path = new SkiaSharp.SKPath())
                    {
                        foreach (var points in el.Points)
                        {
                            // Only polygons are closed; polylines and lines stay open.
                            path.AddPoly(points, el.EntityType == DrawingEntityType.POLYGON);
                        }

                        if (el.Style2 != null)
                        {
                            var pFill = GetPaint(el.Style2, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawPath(path, pFill);
                        }

                        if (el.Style != null)
                        {
                            var pLine = GetPaint(el.Style, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawPath(path, pLine);
                        }
                    }
                    break;

                case DrawingEntityType.RECTANGLE:
                    {
                        var points = el.Points.FirstOrDefault();
                        // AddDrawing stores one ring, so a rectangle, circle or ellipse needs
                        // exactly two input points or nothing is drawn.
                        if (points.Length != 2)
                            return;

                        var rect = new SkiaSharp.SKRect(points[0].X, points[0].Y, points[1].X, points[1].Y);

                        if (el.Style2 != null)
                            canvas.DrawRect(rect, GetPaint(el.Style2, _lineSizeFactor, _iconSizeFactor));

                        if (el.Style != null)
                            canvas.DrawRect(rect, GetPaint(el.Style, _lineSizeFactor, _iconSizeFactor));
                    }
                    break;

                case DrawingEntityType.CIRCLE:
                    {
                        var points = el.Points.FirstOrDefault();
                        if (points.Length != 2)
                            return;

                        // The first point is the centre and the second lies on the circle. For
                        // example (10,10) and (13,14) give a radius of 5.
                        var delta = points[1] - points[0];
                        float radius = delta.Length;

                        if (el.Style2 != null)
                            canvas.DrawCircle(points[0], radius, GetPaint(el.Style2, _lineSizeFactor, _iconSizeFactor));

                        if (el.Style != null)
                            canvas.DrawCircle(points[0], radius, GetPaint(el.Style, _lineSizeFactor, _iconSizeFactor));
                    }
                    break;

                case DrawingEntityType.ELLIPSE:
                    {
                        var points = el.Points.FirstOrDefault();
                        if (points.Length != 2)
                            return;

                        // The two points are opposite corners of the ellipse's bounding box.
                        var rect = new SkiaSharp.SKRect(points[0].X, points[0].Y, points[1].X, points[1].Y);

                        if (el.Style2 != null)
                            canvas.DrawOval(rect, GetPaint(el.Style2, _lineSizeFactor, _iconSizeFactor));

                        if (el.Style != null)
                            canvas.DrawOval(rect, GetPaint(el.Style, _lineSizeFactor, _iconSizeFactor));
                    }
                    break;
            }
        }

        void DrawImage(Wj.ABj image, SceneElementSK el)
        {
            float x = el.Points[0][0].X;
            float y = el.Points[0][0].Y;
            float width = el.Points[0][1].X - x;
            float height = el.Points[0][1].Y - y;

            // Both sides must exceed one pixel. The negated height test also rejects NaN.
            if (width <= 1f || !(height > 1f))
                return;

            var target = new Eto.Drawing.RectangleF(x, y, width, height);
            // Passes the element image and the target rectangle to MsN on the output image.
            image.MsN(el.Image, target);
        }

        bool DrawPoi(Wj.ABj image, SceneElementSK el)
        {
            // ImageData is used as the icon when present; otherwise CvCache supplies one for the
            // icon factor with the tile scale taken out. Example: IconFactor 1, RenderScaleFactor
            // 1 and a 1024-pixel tile give an _iconSizeFactor of 2, so 1 is passed.
            var style = (SingleStyle)el.Style;

            Wj.ABj icon;
            if (style.ImageData == null)
                icon = CvCache.getImage(style, _iconSizeFactor / _tileScaleFactor);
            else
                icon = style.ImageData as Wj.ABj;

            if (icon == null)
                return false;

            string key = style.ImageSrc;

            // CheckAndAdd registers the icon when it is free, so a later POI overlapping it is
            // skipped. First come in sorted order wins.
            if (_rtreeOverlap.IsOverlapping(el.Point1.X, el.Point1.Y, icon.Width, icon.q6L(), key, LanraVia.Geo.RTree.RTreeOverlap.eCheckMode.CheckAndAdd, true, true))
                return false;

            image.FsC(icon, (int)el.Point1.X, (int)el.Point1.Y, true);
            // The result tells whether the icon was drawn; RenderAsync ignores it.
            return true;
        }

        void DrawLine(SkiaSharp.SKCanvas canvas, SceneElementSK el)
        {
            // A style with an image source draws repeated symbols along the line instead of a
            // stroke.
            if (!string.IsNullOrEmpty(el.Style.ImageSrc))
            {
                DrawHatching(canvas, el);
                return;
            }

            using (var path = new SkiaSharp.SKPath())
            {
                foreach (var points in el.Points)
                {
                   // Outlined areas close each ring; plain lines stay open.
                   path.AddPoly(points, ((SingleStyle)el.Style).IsOutlinedArea);
                }

                var paint = GetPaint(el.Style, _lineSizeFactor, _iconSizeFactor);
                canvas.DrawPath(path, paint);
            }
        }

        void DrawHatching(SkiaSharp.SKCanvas canvas, SceneElementSK el)
        {
            SkiaSharp.SKBitmap bitmap;

            // The cache is created and filled under the lock. A failed bitmap is not cached, so it
            // is retried on the next call.
            lock (BitmapCacheLock)
            {
                if (BitmapCache == null)
                    BitmapCache = new Dictionary<string, SkiaSharp.SKBitmap>();

                if (!BitmapCache.TryGetValue(el.Style.Key, out bitmap))
                {
                    // The symbol scale is half the line factor but never below 1. For example a
                    // factor of 5.2 gives 2.6, and 1.3 gives 1.
                    bitmap = GetBitmap(el.Style, Math.Max(1f, _lineSizeFactor / 2f));
                    if (bitmap == null)
                        return;
                    BitmapCache.Add(el.Style.Key, bitmap);
                }
            }

            // A segment must be longer than twice the symbol's perimeter to get a symbol; a 16x8
            // bitmap needs more than 48 pixels.
            int minLength = (bitmap.Width + bitmap.Height) * 2;
            bool drawn = false;
            SkiaSharp.SKPoint longestP1 = SkiaSharp.SKPoint.Empty;
            SkiaSharp.SKPoint longestP2 = SkiaSharp.SKPoint.Empty;
            SkiaSharp.SKPoint longestDelta = SkiaSharp.SKPoint.Empty;
            float longest = 0f;

            // Centres the bitmap on the segment midpoint (p1 plus half of pm) and rotates it to
            // the segment's course. The auto restore undoes the rotation after each symbol.
            Action<SkiaSharp.SKPoint, SkiaSharp.SKPoint, SkiaSharp.SKPoint> drawSymbol = (p1, p2, pm) =>
            {
                var rotatePoint = p1 + new SkiaSharp.SKPoint(pm.X / 2f, pm.Y / 2f);
                var angle = LanraVia.Geo.Calculations.CalAngleCourse(p1.X, p1.Y, p2.X, p2.Y);
                using (new SkiaSharp.SKAutoCanvasRestore(canvas))
                {
                    canvas.RotateDegrees((float)angle, rotatePoint.X, rotatePoint.Y);
                    canvas.DrawBitmap(bitmap,
                        rotatePoint.X - bitmap.Width / 2,
                        rotatePoint.Y - bitmap.Height / 2,
                        null);
                }
            };

            foreach (var points in el.Points)
            {
                for (int i = 0; i < points.Length - 1; i++)
                {
                    var p1 = points[i];
                    var p2 = points[i + 1];
                    var delta = p2 - p1;
                    float length = delta.Length;

                    if (length > minLength)
                    {
                        drawn = true;
                        drawSymbol(p1, p2, delta);
                    }
                    else if (!drawn && length > longest)
                    {
                        longest = length;
                        longestP1 = p1;
                        longestP2 = p2;
                        longestDelta = delta;
                    }
                }
            }

            // no segment long enough: put one symbol on the longest one
            if (!drawn && longest > bitmap.Width)
                drawSymbol(longestP1, longestP2, longestDelta);
        }

        /// <summary>
        /// Every ring is closed and the even-odd rule turns inner rings into holes. GetPaint
        /// receives _iconSizeFactor for both factors, so a pattern fill's scale and stroke width
        /// follow the icon factor.
        /// </summary>
        void DrawArea(SkiaSharp.SKCanvas canvas, SceneElementSK el)
        {
            using (var path = new SkiaSharp.SKPath())
            {
                foreach (var points in el.Points)
                {
                    path.AddPoly(points, true);
                }

                var paint = GetPaint(el.Style, _iconSizeFactor, _iconSizeFactor);
                path.FillType = SkiaSharp.SKPathFillType.EvenOdd;
                canvas.DrawPath(path, paint);
            }
        }
        #endregion

        /// <summary>
        /// Reinterprets the int bits as 0xAARRGGBB. For example -16777216 is 0xFF000000, opaque
        /// black, and any value with a zero top byte is fully transparent.
        /// </summary>
        private static SkiaSharp.SKColor ToSkColor(int color)
        {
            return new SkiaSharp.SKColor((uint)color);
        }

        /// <summary>
        /// Closed rings, or center set to true, use the centre of the bounding box. Open lines use
        /// the middle vertex, for example index 2 of 5 points. Both arrays need at least one point.
        /// </summary>
        private static void GetLabelPoint(float[] xpoints, float[] ypoints, bool center, out float x, out float y)
        {
            float firstX = xpoints[0];
            float lastX = xpoints[xpoints.Length - 1];
            float firstY = ypoints[0];
            float lastY = ypoints[ypoints.Length - 1];

            if (center || (firstX == lastX && firstY == lastY))
            {
                x = (xpoints.Min() + xpoints.Max()) / 2f;
                y = (ypoints.Min() + ypoints.Max()) / 2f;
                return;
            }

            int mid = xpoints.Length / 2;
            x = xpoints[mid];
            y = ypoints[mid];
        }

        /// <summary>
        /// SVG sources are rasterised at the style size and scale. Other images are decoded and
        /// resized to Size * scale wide, or to their own width * scale when Size is 1 or less,
        /// keeping the aspect ratio.
        /// </summary>
        internal static SkiaSharp.SKBitmap GetBitmap(SingleStyle style, float scale)
        {
            SkiaSharp.SKBitmap bitmap = null;
            try
            {
                if (LanraVia.Extensions.IsSvgFile(style.ImageSrc))
                {
                    bitmap = BelviVo.Skia.SkiaConversions.GetScaledRasterImage(style.Image, style.Size, scale);
                }
                else
                {
                    bitmap = SkiaSharp.SKBitmap.Decode(style.Image);

                    float newWidth = (style.Size > 1f ? style.Size : bitmap.Width) * scale;
                    if ((int)newWidth != bitmap.Width)
                    {
                        // Example: Size 16, scale 2 and a 20x10 source give a factor of 1.6 and a
                        // 32x16 bitmap. If ScalePixels fails, the unscaled bitmap is kept.
                        var factor = newWidth / bitmap.Width;
                        var scaled = new SkiaSharp.SKBitmap((int)(bitmap.Width * factor), (int)(bitmap.Height * factor), bitmap.ColorType, bitmap.AlphaType);
                        if (bitmap.ScalePixels(scaled, SkiaSharp.SKFilterQuality.Low))
                        {
                            bitmap = scaled;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        internal static SkiaSharp.SKPaint GetPaint(SingleStyle style, float lineFactor, float imageFactor)
        {
            if (PaintCache == null)
                PaintCache = new Dictionary<string, SkiaSharp.SKPaint>();

            var cache = PaintCache;
            SkiaSharp.SKPaint result;
            lock (cache)
            {
                // A paint is configured once per style key. Settings made here, including the
                // pattern's scale matrix taken from the first caller's lineFactor, stay fixed for
                // later calls.
                if (!PaintCache.ContainsKey(style.Key))
                {
                    var paint = new SkiaSharp.SKPaint();
                    paint.IsAntialias = true;
                    paint.FilterQuality = SkiaSharp.SKFilterQuality.High;

                    // Filled areas with an image get a tiled pattern shader; everything else gets
                    // a solid colour, bevel joins, and fill or stroke by style.
                    var bitmap = style.IsFilledArea && style.Image != null ? GetBitmap(style, imageFactor) : null;
                    if (bitmap != null)
                    {
                        var matrix = SkiaSharp.SKMatrix.MakeScale(lineFactor, lineFactor);
                        paint.Shader = SkiaSharp.SKShader.CreateBitmap(bitmap, SkiaSharp.SKShaderTileMode.Repeat, SkiaSharp.SKShaderTileMode.Repeat, matrix);
                    }
                    else
                    {
                        paint.Color = ToSkColor(style.Color);
                        // Linecap is cast directly, so its values must line up with SKStrokeCap.
                        paint.StrokeCap = (SkiaSharp.SKStrokeCap)style.Linecap;
                        paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Bevel;
                        paint.Style = style.IsFilledArea ? SkiaSharp.SKPaintStyle.Fill : SkiaSharp.SKPaintStyle.Stroke;
                    }

                    if (style.IsPolylineText || style.IsLabel)
                    {
                        // The typeface comes from a file path built by Q903 and is stored
                        // statically, so only the first text paint loads it.
                        if (ArialTypeface == null)
                        {
                            ArialTypeface = SkiaSharp.SKTypeface.FromFile(Wj.SJ0.Q903(31468), 0);
                            paint.TextSize = 10f;
                            paint.MeasureText(Wj.SJ0.Q903(31506));
                        }

                        if (style.Bold)
                            paint.Typeface = SkiaSharp.SKTypeface.FromTypeface(ArialTypeface, SkiaSharp.SKTypefaceStyle.Bold);
                        else
                            paint.Typeface = ArialTypeface;

                        if (style.IsPolylineText)
                            paint.HintingLevel = SkiaSharp.SKPaintHinting.Full;
                    }

                    PaintCache.Add(style.Key, paint);
                }

                var cached = PaintCache[style.Key];
                // Every call with a non-zero factor overwrites stroke width and dashes on the
                // shared paint, for example Size 2 at factor 5.2 gives 10.4. Text callers pass 0
                // and leave them as they are.
                if (lineFactor != 0f)
                {
                    cached.StrokeWidth = style.Size * lineFactor;
                    cached.PathEffect = style.Dashes != null ? SkiaSharp.SKPathEffect.CreateDash(style.DashesFloat(lineFactor), 20f) : null;
                }
                result = cached;
            }
            return result;
        }

        /// <summary>
        /// Splits on CR and LF with empty parts removed, so "a\r\nb" gives two lines. A single line
        /// goes to CreateTextLineImage; otherwise the lines are stacked in one image.
        /// </summary>
        internal static Wj.ABj CreateTextImage(string text, float size, SingleStyle style)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            if (style == null)
                style = _defaultStyle;

            var lines = text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 1)
                return CreateTextLineImage(text, size, style);

            var paint = GetPaint(style, 0f, 0f);
            // Scales the size by 4/3, for example 12 gives 16, and each line takes the text size
            // plus 5 pixels.
            paint.TextSize = size * 1.3333334f;
            int lineHeight = (int)paint.TextSize + 5;
            float descent = paint.FontMetrics.Descent + 3f;
            // The image is as wide as the widest measured line and as tall as the line height
            // times the line count.
            int width = lines.Max(l => (int)paint.MeasureText(l));
            int height = lineHeight * lines.Length;

            var image = new Wj.ABj(width, height);
            using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(image.l6a()))
            {
                var colorType = LanraVia.PlatformDependant.OS_Platform == LanraVia.PlatformDependant.OS.Android
                    ? SkiaSharp.SKColorType.Rgba8888
                    : SkiaSharp.SKColorType.Bgra8888;

                using (var surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(width, height, colorType, SkiaSharp.SKAlphaType.Premul), pixels.ImageData, width * 4))
                {
                    int y = lineHeight;
                    foreach (var line in lines)
                    {
                        // Each baseline sits the descent plus 3 pixels above the bottom of its
                        // line slot.
                        var point = new SkiaSharp.SKPoint(0f, y - descent);

                        // A second colour draws a 4-pixel stroke first, so the fill drawn after it
                        // sits inside a halo.
                        if (style.Color2.HasValue)
                        {
                            paint.StrokeWidth = 4f;
                            paint.Style = SkiaSharp.SKPaintStyle.Stroke;
                            paint.Color = ToSkColor(style.Color2.Value);
                            surface.Canvas.DrawText(line, point, paint);
                        }

                        paint.Style = SkiaSharp.SKPaintStyle.Fill;
                        paint.Color = ToSkColor(style.Color);
                        surface.Canvas.DrawText(line, point, paint);

                        y += lineHeight;
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Sizes the image to the measured text width and the text size plus 5 pixels, then draws
        /// the text on the shared cached paint, with a halo when Color2 is set.
        /// </summary>
        internal static Wj.ABj CreateTextLineImage(string text, float size, SingleStyle style)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            if (style == null)
                style = _defaultStyle;

            var paint = GetPaint(style, 0f, 0f);
            paint.TextSize = size * 1.3333334f;
            int width = (int)paint.MeasureText(text);
            int height = (int)paint.TextSize + 5;
            float descent = paint.FontMetrics.Descent + 3f;

            var image = new Wj.ABj(width, height);
            using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(image.l6a()))
            {
                var colorType = LanraVia.PlatformDependant.OS_Platform == LanraVia.PlatformDependant.OS.Android
                    ? SkiaSharp.SKColorType.Rgba8888
                    : SkiaSharp.SKColorType.Bgra8888;

                using (var surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(width, height, colorType, SkiaSharp.SKAlphaType.Premul), pixels.ImageData, width * 4))
                {
                    var point = new SkiaSharp.SKPoint(0f, height - descent);

                    if (style.Color2.HasValue)
                    {
                        paint.StrokeWidth = 4f;
                        paint.Style = SkiaSharp.SKPaintStyle.Stroke;
                        paint.Color = ToSkColor(style.Color2.Value);
                        surface.Canvas.DrawText(text, point, paint);
                    }

                    paint.Style = SkiaSharp.SKPaintStyle.Fill;
                    paint.Color = ToSkColor(style.Color);
                    surface.Canvas.DrawText(text, point, paint);
                }
            }
            return image;
        }

        /// <summary>
        /// Text size is Size * textFactor * 4/3, for example 10 * 2.21 gives about 29.5. The
        /// baseline is moved down by Dy plus a fifth of the two-and-a-half-fold inverse, textSize /
        /// 2.5, so the text sits around the anchor point.
        /// </summary>
        internal static void DrawLabel(SkiaSharp.SKCanvas canvas, SceneElementSK el, float textFactor)
        {
            var paint = GetPaint(el.Style, 0f, 0f);
            paint.TextSize = el.Style.Size * textFactor * 1.3333334f;
            float width = paint.MeasureText(el.Label);
            float textSize = paint.TextSize;
            float dy = el.Style.Dy + textSize / 2.5f;

            float offset;
            // Right and centre alignment move the start left by the full or half measured width,
            // and Dx is added afterwards.
            switch (el.Style.TextAlign)
            {
                case TextAlign.Left:
                    offset = 0f;
                    break;
                case TextAlign.Right:
                    offset = width;
                    break;
                case TextAlign.Center:
                    offset = width / 2f;
                    break;
                default:
                    offset = 0f;
                    break;
            }

            var point = new SkiaSharp.SKPoint(el.Point1.X - offset + el.Style.Dx, el.Point1.Y + dy);

            string[] lines;
            // Labels are split into lines only when they contain the separator from Q903; a label
            // holding just Environment.NewLine is drawn as one line.
            if (el.Label.Contains(Wj.SJ0.Q903(1692)))
                lines = el.Label.Split(new string[] { Wj.SJ0.Q903(1692), Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            else
                lines = new string[] { el.Label };

            foreach (var line in lines)
            {
                if (el.Style.Color2.HasValue)
                {
                    paint.StrokeWidth = 4f;
                    paint.Style = SkiaSharp.SKPaintStyle.Stroke;
                    paint.Color = ToSkColor(el.Style.Color2.Value);
                    canvas.DrawText(line, point, paint);
                }

                paint.Style = SkiaSharp.SKPaintStyle.Fill;
                paint.Color = ToSkColor(el.Style.Color);
                canvas.DrawText(line, point, paint);

                // Each further line is placed 1.1 text sizes below the previous baseline, and all
                // lines share the first line's horizontal start.
                point.Y += textSize * 1.1f;
            }
        }
    }
}
