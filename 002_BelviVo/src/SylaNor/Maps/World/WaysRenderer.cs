/*
 * Draws map polylines ("ways") with OpenGL as a render object. The add methods turn segments,
 * marks or lat/lon lines into vertex arrays. Each array is wrapped, with its color, width, draw
 * order and id, in a Way kept in a concurrent bag, and the list is flagged for re-sorting. Before
 * drawing, Ayr fetches the two shaders and rebuilds a copy of the list sorted by draw order.
 * Render then creates GPU arrays lazily, skips hidden, zero-width or off-view ways, and widens
 * hovered or selected ones. PrepareForView recomputes visibility and stores the viewport rectangle
 * that later additions are tested against.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Qmv;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using LanraVia.Geo;
namespace SylaNor.Maps.World
{
    public class WaysRenderer : IRenderObject
    {
        /// <summary>
        /// Plain shader for solid ways drawn from adjacency line arrays; Ayr fetches it lazily.
        /// </summary>
        ShaderProgram _shader;
        /// <summary>
        /// Shader for dashed ways, which are drawn from plain line arrays and sized with
        /// GL.LineWidth.
        /// </summary>
        ShaderProgram _shaderDashed;
        IMapControlQvx1 _mapControl;
        /// <summary>
        /// Last viewport rectangle passed to PrepareForView. Ways added later test their bounding
        /// box against it, or against the default value before the first call.
        /// </summary>
        Wj.qwJ _viewportRect;
        /// <summary>
        /// Used as a set of line ids added through IyT; the stored byte is always 0.
        /// </summary>
        ConcurrentDictionary<long, byte> _index;
        /// <summary>
        /// _ways accepts additions from any thread, while _sortedWays is the copy Render walks,
        /// rebuilt by Ayr.
        /// </summary>
        ConcurrentBag<Way> _ways = new ConcurrentBag<Way>(); List<Way> _sortedWays;
        /// <summary>
        /// Set by every add method so the next Ayr re-sorts.
        /// </summary>
        bool _needsort;
        public WaysRenderer(IMapControlQvx1 map)
        {
            _mapControl = map;
            _index = new ConcurrentDictionary<long, byte>();
        }
        float layerFactor = 1;
        /// <summary>
        /// Only Render reads this, as a multiplier on every way's width.
        /// </summary>
        public float LayerFactor { private get { return layerFactor; } set { layerFactor = value; } }

        public bool Gyd(long id)
        {
            return _index.ContainsKey(id);
        }
        /// <summary>
        /// Counts only ways currently inside the view and sums their pointscount. For ways from
        /// AddWay or gyP, that value is a segment count.
        /// </summary>
        public string Statistics
        {
            get
            {
                var entitiescount = 0;
                using (var wenum = _ways.GetEnumerator())
                {
                    while (wenum.MoveNext())
                    {
                        var w = wenum.Current;
                        if (w.outsideview)
                            continue;
                        entitiescount++;
                    }
                }
                var pointscount = 0;
                using (var wenum = _ways.GetEnumerator())
                {
                    while (wenum.MoveNext())
                    {
                        var w = wenum.Current;
                        if (w.outsideview)
                            continue;
                        pointscount += w.pointscount;
                    }
                }
                return $"Ways:{entitiescount}, Points:{pointscount}";
            }
        }
        /// <summary>
        /// Restyles an existing way in place: its color, its width (style size converted to pixels,
        /// times factor) and its draw order. Only the first way with the entity's id changes,
        /// although IyT can store several ways under one id, one per style. If no way matches,
        /// nothing happens.
        /// </summary>
        public void jys(DrawingEntity i, float factor = 1, int draworder = 0)
        {
            var l = _ways.FirstOrDefault(w => w.id == i.Id);
            if (l != null)
            {
                var ms = (IMarkStyle)i;
                l.col = HelperOGL.ToColor4(ms.Color1).ToVector4();
                l.width = (ms.Size1.StyleSizeToLinePixel()) * factor;
                l.draworder = draworder;
                return;
            }
        }
        public void iy6(DrawingEntity i, float factor = 1, int draworder = 0)
        {
            // Builds adjacency lines from the entity's full segment geometry, the form the plain
            // shader draws with u_thickness.
            var va = OTK.VboGeometries.Polylines.CreateAdjacencyLines(i.SegmentFullGeometrie().AsSegments(), _mapControl.WorldShape);

            var l = (IMarkStyle)i;
            var w = new Way
            {
                col = HelperOGL.ToColor4(l.Color1).ToVector4(),
                width = (l.Size1.StyleSizeToLinePixel()) * factor,
                va = va,
                draworder = draworder,
                id = i.Id,
                pointscount = (i.Segment as List<IMarkPoint>).Count,
                outsideview = va.BoundingBox.IsBoundingBoxOutsideViewPort(_mapControl, _viewportRect),
            };
            _ways.Add(w);
            _needsort = true;
        }
        public void AddWay(Segments segments, SingleStyle style, float factor = 1, long id = 0 )
        {
            // An id of 0 is replaced by the hash code of the segments collection.
            if (id == 0)
                id = segments.GetHashCode();
            var va = OTK.VboGeometries.Polylines.CreateAdjacencyLines(segments, _mapControl.WorldShape);

            var w = new Way
            {
                col = HelperOGL.ToColor4(style.Color).ToVector4(),
                width = (style.Size) * factor,
                va = va,
                draworder = style.Draworder,
                id = id,
                pointscount = (segments as List<Segment>).Count,
                outsideview = va.BoundingBox.IsBoundingBoxOutsideViewPort(_mapControl, _viewportRect),
            };
            _ways.Add(w);
            _needsort = true;
            return;
        }
        public void gyP(Segment segment, SingleStyle style, float factor = 1, long id = 0)
        {
            // Wraps the single segment in a new Segments collection and passes it to AddWay.
            AddWay(new Segments() { segment }, style, factor, id);
        }
        /// <summary>
        /// Builds a Line with a fresh random id and a one-style list, then hands both to IyT.
        /// </summary>
        public void Vyk(ListLatLon latlons, SingleStyle style, float factor = 1)
        {
            // 1 je původní šířka
            var li = new Line { LatLons = latlons, Id = DbExtensions.NewRandomID };
            var styles = new List<SingleStyle>() { style };
            IyT(li, styles, factor:factor);
        }
        /// <summary>
        /// Adds one way per style, all sharing the line's id. At most two vertex arrays are built
        /// per call and then shared: a plain line array for styles with dashes and an adjacency
        /// array for solid ones. For example, three solid styles and one dashed style give four
        /// ways but only two arrays.
        /// </summary>
        public void IyT( Line li, List<SingleStyle> styles, float factor)
        {
            IVertexArray vaf = null;
            IVertexArray vad = null;

            foreach (var styleandidx in styles)
            {
                var w = new Way
                {
                    col = HelperOGL.ToColor4(styleandidx.Color).ToVector4(),
                    width = (styleandidx.Size) * factor,
                    draworder = styleandidx.Draworder,
                    id = li.Id,
                    pointscount = li.LatLons.Count,
                };

                if (styleandidx.Dashes != null)
                {
                    // Built on the first dashed style only; later dashed styles reuse it.
                    if (vad == null)
                        vad = OTK.VboGeometries.Polylines.CreateLinesFromLine(li, _mapControl.WorldShape);
                    w.va = vad;
                    w.dashes = styleandidx.Dashes;
                } else
                {
                    if (vaf == null)
                        vaf = OTK.VboGeometries.Polylines.CreateAdjacencyLinesFromLine(li, _mapControl.WorldShape);
                    w.va = vaf;
                }
                w.outsideview = w.va.BoundingBox.IsBoundingBoxOutsideViewPort(_mapControl, _viewportRect);
                _ways.Add(w);
            }
            _needsort = true;
            // Only ways added through IyT are recorded in the index, so Gyd reports false for ways
            // added by iy6, AddWay or gyP.
            _index.TryAdd(li.Id, 0);
        }
        /// <summary>
        /// Clears all ways by releasing each vertex array through the map control and replacing the
        /// bag and the index with empty ones. It also makes the renderer visible again.
        /// </summary>
        public void Iyi()
        {
            using (var wenum = _ways.GetEnumerator())
            {
                while (wenum.MoveNext())
                {
                    var w = wenum.Current;
                    _mapControl.ReleaseGlResource(w.va);
                }
            }
            _ways = new ConcurrentBag<Way>();
            _index = new ConcurrentDictionary<long, byte>();
            Hidden = false;
        }
        /// <summary>
        /// Makes every way draw regardless of position until the next PrepareForView recomputes the
        /// flags.
        /// </summary>
        public void MarkAllInView()
        {
            using (var wenum = _ways.GetEnumerator())
            {
                while (wenum.MoveNext())
                {
                    wenum.Current.outsideview = false;
                }
            }
        }
        /// <summary>
        /// Recomputes each way's visibility from its vertex array's bounding box, then keeps the
        /// rectangle for ways added afterwards.
        /// </summary>
        public void PrepareForView(IRenderObject render, Wj.qwJ viewportRect, bool outside)
        {
            using (var wenum = _ways.GetEnumerator())
            {
                while (wenum.MoveNext())
                {
                    var w = wenum.Current;
                    w.outsideview = w.va.BoundingBox.IsBoundingBoxOutsideViewPort(_mapControl, viewportRect);

                }
            }
            _viewportRect = viewportRect;
        }
        /// <summary>
        /// Runs at the start of each Render. Both shaders must exist before Render calls
        /// CreateArray on a new way, and the sorted list is rebuilt from the bag whenever an add
        /// has happened since the last build.
        /// </summary>
        void Ayr()
        {
            if (_shader == null)
            {
                _shader = ShaderCache.Get(
                    _mapControl.UniqueId,
                    typeof(ShaderPolylinesUni));
            }
            if (_shaderDashed == null)
            {
                _shaderDashed = ShaderCache.Get(
                    _mapControl.UniqueId,
                    typeof(ShaderDashedLinePlain));
            }
            if (_sortedWays == null || _needsort)
            {
                _sortedWays = _ways.ToList();
                // Lower draworder values draw first, so higher ones paint over them. List.Sort is
                // not stable, so ways with equal draworder have no fixed relative order.
                _sortedWays.Sort((a, b) => a.draworder.CompareTo(b.draworder));
                _needsort = false;
            }
        }
        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (Hidden)
                return;

            Ayr();
            // Hovering the layer widens all of its ways, but only while no way is selected.
            var highlighted = IsMouseOver && _isHighlight == 0;

            var lst1 = new Tuple<string, object>("offset", _mapControl.WorldShape.Offset);
            var lst2 = new Tuple<string, object>("u_dmin", 0.5f);

            // With depth testing off, overlap is decided purely by draw order. Both states are
            // reset after the loop.
            GL.Disable(EnableCap.DepthTest);
            GL.Enable(EnableCap.Multisample);
            foreach (var w in _sortedWays)
            {
                // A disposed array ends the whole loop, so no later way in draw order is drawn
                // this frame.
                if (w.va.IsDisposed)
                    break;
                if (w.width == 0)
                    continue;
                if (w.outsideview)
                    continue;
                // GPU arrays are created on first draw with the shader matching the way's kind.
                // The way is then marked ready so this happens only once.
                if (!w.ready)
                {
                    w.va.CreateArray(w.HasDashes ? _shaderDashed : _shader);
                    w.ready = true;
                }

                // A selected way's width is multiplied by 1.5. For example, width 2 with
                // layerFactor 1 and no hover draws at 3.
                var highlight = _isHighlight == w.id ? 1.5f : 1;

                var h2 = highlighted ? 1.5f : 1;
                var width = w.width * layerFactor * h2 * highlight;


                // Dashed ways take dash and gap lengths from the first two entries of dashes and
                // set their width via GL.LineWidth. Solid ways instead pass the width as the
                // u_thickness uniform, along with offset and u_dmin.
                if (w.HasDashes)
                {
                    _shaderDashed.SetUniforms(shader_params, lst1);
                    _shaderDashed.SetUniform("u_resolution", _mapControl.ViewportSize);
                    _shaderDashed.SetUniform("u_dashsize", w.dashes[0]);
                    _shaderDashed.SetUniform("u_gapsize", w.dashes[1]);
                    _shaderDashed.SetUniform("u_color", w.col);
                    GL.LineWidth(width);
                }
                else
                {
                    _shader.SetUniforms(shader_params, lst1, lst2);
                    _shader.SetUniform("u_color", w.col);
                    _shader.SetUniform("u_thickness", width);
                }

                w.va.Render();
            }
            GL.Enable(EnableCap.DepthTest);
            GL.Disable(EnableCap.Multisample);
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// Never reports hits and leaves items unchanged.
        /// </summary>
        public bool HitTest(Vector3 openTKposition, Coordinate worldposition, ref List<object> items)
        {
            return false;
        }
        long _isHighlight;
        /// <summary>
        /// On selection, stores the selected entity's WaysId, which Render compares with each way's
        /// id. A Selected change is ignored if the item's Selected flag is not set. Deselection
        /// resets the value to 0, so no way is highlighted.
        /// </summary>
        public void ApplyChange(object item, WhatsChanging wchg)
        {
            if (wchg == WhatsChanging.Selected)
            {
                if (HelperX.IsFlagNotSet((item as IMark).Flags, (int)Flags.Selected))
                    return;
                _isHighlight = (item as DrawingEntity).WaysId;
            }
            else
            if (wchg == WhatsChanging.Deselected)
                _isHighlight = 0;
        }
        public Vector3 Size { get; set; }
        public bool Hidden { get; set; }

        public bool RenderLast { get; set; }

        public bool IsMouseOver { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// One drawable polyline with its style and view state. Its vertex array may be shared with
        /// other ways from the same IyT call.
        /// </summary>
        class Way : IRenderEntity
        {
            internal IVertexArray va;
            internal Vector4 col;
            internal float width;
            /// <summary>
            /// Set by Render once the vertex array has been created on the GPU.
            /// </summary>
            internal bool ready;
            internal int draworder;
            internal long id;
            internal int pointscount;
            internal bool outsideview;
            internal int[] dashes;

            /// <summary>
            /// True only with at least two entries, since Render reads dashes[0] and dashes[1].
            /// </summary>
            internal bool HasDashes
            {
                get
                {
                    if (dashes == null)
                        return false;
                    return dashes.Length >= 2;
                }
            }

            public override string ToString()
            {
                return string.Format("{0} {1}", draworder, id);
            }
        }
    }
}
