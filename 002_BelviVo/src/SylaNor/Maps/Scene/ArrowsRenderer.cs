/*
 * Draws a set of segments as outlined polylines on a map control, after cutting them into
 * sub-segments whose length follows the current map resolution. HandleWorldPropertyChange takes
 * the segments and a style from its sender, and DoInvalidate builds a pending vertex array from
 * them. RenderStateChanged rebuilds that array when the degrees-per-pixel resolution changes.
 * Render calls Prepare, which swaps in the pending array and fetches the shader before drawing.
 */
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Draw the given 3D objects as arrows
    /// </summary>
    public class ArrowsRenderer : IRenderObject
    {
        IMapControlQvx1 _mapControl;
        Segments _segments;
        OTK.IVertexArray _vertexArray;
        OTK.IVertexArray _newVA;
        OTK.ShaderProgram _shader;
        IMarkStyle _style;
        double _resolutionDP;
        /// <summary>
        /// Target sub-segment length in pixels; every property change sets it to 100 or 150 before
        /// the first build.
        /// </summary>
        int _pixel = 200;

        public ArrowsRenderer(IMapControlQvx1 imc)
        {
            _mapControl = imc;
        }
        public void HandleWorldPropertyChange(object sender, WhatsChanging wc)
        {
            List<object> points;
            IMarkStyle line, x;
            // The sender must be a list holding the Segments at index 0 and a mark style at index
            // 1.
            points = sender as List<object>;
            _segments = points[0] as Segments;
            line = points[1] as IMarkStyle;
            x = (line.MarkStyleEx as MarkStyleEx).GetExtraStyle(line);

            _style = new MarkStyle(x);
            _style.Size1 = _style.Size1 * 5;
            _pixel = wc == WhatsChanging.PointsSelected ? 100 : 150;
            DoInvalidate();
        }
        public void RenderStateChanged(IRenderObject _this, Wj.qwJ _currentProjection, bool projectionChanged)
        {
            // Nothing is built before the first property change, and comparing with the stored
            // resolution skips a rebuild when zoom is unchanged.
            if (_segments != null && _resolutionDP != _mapControl.ResolutionDegreePerPixel)
                DoInvalidate();
        }
        void DoInvalidate()
        {
            // For example, at 0.001 degrees per pixel and _pixel 100, segments are split into
            // pieces of 0.1 degree.
            double dp = _mapControl.ResolutionDegreePerPixel * _pixel;
            List<Tuple<Coordinate, Coordinate>> subSegments = new List<Tuple<Coordinate, Coordinate>>();
            foreach (var seg in _segments)
            {
                subSegments.AddRange(seg.SubDivideDegree(dp));
            }
            // Only the geometry is built here; its GL array is created in Prepare once a shader is
            // known.
            _newVA = OTK.VboGeometries.Polylines.CreateLines(subSegments, _mapControl.WorldShape);// polylines in gps coords
            _resolutionDP = _mapControl.ResolutionDegreePerPixel;
        }
        bool Prepare()
        {
            // A pending array replaces the current one, which is disposed first.
            if (_newVA != null)
            {
                _shader = (OTK.ShaderProgram)OTK.ShaderCache.Get(_mapControl.UniqueId, _newVA.IShaderType);

                if (_vertexArray != null)
                    _vertexArray.Dispose();
                _vertexArray = _newVA;
                _vertexArray.CreateArray(_shader);
                _newVA = null;
                return true;
            }
            if (_vertexArray != null)
            {
                _shader = (OTK.ShaderProgram)OTK.ShaderCache.Get(_mapControl.UniqueId, _vertexArray.IShaderType);
            }
            else
                return false;

            return true;
        }
        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (!Prepare())
                return;

            List<Tuple<string, object>> extra = new List<Tuple<string, object>>();
            extra.Add(new Tuple<string, object>("eyeOffset", _mapControl.WorldShape.Offset));
            _shader.SetUniforms(shader_params, extra.ToArray());

            OTK.VboGeometries.Polylines.RenderOutlined(_shader, _vertexArray, _style, 1f, 3f);
        }
        public void Dispose()
        {
            if (_vertexArray != null)
            {
                // The current array is handed to the map control for release rather than disposed
                // here.
                _mapControl.ReleaseGlResource(_vertexArray);
            }
        }

        // IRenderObject implementation v v v

        public OpenTK.Vector3 Size { get; set; }
        public bool Hidden { get; set; }
        public bool RenderLast { get; set; }
        public bool IsMouseOver { get; set; }
        public string Name { get; set; }
        public bool GetMouseOverInfo(Vector3 mouse_moved, Coordinate pick, ref List<object> results)
        {
            return false;
        }
    }
}
