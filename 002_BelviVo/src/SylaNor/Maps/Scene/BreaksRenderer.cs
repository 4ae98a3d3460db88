/*
 * Draws break locations (points along a track whose break duration falls within a style's minimum
 * and maximum minutes) as outlined point markers on the map. Receive takes a list holding the
 * track segments and a marker style, simplifies the segments, and calls RebuildBreaks when the
 * breaks style changes. UpdateNow can also call RebuildBreaks. RebuildBreaks only prepares a
 * pending vertex array in _newVA. Render later swaps that array in, binds it to a shader and draws
 * it, so GL work happens only on the render path.
 */
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.MarkStyleEx;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using OpenTK;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Scene
{
    public class BreaksRenderer : IRenderObject
    {
        IMapControlQvx1 _mapControl;
        /// <summary>
        /// Simplified copy of the received segments; RebuildBreaks reads it, and UpdateNow skips
        /// work while it is null.
        /// </summary>
        Segments _segments;
        IVertexArray _vertexArray;
        /// <summary>
        /// Pending geometry from RebuildBreaks, adopted and cleared by the next Render.
        /// </summary>
        IVertexArray _newVA;
        ShaderProgram _shader;

        IMarkStyle _style;
        BreaksStyle _breaksStyle;
        double _resolutionDP;
        int _pixel;
        /// <summary>
        /// Point count of the segments last simplified, used as a cheap change signal.
        /// </summary>
        int _segCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BreaksRenderer(IMapControlQvx1 mapControl)
        {
            _pixel = 200;

            _mapControl = mapControl;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(object what, WhatsChanging changing)
        {
            var t = what as List<object>;
            var geoSegments = t[0] as Segments;

            // If the geographical parameters have changed, recalc segments.
            //
            var count = geoSegments.CountPoints;
            // Only a change in point count triggers re-simplification; for example, 1200 to 1250
            // points reruns it, but moved points with the same count reuse the cached result.
            if (_segCount != count)
            {
                double degreeRes = Calculations.MeterToDegree(50);
                _segCount = count;
                _segments = geoSegments.Reduced(degreeRes);
            }

            var fancy = t[1] as IMarkStyle;
            //
            // If there is a fancy style, we display that. If there isn't,
            // fall back to the regular marker style.

            // See if there is a new breaks/fancy/whatever style.
            BreaksStyle breaksStyle = fancy.MarkStyleEx.GetExtraStyle(WhichExtra.Breaks) as BreaksStyle;
            _style = new MarkStyle((IMarkStyle)fancy.MarkStyleEx.GetExtraStyle(fancy, WhichExtra.Breaks));
            // _breaksStyle holds a clone, so a later change to the caller's style object still
            // compares as different here.
            if (!breaksStyle.Equals(_breaksStyle))
            {
                // Yup, it's a new one. Remember it and rebuild the geometry.
                _breaksStyle = (BreaksStyle)breaksStyle.Clone();
                RebuildBreaks();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateNow(IRenderObject sender, Wj.qwJ reason, bool force)
        {
            if (_breaksStyle == null || _segments == null)
                return;
            // Skips the rebuild while the stored resolution equals the control's current
            // degrees-per-pixel.
            if (_resolutionDP == _mapControl.ResolutionDegreePerPixel)
                return;

            RebuildBreaks();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RebuildBreaks()
        {
            int breaks = _breaksStyle.DurationMinutesMin;
            int breake = _breaksStyle.DurationMinutesMax;
            Segment allLocations = new Segment();

            using (IEnumerator<Segment> it = _segments.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    Segment extract = it.Current.ExtractBreaks(breaks, breake);
                    // Segments with no breaks in range add nothing.
                    if (extract.Count <= 0)
                        continue;
                    allLocations.AddRange(extract);
                }
            }

            // Only builds vertex data; the GL array is created in Render.
            _newVA = OTK.VboGeometries.Polylines.CreatePoints(allLocations.AsSegments(), _mapControl.WorldShape);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BuildTheTurningBufferIfPossibleUsingSnapshot()
        {
            if (_newVA != null)
            {
                _shader = ShaderCache.Get(_mapControl.UniqueId, _newVA.IShaderType);

                // The old array is disposed before the new one replaces it.
                if (_vertexArray != null)
                    _vertexArray.Dispose();

                _vertexArray = _newVA;

                // CreateArray needs the shader, so the shader is fetched first.
                _vertexArray.CreateArray(_shader);
                _newVA = null;
            }
            else if(_vertexArray != null)
            {
                // With no pending geometry, the existing array is reused and its shader is looked
                // up again.
                _shader = ShaderCache.Get(_mapControl.UniqueId, _vertexArray.IShaderType);
            }
            else
            {
                // Render draws nothing until some geometry exists.
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (!BuildTheTurningBufferIfPossibleUsingSnapshot())
                return;

            // The world offset is sent as the origin uniform along with the caller's parameters.
            var origin = new Tuple<string, object>("uOrigin", _mapControl.WorldShape.Offset);
            _shader.SetUniforms(shader_params, origin);
            OTK.VboGeometries.Polylines.RenderOutlined(_shader, _vertexArray, _style, 1f, 3f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (_vertexArray != null)
            {
                _mapControl.ReleaseGlResource(_vertexArray);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsMouseIntersecting(Vector3 mouse, Coordinate worldPixelSize, ref List<object> info)
        {
            // No hit testing; info is left unchanged.
            return false;
        }

        public Vector3 Size { get; set; }

        public bool Hidden { get; set; }

        public bool RenderLast { get; set; }

        public bool IsMouseOver { get; set; }

        public string Name { get; set; }
    }
}
