/*
 * Draws map marks, as icons and text labels, as screen-aligned textured quads in the OpenGL world
 * view, and answers hit tests and exports for them. Marks come in through AddMark, AddMarks, KZN,
 * fZW, FZe and dZz; each is wrapped in a Mapmark, stored in _mapmarks, and sets _needVisibleCheck.
 * On each Render, _updateVisibles may start a background pass that projects marks to the screen,
 * builds their Texture descriptors, filters them by zoom and overlap, and publishes the result in
 * _texturesForRender. Render draws that list and loads GPU textures on first use; releaseTextures,
 * Clear and Dispose hand GPU resources back to the map control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using LanraVia.Qmv;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.Export;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World.Shape;
using System.Drawing;

namespace SylaNor.Maps.World {
    public partial class MapmarksRendererWorld : IRenderObject {
        /// <summary>
        /// One drawable piece of a mark, either its icon or one of its labels. It holds a GL
        /// texture id, a pixel size and an offset from the mark's screen point, and the zoom range
        /// in which it may be shown.
        /// </summary>
        protected class Texture : IDisposable {
            /// <summary>
            /// GL texture id. A value of 0 means the image is not loaded yet, and Render then calls
            /// loadTexture before binding it.
            /// </summary>
            internal int Id;
            private SizeF sizepixel;
            /// <summary>
            /// Shift in screen pixels from the mark's projected point to the quad centre. Labels
            /// use a negative height so they sit above the icon.
            /// </summary>
            internal SizeF OffsetPixel;
            internal TextureType Flag;
            internal float Angle;
            internal bool Rotate;
            internal int Draworder;
            internal float MinZoom;
            internal float MaxZoom;
            /// <summary>
            /// Back-reference to the owning mark. It is assigned while textures are created and
            /// during each visibility pass, and Render, ScreenRect and the overlap check read it.
            /// </summary>
            internal Mapmark mm;
            internal string DebugLabel;
            /// <summary>
            /// Index into the owning mark's Labels and Labelstyles lists; it is 0 when the label
            /// comes from the mark's own name.
            /// </summary>
            internal int LabelId;
            private Wj.ABj _labelBitmap;
            internal SizeF SizePixel {
                get {
                    return sizepixel;
                }
                set {
                    sizepixel = value;
                }
            }

            /// <summary>
            /// Lets Render skip a texture at once when the mark has been hidden after the last
            /// visibility pass; a texture with no mark counts as not hidden.
            /// </summary>
            internal bool IsMmHidden {
                get {
                    if (mm == null)
                        return false;

                    return !mm.Visible;
                }
            }

            /// <summary>
            /// Screen rectangle centred on the mark's projected point and shifted by OffsetPixel.
            /// Example: ScreenPixel (100,200), size 32x32 and offset (0,-10) give x = 100-16+0 = 84
            /// and y = 200-16-10 = 174, so the rectangle is (84,174,32,32). It needs mm to be set.
            /// </summary>
            internal RectangleF ScreenRect {
                get {
                    float xwidth = SizePixel.Width, xheight = SizePixel.Height;
                    return new RectangleF(mm.ScreenPixel.X - xwidth / 2 + OffsetPixel.Width,
                                          mm.ScreenPixel.Y - xheight / 2 + OffsetPixel.Height, xwidth, xheight);
                }
            }

            /// <summary>
            /// Builds the label bitmap once and caches it in _labelBitmap. Marks with label styles
            /// use the style and text at LabelId; otherwise the style comes from ToLabelStyleExtra
            /// and the text is the shared label or the mark name, as in createTexturesLabel.
            /// </summary>
            internal Wj.ABj GetLabelBitmap() {
                if (_labelBitmap != null)
                    return _labelBitmap;

                if (mm.HasLabelsStyles)
                    createLabelBitmap(mm.Labelstyles[LabelId], mm.Labels[LabelId]);
                else
                    createLabelBitmap(mm.Markex.Mark.ToLabelStyleExtra(150001, 1f), mm.Markex.IsSharedLocation() ? (mm.Markex as WaypointEx).GetSharedLabel(null) : mm.Markex.Mark.Name);

                return _labelBitmap;
            }

            /// <summary>
            /// Renders the text with SkiaRenderer and replaces the size estimated in
            /// addLabelTexture with the real bitmap size. The vertical offset is worked out again
            /// with the same formula, so the label stays above the icon.
            /// </summary>
            private void createLabelBitmap(SingleStyle style, string label) {
                float fontsize = style.Size * mm.VmsFontfactor * QvxApp.Settings.Maps.RenderScaleFactor;
                _labelBitmap = (Wj.ABj)SkiaRenderer.CreateTextLineImage(label, fontsize, style);
                int width = _labelBitmap.Width;
                int height = _labelBitmap.Height;
                float offsety = 0f;
                Texture icontexture = mm.IconTexture;
                if (icontexture != null) {
                    // Half the icon height, minus half the icon's own vertical offset scaled by
                    // the render factor. This is the distance from the mark point to the icon's
                    // top edge that the label has to clear.
                    float pixeloffset = icontexture.SizePixel.Height / 2f - icontexture.OffsetPixel.Height / 2f * QvxApp.Settings.Maps.RenderScaleFactor;
                    offsety = -height / 2f - pixeloffset - style.Dy - 1f;
                }
                // The horizontal offset is reset to 0, so labels are always centred horizontally
                // on the mark.
                OffsetPixel = new SizeF(0f, offsety);
                SizePixel = new SizeF(width, height);
            }

            /// <summary>
            /// Only label textures are deleted here; icon ids come from TextureCache in
            /// loadTexture.
            /// </summary>
            public void Dispose() {
                if (Flag == TextureType.Label) {
                    HelperOGL.DeleteTexture(ref Id);
                }
            }

            public override string ToString() {
                return Draworder + Wj.SJ0.Q903(902) + DebugLabel;
            }
        }

        /// <summary>
        /// Orders textures by Draworder, then by GL id, so textures with the same draw order still
        /// get a fixed order.
        /// </summary>
        private class TextureDraworderComparer : IComparer<Texture> {
            public int Compare(Texture a, Texture b) {
                int x = a.Draworder.CompareTo(b.Draworder);
                if (x != 0) return x;
                return a.Id.CompareTo(b.Id);
            }
        }

        /// <summary>
        /// Render-side state for one IMarkEx: its cached world position, its textures, optional POI
        /// and label styles with scale factors, the last projected screen pixel, and the Key used
        /// by lZo for group removal.
        /// </summary>
        protected class Mapmark {
            internal IMarkEx Markex;
            internal Vector3 LocationWorld;
            internal List<Texture> Textures;
            internal SingleStyle Poistyle;
            internal List<SingleStyle> Labelstyles;
            internal List<string> Labels;
            /// <summary>
            /// Scale for POI icon size, multiplied with the global RenderScaleFactor; the default
            /// is 1.
            /// </summary>
            internal float VmsPoifactor = 1;
            internal float VmsFontfactor = 1;
            /// <summary>
            /// When set, the mark's textures skip the zoom and overlap filters and are always added
            /// to the render list while the mark is on screen.
            /// </summary>
            internal bool IgnoreRtree;
            internal Vector2 ScreenPixel;
            internal string Key;
            private bool visible;

            internal bool HasLabelsStyles {
                get {
                    if (Labelstyles == null)
                        return false;

                    return Labelstyles.Count > 0;
                }
            }

            internal bool HasIcon {
                get {
                    return IconTexture != null;
                }
            }

            /// <summary>
            /// First texture that is not a label. Label offsets are measured from it, so the icon
            /// has to be created before the labels.
            /// </summary>
            internal Texture IconTexture {
                get {
                    return Textures.Find(t => t.Flag != TextureType.Label);
                }
            }

            internal bool Visible { get => visible; set => visible = value; }

            internal Mapmark() {
                Textures = new List<Texture>();
            }

            /// <summary>
            /// A zero LocationWorld makes the next pass recompute the world position, and clearing
            /// Textures makes createTextures build them again.
            /// </summary>
            internal void Reset() {
                LocationWorld = Vector3.Zero;
                Textures.Clear();
            }
        }

        /// <summary>
        /// Kinds of texture. Label is the only kind whose GL texture is deleted in Texture.Dispose.
        /// </summary>
        protected enum TextureType {
            IconMarkStyle = 0,
            Label = 1,
            IconSingleStylePoi = 2,
        }

        /// <summary>
        /// Textures that Render currently draws. Each visibility pass replaces the whole list, and
        /// releaseTextures takes single entries out.
        /// </summary>
        private ConcurrentList<Texture> _texturesForRender = new ConcurrentList<Texture>();
        /// <summary>
        /// Overlap index that each pass creates new; a texture is drawn only if it does not overlap
        /// what the index already holds.
        /// </summary>
        private RTreeOverlap _rtree;
        private List<Texture> _newTexturesForRender;
        protected ConcurrentList<Mapmark> _mapmarks = new ConcurrentList<Mapmark>();
        /// <summary>
        /// Dirty flag. Every change to marks, viewport or location sets it, and _updateVisibles
        /// clears it when it starts a pass.
        /// </summary>
        protected internal bool _needVisibleCheck;
        private VertexBuffer<TextureVertex> _vertexBuffer;
        private VertexArray<TextureVertex> _vertexArray;
        private ShaderProgram _shader;
        protected IMapControlQvx1 _mapControl;
        /// <summary>
        /// Poi ids already added through FZe, used to skip duplicates. lZo and Clear remove entries
        /// so the ids can be added again.
        /// </summary>
        private Dictionary<long, bool> _poiIndex = new Dictionary<long, bool>();
        /// <summary>
        /// Viewport rectangle in pixels used for the on-screen test and for turning pixel sizes
        /// into shader units; PrepareForView replaces it.
        /// </summary>
        private Wj.qwJ _vpRect;
        private CancellationTokenSource _updateCancelTokenSource;
        private readonly object _visiblesLock = new object();
        private Vector3 _location;
        private Vector4 _rotation;
        private Vector3 _size;
        private bool _isMouseOver;
        private bool _isChanging;
        private bool _selected;
        private bool _hidden;
        private bool _renderLast;
        private string _key;
        private string _name;
        private bool _suspended;

        /// <summary>
        /// Called from Render. When the flag is set it cancels and disposes the token of any
        /// earlier pass and starts a new one on the thread pool. Passes hold _visiblesLock, so a
        /// cancelled pass stops at its next token check before the new one runs.
        /// </summary>
        protected virtual void _updateVisibles() {
            if (!_needVisibleCheck)
                return;

            _needVisibleCheck = false;

            if (_updateCancelTokenSource != null) {
                _updateCancelTokenSource.Cancel();
                _updateCancelTokenSource.Dispose();
            }

            _updateCancelTokenSource = new CancellationTokenSource();
            var canceltoken = _updateCancelTokenSource.Token;

            Task.Run(() => { lock (_visiblesLock) calculateVisibles(canceltoken); }, canceltoken);
        }

        private void calculateVisibles(CancellationToken canceltoken) {
            // The overlap tree and the new list are fields replaced per pass; passes run one at a
            // time, so an older pass finishes before a newer one replaces them.
            _rtree = new RTreeOverlap();
            // The accepted list is built privately and published in one step at the end, so Render
            // never sees a half-built list.
            _newTexturesForRender = new List<Texture>();
            var candidates = new List<Texture>();

            foreach (var mm in _mapmarks.SaveList()) {
                // Internal marks skip the hidden, on-screen, zoom and overlap tests; their
                // textures are always added, and only a missing world position is computed.
                if (StandardMaps.IsInternal(mm.Markex.Mark)) {
                    if (mm.LocationWorld == Vector3.Zero)
                        updateLocationWorld(mm);
                    updateTextureCache(mm);
                    continue;
                }

                if (canceltoken.IsCancellationRequested)
                    return;

                // A mark is first set from its own Hidden state, then narrowed to being inside the
                // viewport; marks that fail either test add no textures.
                mm.Visible = !mm.Markex.Hidden;
                if (!mm.Visible)
                    continue;

                mm.Visible = isOnScreen(mm);
                if (!mm.Visible)
                    continue;

                if (mm.IgnoreRtree)
                    updateTextureCache(mm);
                else
                    candidates.AddRange(cpuItemVisibleOnScreen(mm));
            }

            // Candidates are checked in ascending Draworder, so textures with a lower draw order
            // are tested against the overlap index first.
            foreach (var texture in candidates.OrderBy(t => t.Draworder)) {
                if (canceltoken.IsCancellationRequested)
                    return;

                if (rtreeAndQuickRtreeCheck(texture))
                    _newTexturesForRender.Add(texture);
            }

            // Asks for a redraw so the list published on the next line is drawn. Render picks it
            // up from _texturesForRender on its next frame.
            _mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
            _texturesForRender.Recreate(_newTexturesForRender);
        }

        /// <summary>
        /// Makes sure the mark has textures, then keeps those whose zoom range holds the current
        /// map level according to HelperX.IsBetween. The back-reference is set again because the
        /// overlap check and Render use it.
        /// </summary>
        private List<Texture> cpuItemVisibleOnScreen(Mapmark mm) {
            List<Texture> textures = new List<Texture>();
            createTextures(mm);
            foreach (var item in mm.Textures) {
                if (HelperX.IsBetween(_mapControl.Level, item.MinZoom, item.MaxZoom)) {
                    item.mm = mm;
                    textures.Add(item);
                }
            }
            return textures;
        }

        /// <summary>
        /// The NoRtreeChecks debug setting turns the overlap filter off. Otherwise the texture is
        /// placed at the mark's screen point plus its offset and rejected if that area overlaps.
        /// </summary>
        private bool rtreeAndQuickRtreeCheck(Texture o) {
            if (QvxApp.Settings.Maps.TestDebug.NoRtreeChecks)
                return true;

            var x = o.mm.ScreenPixel.X + o.OffsetPixel.Width;
            var y = o.mm.ScreenPixel.Y + o.OffsetPixel.Height;
            var mm = o.SizePixel;
            // A texture with no width yet, such as an icon not loaded yet, is tested as a
            // SYMBOL100 square so it still takes up room.
            if (mm.Width == 0)
                mm = new SizeF(StyleExtensions.SYMBOL100, StyleExtensions.SYMBOL100);
            return !_rtree.IsOverlapping(x, y, mm.Width, mm.Height);
        }

        /// <summary>
        /// Used for internal marks and IgnoreRtree marks: every texture is added with no zoom or
        /// overlap filtering.
        /// </summary>
        private void updateTextureCache(Mapmark mm) {
            createTextures(mm);

            foreach (Texture item in mm.Textures) {
                item.mm = mm;
                _newTexturesForRender.Add(item);
            }
        }

        /// <summary>
        /// Textures are built only when the list is empty, so they are reused across passes until
        /// Reset or releaseTextures plus Reset empties it. The icon is built before the label
        /// because label offsets depend on IconTexture.
        /// </summary>
        private void createTextures(Mapmark mm) {
            if (mm.Textures.Count == 0) {
                if (mm.Poistyle != null)
                    createTexturesSingleStyle(mm);
                else
                    createTexturesMarkStyle(mm);
                createTexturesLabel(mm);
            }
        }

        /// <summary>
        /// Icon for a mark drawn with its own mark style. Photos get draw order 140000 and all
        /// other marks 150000, so photos sort before them in the overlap check.
        /// </summary>
        private void createTexturesMarkStyle(Mapmark mm) {
            RemoveTexture(mm, TextureType.IconMarkStyle);

            var style = mm.Markex.Mark as IMarkStyle;

            int level = 0;
            if (mm.Markex is PhotoEx)
                level = 140000;
            else
                level = 150000;

            // No icon is made when Size1 is not positive or the symbol is empty; the mark then has
            // only a label.
            if ((style.Size1 > 0) && (string.IsNullOrEmpty(style.Symbol) == false)) {
                float size = 0;
                size = style.Size1.StyleSizeToSymbolPixel() * QvxApp.Settings.Maps.RenderScaleFactor;

                var texture = new Texture { Flag = TextureType.IconMarkStyle };
                texture.SizePixel = new SizeF(size, size);
                // Size 0 is set here; loadTexture sets the real size from the SVG cache.
                texture.OffsetPixel = getSymbolOffset(style.Symbol, size);
                // The icon turns with the view when the flag mask is set on the mark or it is a
                // shared location; Render rotates it by Course minus ViewDirection.
                texture.Rotate = HelperX.IsFlagSet(mm.Markex.Mark.Flags, -2080374784) || mm.Markex.IsSharedLocation();
                texture.Draworder = level;
                texture.MinZoom = 0f;
                texture.MaxZoom = 32f;
                texture.mm = mm;
                mm.Textures.Add(texture);
            }
        }

        /// <summary>
        /// Icon for a POI with its own SingleStyle. A Size of 0 falls back to SYMBOL100, and both
        /// are scaled by VmsPoifactor and RenderScaleFactor; for example a size of 0 with factors
        /// 1.5 and 2 gives 100-scaled-by-3 pixels when SYMBOL100 is 100, that is 300.
        /// </summary>
        private void createTexturesSingleStyle(Mapmark mm) {
            RemoveTexture(mm, TextureType.IconSingleStylePoi);

            float factor = mm.VmsPoifactor * QvxApp.Settings.Maps.RenderScaleFactor;
            float size = (mm.Poistyle.Size == 0f ? StyleExtensions.SYMBOL100 : mm.Poistyle.Size) * factor;

            var texture = new Texture { Flag = TextureType.IconSingleStylePoi, SizePixel = new SizeF(size, size), Draworder = mm.Poistyle.Draworder, MinZoom = mm.Poistyle.MinZoom, MaxZoom = mm.Poistyle.MaxZoom };
            mm.Textures.Add(texture);

            // When the POI style carries an image, the mark's own style is rewritten to use that
            // image as a base64 symbol at size 100, so code that reads the mark style, such as
            // Export, shows the same image.
            if (mm.Poistyle.Image != null) {
                var style = mm.Markex.Mark as IMarkStyle;
                style.Size1 = 100;
                style.Flagstyle = 1;
                style.Symbol = mm.Poistyle.Image.ArrayToBase64String();
            }
        }

        /// <summary>
        /// Label textures for a mark. Bit 2 of Flagstyle turns labels off. Marks with label styles
        /// get one texture per entry in Labels, so Labelstyles has to be at least as long as
        /// Labels.
        /// </summary>
        private void createTexturesLabel(Mapmark mm) {
            RemoveTexture(mm, TextureType.Label);

            if (HelperX.IsFlagSet((mm.Markex.Mark as IMarkStyle).Flagstyle, 2))
                return;

            if (mm.HasLabelsStyles) {
                for (int i = 0; i < mm.Labels.Count; i++)
                    addLabelTexture(mm, mm.Labelstyles[i], mm.Labels[i], i);

                // A mark with no name takes its first label as the name, so hit tests and exports
                // show text.
                if (string.IsNullOrEmpty(mm.Markex.Mark.Name))
                    mm.Markex.Mark.Name = mm.Labels[0];
                return;
            }

            // Without label styles, the text is the shared label for shared locations or else the
            // mark name; an empty text gives no label texture.
            string label = mm.Markex.IsSharedLocation() ? (mm.Markex as WaypointEx).GetSharedLabel(null) : mm.Markex.Mark.Name;
            if (string.IsNullOrEmpty(label))
                return;

            addLabelTexture(mm, mm.Markex.Mark.ToLabelStyleExtra(150001, 1f), label, 0);
        }

        /// <summary>
        /// Adds a label texture with an estimated size. The real bitmap size is set later in
        /// Texture.createLabelBitmap when Render loads it. A style Size of 0 gives no label.
        /// </summary>
        private void addLabelTexture(Mapmark mm, SingleStyle style, string label, int labelid) {
            if (style.Size == 0f)
                return;

            float fontsize = style.Size * mm.VmsFontfactor * QvxApp.Settings.Maps.RenderScaleFactor;
            // Width is guessed as a third of the font size per character. For example "Harbor" at
            // font size 12 gives 6 * 12 / 3 = 24 by 12 pixels, which is good enough for the
            // overlap check before the text is rendered.
            float width = label.Length * fontsize / 3f;
            float height = fontsize;
            float offsety = 0f;

            Texture icontexture = mm.IconTexture;
            if (icontexture != null) {
                float pixeloffset = icontexture.SizePixel.Height / 2f - icontexture.OffsetPixel.Height / 2f * QvxApp.Settings.Maps.RenderScaleFactor;
                // The label's centre is put above the icon top by half the label height, plus the
                // style's Dy, plus one pixel. Example: a 32 px icon with no offset and a 12 px
                // label with Dy 0 give -6 - 16 - 0 - 1 = -23.
                offsety = -height / 2f - pixeloffset - style.Dy - 1f;
            }

            var texture = new Texture { Flag = TextureType.Label, SizePixel = new SizeF(width, height), OffsetPixel = new SizeF(0f, offsety), Draworder = style.Draworder, MinZoom = style.MinZoom, MaxZoom = style.MaxZoom, DebugLabel = label, LabelId = labelid };
            mm.Textures.Add(texture);
        }

        /// <summary>
        /// Symbols that start with the given prefix get an offset scaled from a 128-pixel design.
        /// For a 64 px symbol the divide is 0.5, giving an offset of (10, 25).
        /// </summary>
        private SizeF getSymbolOffset(string symbol, float sizepixel) {
            if (symbol.StartsWith(Wj.SJ0.Q903(19306))) {
                float divide = sizepixel / 128;
                return new SizeF(20 * divide, 50 * divide);
            }
            return SizeF.Empty;
        }

        /// <summary>
        /// Projects the mark to screen pixels and stores the result in ScreenPixel for the overlap
        /// check, ScreenRect and HitTest. A missing WorldShape makes every mark count as off
        /// screen.
        /// </summary>
        private bool isOnScreen(Mapmark mm) {
            if (mm.Markex.Hidden)
                return false;

            if (_mapControl.WorldShape == null)
                return false;

            // A zero LocationWorld means the position is not computed yet, as set by Reset or
            // ApplyChange, so it is computed before projecting.
            if (mm.LocationWorld == Vector3.Zero)
                updateLocationWorld(mm);

            // LocationWorld holds the world shape offset, added in updateLocationWorld; it is
            // taken off here before projecting, and Render does the same.
            Vector2 screenpos = _mapControl.WorldToScreen(mm.LocationWorld - _mapControl.WorldShape.Offset);

            mm.ScreenPixel = screenpos;

            // Screen coordinates are truncated to ints before the containment test, so a point at
            // x = 799.7 counts as column 799.
            return _vpRect.Contains((int)mm.ScreenPixel.X, (int)mm.ScreenPixel.Y);
        }

        /// <summary>
        /// Converts the mark's coordinate through the current world shape and adds the shape's
        /// offset. WorldShape has to be non-null here.
        /// </summary>
        private void updateLocationWorld(Mapmark mm) {
            var wm = _mapControl.WorldShape;
            mm.LocationWorld = wm.CoordinateToWorld(mm.Markex.Mark.Coordinate()) + wm.Offset;
        }

        /// <summary>
        /// The viewport starts at the control's current size; PrepareForView replaces it later.
        /// </summary>
        public MapmarksRendererWorld(IMapControlQvx1 mapcontrol, string name) {
            _mapControl = mapcontrol;
            Name = name;
            var x = _mapControl.ViewportSize;
            _vpRect = new Wj.qwJ(0, 0, (int)x.X, (int)x.Y);
        }

        /// <summary>
        /// Adds to pois the visible, non-internal marks whose drawn texture rectangle holds the
        /// area point, skipping marks already in the list. It stops after the sixth mark is added.
        /// For a category or file, the marks that belong to it are added instead.
        /// </summary>
        public bool HitTest(object geoObjectEx, List<IMarkEx> pois) {
            if (Hidden || Suspended || Count == 0)
                return false;
            int count = 0;
            if (geoObjectEx is LocationArea) {
                LocationArea area = geoObjectEx as LocationArea;

                // Only textures from the last visibility pass are tested, so marks that were
                // filtered out or are off screen cannot be hit.
                foreach (Texture oobject in _texturesForRender.SaveList()) {
                    var mmmark = oobject.mm;
                    if (mmmark.Markex.Hidden || StandardMaps.IsInternal(mmmark.Markex.Mark))
                        continue;
                    if (oobject.ScreenRect.Contains(area.Mx, area.My) && !pois.Contains(mmmark.Markex)) {
                        pois.Add(mmmark.Markex);
                        count++;
                        if (count > 5)
                            break;
                    }
                }
            }
            else if (geoObjectEx is CatEx || geoObjectEx is FileEx) {
                foreach (Mapmark mmmark in _mapmarks)
                    if (mmmark.Markex.IsChildOf(geoObjectEx as IMarkEx))
                        pois.Add(mmmark.Markex);
            }
            return count > 0;
        }

        /// <summary>
        /// Like HitTest, but it tests each mark's geographic coordinate against the area instead of
        /// its on-screen rectangle, does not skip marks already in the list, and does not check
        /// Hidden, Suspended or Count.
        /// </summary>
        public bool dZO(object geoObjectEx, List<IMarkEx> pois) {
            int count = 0;
            if (geoObjectEx is LocationArea) {
                LocationArea area = geoObjectEx as LocationArea;

                foreach (Mapmark mmmark in _mapmarks.SaveList()) {
                    if (!mmmark.Markex.Hidden && !StandardMaps.IsInternal(mmmark.Markex.Mark) && area.IsPointIn(mmmark.Markex.Coordinate(), 0)) {
                        pois.Add(mmmark.Markex);
                        count++;
                        if (count > 5)
                            break;
                    }
                }
            }
            else if (geoObjectEx is CatEx || geoObjectEx is FileEx) {
                foreach (Mapmark mmmark in _mapmarks)
                    if (mmmark.Markex.IsChildOf(geoObjectEx as IMarkEx))
                        pois.Add(mmmark.Markex);
            }
            return count > 0;
        }

        /// <summary>
        /// Returns true when any stored mark matches the given one by IsSame.
        /// </summary>
        internal bool aZq(IMarkEx mark) {
            foreach (var item in _mapmarks) {
                if (item.Markex.IsSame(mark))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the marks of all stored non-internal marks.
        /// </summary>
        internal List<IMarkEx> cZY() {
            List<IMarkEx> list = new List<IMarkEx>();
            foreach (var mark in _mapmarks) {
                if (StandardMaps.IsInternal(mark.Markex.Mark) == false)
                    list.Add(mark.Markex);
            }
            return list;
        }

        /// <summary>
        /// Works on a copy of the list and publishes it once through Recreate, and only when at
        /// least one mark matched by IsSame. The removed marks' textures are released first so
        /// Render cannot draw them.
        /// </summary>
        public void RemoveMarks(params IMarkEx[] pois) {
            List<Mapmark> mmmarks = _mapmarks.SaveList();
            bool change = false;
            foreach (var item in pois) {
                var mm = mmmarks.FirstOrDefault(m => m.Markex.IsSame(item));
                if (mm == null)
                    continue;
                mmmarks.Remove(mm);
                releaseTextures(mm);
                change = true;
            }
            if (change == false)
                return;
            _mapmarks.Recreate(mmmarks);
            _needVisibleCheck = true;
        }

        /// <summary>
        /// A key equal to the special string clears everything. Any other key removes the marks
        /// stored with that Key, releases their textures and frees their poi ids so FZe can add
        /// them again.
        /// </summary>
        public void lZo(string key) {
            if (key == Wj.SJ0.Q903(19344)) {
                Clear();
                _needVisibleCheck = true;
                return;
            }

            var mmmarks = _mapmarks.SaveList();
            var torem = mmmarks.Where(p => p.Key == key).ToList();
            bool found = torem.Count() > 0;
            foreach (var x in torem) {
                mmmarks.Remove(x);
                releaseTextures(x);
                _poiIndex.Remove(x.Markex.ID);
            }
            if (found == false) {
                return;
            }
            _mapmarks.Recreate(mmmarks);
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Adds one mark. suppressrender sets IgnoreRtree, so the mark bypasses the zoom and
        /// overlap filters. Shared locations are reported to the live manager.
        /// </summary>
        public void AddMark(IMarkEx poi, bool kartestills, bool suppressrender = true) {
            Mapmark mmposition = new Mapmark { Markex = poi, Visible = !poi.Hidden, IgnoreRtree = suppressrender };

            _mapmarks.Add(mmposition);

            if (poi.IsSharedLocation())
                QvxApp.LiveManager.UpdateSharedMarker(poi);

            // With kartestills set, one property change on the mark recomputes the world position
            // and another on the mark wrapper updates Visible. The handlers capture this Mapmark.
            if (kartestills && poi.Mark is INotifyPropertyChanged) {
                (poi.Mark as INotifyPropertyChanged).PropertyChanged += (s, e) => {
                    if (e.PropertyName != Wj.SJ0.Q903(176916))
                        return;
                    updateLocationWorld(mmposition);
                };
                (poi as INotifyPropertyChanged).PropertyChanged += (s, e) => {
                    if (e.PropertyName != Wj.SJ0.Q903(176940))
                        return;
                    mmposition.Visible = !(s as IMarkEx).Hidden;
                };
            }

            _needVisibleCheck = true;
        }

        /// <summary>
        /// Replaces marks: entries that match an incoming mark by IsSame are removed first, so a
        /// repeated mark appears once. Shared locations skip the overlap filter, and default styles
        /// are applied before the list is published.
        /// </summary>
        public void AddMarks(IMarkEx[] pois) {
            var mmmarks = _mapmarks.SaveList();

            foreach (var poi in pois) {
                var mm = mmmarks.FirstOrDefault(p => p.Markex.IsSame(poi));
                if (mm != null)
                    mmmarks.Remove(mm);
            }

            var toadd = new List<Mapmark>();
            foreach (var poi in pois) {
                Mapmark mmposition = new Mapmark { Markex = poi, Visible = !poi.Hidden, IgnoreRtree = poi.IsSharedLocation() };

                (poi.Mark as IMarkStyle).SetDefaultStyle(false);

                if (poi.IsSharedLocation())
                    QvxApp.LiveManager.UpdateSharedMarker(poi);

                toadd.Add(mmposition);
            }

            if (toadd.Count > 0) {
                mmmarks.AddRange(toadd);
                _mapmarks.Recreate(mmmarks);
            }
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Places a text-only label at a track's label point. The text is the name, unless bit 2 of
        /// Flagstyle is set, and the statistics line when LabelStatsShow is on. Tracks with no
        /// points, or with no text, are skipped.
        /// </summary>
        public void KZN(IMarkEx feat) {
            if (feat.Track.CountPoints == 0)
                return;

            string labels = string.Empty;
            var style = feat.Mark as IMarkStyle;

            if (HelperX.IsFlagNotSet(style.Flagstyle, 2)) {
                HelperX.AddLine(ref labels, feat.Mark.Name);
            }

            if (style.MarkStyleEx.LabelStatsShow) {
                HelperX.AddLine(ref labels, StatsManager.GetLabel(feat));
            }

            if (string.IsNullOrEmpty(labels))
                return;

            Waypoint posiz = new Waypoint {
                Coordinate = feat.Track.LabelPoint(),
                Name = labels
            };
            style.CopyStyleToMark(posiz);
            // Added with kartestills off and suppressrender on, so the label bypasses the overlap
            // filter and gets no change handlers.
            this.AddMark(new WaypointEx(posiz, null), false, true);
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Adds POI marks as hidden, tagged with key so lZo can remove the group. Visible is set
        /// again by the next pass.
        /// </summary>
        public void fZW(IEnumerable<PoiMark> poiMarks, string key = "") {
            foreach (var poi in poiMarks) {
                var Mapmark = new Mapmark { Markex = new WaypointEx(poi, null), Visible = false, Key = key };
                poi.SetDefaultStyle(false);
                Mapmark.Reset();
                _mapmarks.Add(Mapmark);
            }
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Adds a POI with its own icon style and any number of labels. A positive poiid that was
        /// already added is ignored; an id of 0 is never tracked. The locationworld argument is not
        /// stored: the world position is computed from pos on the next pass.
        /// </summary>
        public void FZe(SingleStyle poistyle, List<SingleStyle> labelstyle, List<string> labels, Coordinate pos, Vector3 locationworld, float vmspoifactor, float vmsfontfactor, string info = "", string key = "", bool checkvisibility = true, long poiid = 0) {

            if (poiid > 0) {
                if (_poiIndex.ContainsKey(poiid))
                    return;
                _poiIndex.Add(poiid, true);
            }

            Waypoint tmpWp = new Waypoint { Name = labels.FirstOrDefault(), Coordinate = pos, Info = info };

            Mapmark mmm = new Mapmark { Markex = new WaypointEx(tmpWp, null) { ID = poiid }, Poistyle = poistyle, Labelstyles = labelstyle, Labels = labels, Visible = false, Key = key, VmsPoifactor = vmspoifactor, VmsFontfactor = vmsfontfactor };

            // Label draw orders are lowered to at most one above the icon's. For example, with a
            // POI order of 500, a label at 300 stays and labels at 500 or 700 become 501. The
            // label style objects are changed in place.
            if (poistyle != null && labelstyle != null) {
                foreach (var item in labelstyle) {
                    if (item.Draworder >= poistyle.Draworder)
                        item.Draworder = poistyle.Draworder + 1;
                }
            }

            _mapmarks.Add(mmm);
            // With checkvisibility false the flag is set to false, so no pass runs until another
            // change sets it again.
            _needVisibleCheck = checkvisibility;
        }

        /// <summary>
        /// Single-label form of FZe. A null label style is replaced with
        /// SingleStyle.LabelDontRender, so the label list always has one entry.
        /// </summary>
        public void dZz(SingleStyle singleStyle, SingleStyle modestyle, string label, Coordinate pos, Vector3 locationworld, float vmspoifactor, float vmsfontfactor, string info = "", string key = "", bool checkvisibility = true, long poiid = 0) {
            var labelarray = new List<string>() { label };
            var stylearray = new List<SingleStyle>() { modestyle == null ? SingleStyle.LabelDontRender : modestyle };
            FZe(singleStyle, stylearray, labelarray, pos, locationworld, vmspoifactor, vmsfontfactor, info, key, checkvisibility, poiid);
        }

        /// <summary>
        /// Writes visible marks to an export scene at basemap pixel positions, one element per
        /// texture. POI factor is a percent, so 150 gives scale 1.5. Only marks that already have
        /// textures export anything.
        /// </summary>
        public void Export(IRenderScene target, LocationArea view, MapExportParameter pars) {
            target.SetExportFactors(pars);
            Wj.FbB m_basemap = _mapControl.Layer.Basemap;
            var x = new float[1];
            var y = new float[1];
            float scale = (float)pars.PoiFactor / 100f;
            foreach (var item in _mapmarks.SaveList()) {
                // An internal cursor mark is skipped; marks after it in the list are still
                // exported.
                if (!item.Visible)
                    continue;
                // An internal cursor mark is skipped; marks after it in the list are still
                // exported.
                if (DbHelper.IsInternalCursor(item.Markex.Mark))
                    continue;

                IMark mark = item.Markex.Mark;
                m_basemap.CoordinateToPixel((mark as IMarkPoint).Coordinate, out x[0], out y[0]);
                foreach (Texture texture in item.Textures) {
                    if (texture.Flag == TextureType.IconMarkStyle) {
                        // Mark-style icons are drawn again from the style factory bitmap and
                        // scaled by the POI factor, rather than taken from the GL texture.
                        Wj.ABj bitmap = new Wj.ABj(BitmapConverter.vst(QvxApp.StyleFactory.GetBitmap(mark as IMarkStyle, 0f, string.Empty))).s6K(scale);
                        SingleStyle iconstyle = mark.ToIconStyle(11998, bitmap, 1f);
                        target.AddElement(iconstyle.Draworder, x, y, iconstyle, (string)null, (int[])null, false);
                        continue;
                    }
                    if (texture.Flag == TextureType.IconSingleStylePoi) {
                        target.AddElement(11998, x, y, item.Poistyle, (string)null, (int[])null, false);
                        continue;
                    }
                    if (texture.Flag == TextureType.Label) {
                        SingleStyle labelstyle = mark.ToLabelStyle(11999, 1f);
                        // Label offsets are scaled and truncated, and the vertical sign is
                        // flipped: an OffsetPixel height of -23 at scale 1.5 gives -34.5,
                        // truncated to -34, so Dy becomes 34.
                        labelstyle.Dx = (int)(texture.OffsetPixel.Width * scale);
                        labelstyle.Dy = -(int)(texture.OffsetPixel.Height * scale);
                        target.AddElement(labelstyle.Draworder, x, y, labelstyle, mark.Name, (int[])null, false);
                    }
                }
            }
        }

        /// <summary>
        /// A Location change resets every cached world position to zero, so each is recomputed from
        /// the current world shape. For a waypoint, route waypoint or photo, the matching mark
        /// takes the new object and visibility and drops its textures so they are rebuilt.
        /// </summary>
        public void ApplyChange(object markexchildobj, WhatsChanging wc) {
            if (wc == WhatsChanging.Location) {
                foreach (var mmarkset in _mapmarks.SaveList()) {
                    mmarkset.LocationWorld = Vector3.Zero;
                }
                _needVisibleCheck = true;
                return;
            }

            if (markexchildobj is WaypointEx || markexchildobj is RouteWaypointEx || markexchildobj is PhotoEx) {
                IMarkEx markex = markexchildobj as IMarkEx;
                foreach (Mapmark mark in _mapmarks.SaveList()) {
                    if (mark.Markex.IsSame(markex)) {
                        mark.Markex = markex;
                        mark.Visible = !markex.Hidden;
                        releaseTextures(mark);
                        mark.Reset();
                        break;
                    }
                }
            }

            _needVisibleCheck = true;
        }

        /// <summary>
        /// Stores the new viewport and marks the visibles as dirty; the other arguments are not
        /// used.
        /// </summary>
        public void PrepareForView(IRenderObject o, Wj.qwJ view, bool suppressrender) {
            _vpRect = view;
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Loads the GPU texture for one item on first draw. Labels are made from their rendered
        /// bitmap. Icons come from TextureCache, and their pixel size is set from the returned
        /// image size times VmsPoifactor and RenderScaleFactor.
        /// </summary>
        private void loadTexture(Texture item) {
            float factor = item.mm.VmsPoifactor * QvxApp.Settings.Maps.RenderScaleFactor;

            switch (item.Flag) {
                case TextureType.Label:
                    item.Id = item.GetLabelBitmap().u6i(true, item.Rotate);
                    break;

                case TextureType.IconMarkStyle:
                    item.Id = TextureCache.GetImageForSvg(item.mm.Markex.Mark as IMarkStyle, _mapControl.UniqueId, out Eto.Drawing.SizeF marksize);
                    item.SizePixel = new SizeF(marksize.Width * factor, marksize.Height * factor);
                    break;

                case TextureType.IconSingleStylePoi:
                    // SVG images are requested at the width already worked out in
                    // createTexturesSingleStyle and keep that size. Raster images use the style
                    // Size, or 0 when the Size is 0, and take their size from the image returned.
                    if (item.mm.Poistyle.ImageSrc.IsSvgFile()) {
                        item.Id = TextureCache.GetImage(item.mm.Poistyle, _mapControl.UniqueId, (int)item.SizePixel.Width, out Eto.Drawing.SizeF _);
                    }
                    else if (item.mm.Poistyle.Size != 0f) {
                        item.Id = TextureCache.GetImage(item.mm.Poistyle, _mapControl.UniqueId, (int)item.mm.Poistyle.Size, out Eto.Drawing.SizeF imagesize);
                        item.SizePixel = new SizeF(imagesize.Width * factor, imagesize.Height * factor);
                    }
                    else {
                        item.Id = TextureCache.GetImage(item.mm.Poistyle, _mapControl.UniqueId, 0, out Eto.Drawing.SizeF defaultsize);
                        item.SizePixel = new SizeF(defaultsize.Width * factor, defaultsize.Height * factor);
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the current render list. Hidden or suspended renderers, and renderers with no
        /// marks, draw nothing. Depth testing is off while drawing, so marks are never hidden
        /// behind terrain or geometry.
        /// </summary>
        public void Render(List<Tuple<string, object>> shader_params) {
            if (Hidden || Suspended || Count == 0)
                return;

            Py9();

            // Three uniforms are given zero defaults before SetUniforms; they are set again for
            // each texture in the loop below.
            shader_params.Add(new Tuple<string, object>(Wj.SJ0.Q903(19364), Vector3.Zero));
            shader_params.Add(new Tuple<string, object>(Wj.SJ0.Q903(19392), Vector2.Zero));
            shader_params.Add(new Tuple<string, object>(Wj.SJ0.Q903(19422), Vector2.Zero));

            _shader.SetUniforms(shader_params);

            GL.Disable(EnableCap.DepthTest);
            _vertexArray.Bind();

            // Starts a background pass when needed; this frame still draws the list from the last
            // finished pass.
            _updateVisibles();

            int lastid = 0;
            SizeF size = SizeF.Empty;
            SizeF offset = SizeF.Empty;
            foreach (var item in _texturesForRender.SaveList()) {
                if (item.IsMmHidden)
                    continue;

                // Textures load lazily here on the render thread, so the GL calls happen where the
                // GL context is current.
                if (item.Id == 0) {
                    loadTexture(item);
                }
                HelperOGL.BindTexture(item.Id, ref lastid);

                _shader.SetUniform(Wj.SJ0.Q903(19364), (object)(item.mm.LocationWorld - _mapControl.WorldShape.Offset));

                // Icons follow the mark's course and labels follow 90 degrees plus their Angle,
                // each relative to the view direction; any other texture gets 0. Textures that do
                // not rotate use the identity matrix.
                if (item.Rotate) {
                    var id = item.Flag == TextureType.IconMarkStyle
                                 ? (item.mm.Markex.Mark as IMarkPoint).Course - _mapControl.ViewDirection
                                 : item.Flag == TextureType.Label ? 90 + item.Angle - _mapControl.ViewDirection : 0;
                    Matrix2 mat = HelperOGL.Rotate(id, item.SizePixel);

                    _shader.SetUniform(Wj.SJ0.Q903(19456), (object)mat);
                }
                else
                    _shader.SetUniform(Wj.SJ0.Q903(19456), (object)new Matrix2(1, 0, 0, 1));

                const int HighDpiSupport = 2;
                // The size uniform is sent only when it differs from the last texture's. Pixels
                // are turned into shader units as size / viewport * 2; for example a 32 px icon in
                // an 800 px viewport gives 0.08.
                if (!size.Equals(item.SizePixel)) {
                    _shader.SetUniform(Wj.SJ0.Q903(19392), (object)new Vector2(item.SizePixel.Width / _vpRect.Width * HighDpiSupport,
                                                                          item.SizePixel.Height / _vpRect.La8() * HighDpiSupport));
                    size = item.SizePixel;
                }

                // The offset uniform follows the same change check and conversion as the size.
                if (!offset.Equals(item.OffsetPixel)) {
                    _shader.SetUniform(Wj.SJ0.Q903(19422), (object)new Vector2(item.OffsetPixel.Width / _vpRect.Width * HighDpiSupport,
                                                                          item.OffsetPixel.Height / _vpRect.La8() * HighDpiSupport));
                    offset = item.OffsetPixel;
                }
                _vertexBuffer.Render();
            }

            // restore GL state
            _vertexArray.UnBind();
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Enable(EnableCap.DepthTest);
        }

        /// <summary>
        /// Releases GPU resources for every mark's textures and empties the mark list, the poi
        /// index and the render list. It also makes the renderer visible again.
        /// </summary>
        public void Clear() {
            foreach (var mapmark in _mapmarks) {
                foreach (var texture in mapmark.Textures)
                    _mapControl.ReleaseGlResource(texture);
            }
            _mapmarks.Clear();
            _poiIndex.Clear();
            _texturesForRender.Clear();
            Hidden = false;
        }

        public int Count {
            get {
                return _mapmarks.Count;
            }
        }

        public int CountTexturesForRender {
            get {
                return _texturesForRender.Count;
            }
        }

        /// <summary>
        /// Drops and resets the textures of every mark, so each one is rebuilt, and loaded again on
        /// first draw.
        /// </summary>
        public void dyF() {
            foreach (var u in _mapmarks) {
                releaseTextures(u);
                u.Reset();
            }
            _needVisibleCheck = true;
        }

        /// <summary>
        /// Frees the mark's GPU textures; they leave the render list too, so Render does not load
        /// them again.
        /// </summary>
        private void releaseTextures(Mapmark mm) {
            // Freed textures leave the render list too, so Render does not load them again.
            foreach (var texture in mm.Textures) {
                _texturesForRender.Remove(texture);
                _mapControl.ReleaseGlResource(texture);
            }
        }

        /// <summary>
        /// Removes the first texture of the given kind. When there is none, Find returns null and
        /// the Remove call changes nothing.
        /// </summary>
        protected void RemoveTexture(Mapmark Mapmark, TextureType textureType) {
            var texture = Mapmark.Textures.Find(t => t.Flag == textureType);
            Mapmark.Textures.Remove(texture);
        }

        /// <summary>
        /// Clear releases the textures; the vertex array is released separately when it exists.
        /// </summary>
        public void Dispose() {
            Clear();

            if (_vertexArray != null)
                _mapControl.ReleaseGlResource(_vertexArray);
        }

        public Vector3 Location { get => _location; set => _location = value; }
        public Vector4 Rotation { get => _rotation; set => _rotation = value; }
        public Vector3 Size { get => _size; set => _size = value; }

        public void Render(Matrix4 projection_matrix, Matrix4 view_matrix) {
        }

        public bool IsMouseOver { get => _isMouseOver; set => _isMouseOver = value; }
        public bool IsChanging { get => _isChanging; set => _isChanging = value; }
        public bool Selected { get => _selected; set => _selected = value; }
        public bool Hidden { get => _hidden; set => _hidden = value; }
        public bool RenderLast { get => _renderLast; set => _renderLast = value; }
        public string Key { get => _key; set => _key = value; }
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// A redraw is requested only when the value actually changes, so setting the same value
        /// does nothing.
        /// </summary>
        public bool Suspended {
            get {
                return _suspended;
            }

            set {
                if (_suspended == value)
                    return;

                _suspended = value;

                _mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
            }
        }
    }
}
