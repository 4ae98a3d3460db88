/*
 * Draws a route or track mark as a line on the OpenGL map, along with optional arrow, break and
 * waypoint sub-renderers that the mark's style flags switch on. ApplyChange builds a new vertex
 * array from the mark's segments and keeps it as pending. CalculateVisibleBoundingBox tests the
 * pending array, or else the current one, against the viewport. Render then adopts the pending
 * array through PrepareRender, sets uniforms and draws. Depth testing is switched off while the
 * line and its sub-renderers draw, and switched back on afterwards.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Navi;
using Wj;

namespace SylaNor.Maps.Scene
{

    public class PolylineRenderer : IRenderObject
    {
        /// <summary>
        /// Array currently drawn. PrepareRender disposes it when a pending array replaces it, and
        /// Dispose hands it back through the map control.
        /// </summary>
        private IVertexArray _vertexArray;

        /// <summary>
        /// Pending array from ApplyChange, waiting for the next Render to adopt it. It is set back
        /// to null once adopted.
        /// </summary>
        private IVertexArray _newVA;
        private ShaderProgram _shader;
        private IMapControlQvx1 _mapControl;


        private IMarkStyle _style;
        /// <summary>
        /// Set by the visibility test. ApplyChange resets it to false, so new geometry is drawn
        /// until the next test runs.
        /// </summary>
        private bool _isOutside;

        /// <summary>
        /// Chooses the drawing path in Render: one lineWidth uniform for coloured segments,
        /// otherwise the dashed or outlined helpers.
        /// </summary>
        private bool _segmentedColors;
        private bool _isDashed;
        private Wj.qwJ _viewportRect;

        private ArrowsRenderer _arrowsRenderer;
        private DotsRenderer _dotsRenderer;
        private BreaksRenderer _breaksRenderer;
        private bool _needFullsegments;
        private Vector3 _size;
        private bool _hidden;
        private bool _renderLast;
        private bool _isMouseOver;
        private string _name;

        public PolylineRenderer(IMapControlQvx1 mapControl)
        {
            _mapControl = mapControl;
        }

        /// <summary>
        /// Takes an IMarkEx wrapper and returns without building anything unless the wrapped mark
        /// is a Track or a Route. _style is taken from the mark before that check.
        /// </summary>
        public void ApplyChange(object rmark, WhatsChanging whatsChanging)
        {
            IMark mark = (rmark as IMarkEx)?.Mark;
            Segments segments;

            _style = mark as IMarkStyle;

            // The cast to TrackEx or RouteEx depends on the wrapper type matching the mark type.
            if (mark is Track)
                segments = ((TrackEx)rmark).Track;
            else if (mark is Route)
                segments = ((RouteEx)rmark).Track;
            else
                return;

            // A geometry change of a route is treated as a navigated route: the line is cut to
            // start one point before the next target index, limited by the map's diagonal in
            // meters. A track keeps its whole line.
            if (whatsChanging == WhatsChanging.Geometry && rmark is RouteEx)
            {
                var navi = ((RouteEx)rmark).Navi;
                var naviStatus = navi.Status;

                var t = _mapControl.CurrentMapDetail.DiagonalInMeter;
                // With NextTrpIndex 5, the line is cut starting at index 4, so the segment leading
                // to the next target stays visible.
                segments = (Segments)segments.ClipSegment(naviStatus.NextTrpIndex - 1, t);
            }

            // Each sub-renderer is created the first time its flag is present. When the flag is
            // absent it is disposed and set to null, so the null-conditional calls elsewhere skip
            // it.
            var flagStyle = (EnumsConsts.eFlagsStyle)_style.Flagstyle;

            // subelements
            if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.ArrowsForward))
            {
                if (_arrowsRenderer == null)
                    _arrowsRenderer = new ArrowsRenderer(_mapControl);
                _arrowsRenderer.HandleWorldPropertyChange(new List<object>{segments, _style},whatsChanging);
            }
            else
            {
                _arrowsRenderer?.Dispose();
                _arrowsRenderer = null;
            }

            if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.Breaks))
            {
                if (_breaksRenderer == null)
                    _breaksRenderer = new BreaksRenderer(_mapControl);
                _breaksRenderer.Receive(new List<object> { segments,_style }, whatsChanging);
            }
            else
            {
                _breaksRenderer?.Dispose();
                _breaksRenderer = null;
            }

            if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.WayPoints))
            {
                if (_dotsRenderer == null)
                    _dotsRenderer = new DotsRenderer(_mapControl);
                _dotsRenderer.OnFrontendChange(new List<object> { segments, _style }, whatsChanging);
            }
            else
            {
                _dotsRenderer?.Dispose();
                _dotsRenderer = null;
            }


            ISegmentColors segmentColors = null;

            _isDashed = false;

            // The first matching flag wins, in this order: Track, YellowJam, Dashed, segment
            // colours, then plain adjacency lines. A style with both Track and Dashed set
            // therefore gets a line strip, and _isDashed stays false.
            if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.Track))
            {
                _newVA = OTK.VboGeometries.Polylines.CreateLineStrip(segments, _mapControl.WorldShape, false);
            }
            else if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.YellowJam))
            {
                _newVA = OTK.VboGeometries.Polylines.CreateLineStrip(segments, _mapControl.WorldShape, true);
            }
            else if (flagStyle.HasFlag(EnumsConsts.eFlagsStyle.Dashed))
            {
                _isDashed = true;
                _newVA = OTK.VboGeometries.Polylines.CreateLines(segments, _mapControl.WorldShape);
            }
            else if ((_segmentedColors =  SegmentColors.Create(mark, segments, 
                true, ref segmentColors)))
            {
                _newVA = OTK.VboGeometries.Polylines.CreateColouredAdjacencyLines(segments, _mapControl.WorldShape,
                    segmentColors);
            }
            else
            {
                _newVA = OTK.VboGeometries.Polylines.CreateAdjacencyLines(segments, _mapControl.WorldShape);
            }

            _isOutside = false;

            // Asks for a frame so Render runs and adopts the pending array.
            _mapControl.RequestRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
        }

        /// <summary>
        /// When there is no array yet, it returns before the sub-renderers are told about the new
        /// viewport.
        /// </summary>
        public void CalculateVisibleBoundingBox(IRenderObject visibleObject, Wj.qwJ rect, bool mouseOver)
        {
            _viewportRect = rect;

            // this is a bounding box optimization called
            // "early z clipping"
            // since we have a bounding box for all the points 
            // we can cleary mark the whole polyline as invisible
            // and skip GPU calls and interpolation
            var va = _newVA ?? _vertexArray;

            if (va == null)
                return;

            // True when the array's whole bounding box lies outside the viewport rectangle.
            _isOutside = va.BoundingBox.IsBoundingBoxOutsideViewPort(_mapControl, rect);

            _arrowsRenderer?.RenderStateChanged(visibleObject, rect, mouseOver);
            _dotsRenderer?.OnRender(visibleObject, rect, mouseOver);
            _breaksRenderer?.UpdateNow(visibleObject, rect, mouseOver);
        }

        /// <summary>
        /// Interface entry point that forwards to CalculateVisibleBoundingBox.
        /// </summary>
        void IRenderObject.PrepareForView(IRenderObject parent, Wj.qwJ viewport, bool data) => CalculateVisibleBoundingBox(parent, viewport, data);

        /// <summary>
        /// Returns false only when neither a pending nor a current array exists. Each call also
        /// fetches the shader for this map control and the array's shader type.
        /// </summary>
        private bool PrepareRender()
        {

            if (_newVA != null)
            {
                _shader = ShaderCache.Get(_mapControl.UniqueId, _newVA.IShaderType);
                // The old array is disposed before the new one takes its place, so only one is
                // held afterwards.
                _vertexArray?.Dispose();
                _vertexArray = _newVA;
                // The new array's attribute layout is built for its shader as part of the swap; it is
                // drawn only by Render, after the uniforms for this frame are set.
                _vertexArray.CreateArray(_shader);
                _newVA = null;
                return true;
            }

            if (_vertexArray == null)
                return false;

            _shader = ShaderCache.Get(_mapControl.UniqueId, _vertexArray.IShaderType);

            return true;
        }
        

        /// <summary>
        /// PrepareRender runs before the outside check. A pending array is therefore adopted, and
        /// the old one disposed, even while the line is off screen.
        /// </summary>
        public void Render(List<Tuple<string, object>> shader_params)
        {
            if(_hidden)
                return;

            if (!PrepareRender())
                return;

            // An off-screen line also skips its arrows, dots and breaks for this frame.
            if (_isOutside)
                return;

            // Hovering widens the line by half; for example, a 4-pixel line becomes 6 pixels.
            var thickness = IsMouseOver ? 1.5f : 1.0f; // increase thickness if mouse over
            var tUniform_mapOffset = new Tuple<string, object>("mapOffset", 
                _mapControl.WorldShape.Offset);
            var tUniform_zDepth = new Tuple<string, object>("zDepth", 0.5f);
            // The map offset and a fixed depth of 0.5 are set along with the caller's parameters
            // before any drawing.
            _shader.SetUniforms(shader_params, tUniform_mapOffset,tUniform_zDepth);

            GL.Disable(EnableCap.DepthTest);

            if (_segmentedColors)
            {
                // if width is also set in the shader, it will override
                float lineWidth = _style.Size1.StyleSizeToLinePixel() * QvxApp.Settings.Maps.RenderScaleFactor * thickness;

                if (lineWidth > 0)
                {
                    _shader.SetUniform("lineWidth", lineWidth);
                    _vertexArray.Render();
                }
            }
            else
            {
                if (_isDashed)
                {
                    // Dashed lines get the viewport size as well.
                    OTK.VboGeometries.Polylines.RenderLine(_shader, _vertexArray, _style, thickness,
                        _mapControl.ViewportSize);
                }
                else
                {
                    // The non-dashed, uncoloured path draws the line through the outline helper.
                    OTK.VboGeometries.Polylines.RenderOutlined(_shader, _vertexArray, _style, thickness, 4f);
                }
            }

            _arrowsRenderer?.Render(shader_params);
            _dotsRenderer?.Render(shader_params);
            _breaksRenderer?.Render(shader_params);
            // Restored here so render objects drawn after this one still get depth testing.
            GL.Enable(EnableCap.DepthTest);
        }

        

        /// <summary>
        /// The current array is handed back through the map control rather than disposed here. The
        /// sub-renderers are disposed directly.
        /// </summary>
        public void Dispose()
        {
            _arrowsRenderer?.Dispose();
            _dotsRenderer?.Dispose();
            _breaksRenderer?.Dispose();
            if (_vertexArray != null)
                _mapControl.ReleaseGlResource(_vertexArray);
        }

        /// <summary>
        /// No hit data is produced; the method always returns false.
        /// </summary>
        public bool GetRandomPixel(Vector3 global, Coordinate randomCoord, ref List<object> experiences)
        {
            return false;
        }

        /// <summary>
        /// Plain backing-field properties. Render reads Hidden and IsMouseOver, while Size,
        /// RenderLast and Name are only stored here.
        /// </summary>
        public Vector3 Size { get => _size; set => _size = value; }
        public bool Hidden { get => _hidden; set => _hidden = value; }
        public bool RenderLast { get => _renderLast; set => _renderLast = value; }
        public bool IsMouseOver { get => _isMouseOver; set => _isMouseOver = value; }
        public string Name { get => _name; set => _name = value; }
    }
}
