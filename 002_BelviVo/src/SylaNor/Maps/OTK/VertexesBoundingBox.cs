/*
 * Accumulates an axis-aligned box over added points. It starts inverted, so the first point sets
 * both the minimum and the maximum on each axis. Corners turns the box into four points, or eight
 * once any nonzero Z has been seen. The viewport test moves those corners by the control's offset
 * and projects each one with WorldToScreen. It then builds a second box from the projected points
 * and checks it against the viewport's edges.
 */
using System.Collections.Generic;
using IMapControlPlus = SylaNor.Maps.IMapControlQvx1;
using IElevated = Wj.RJo;
using OpenTK;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.OTK
{
    public class VertexesBoundingBox
    {
        public float MinX, MinY, MinZ;
        public float MaxX;
        private float MaxY, MaxZ;
        private bool _hasZ;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VertexesBoundingBox()
        {
            IElevated.KP9YRz();
            // With nothing added, Corners is built from these extreme values. After a single point
            // (2,5,0) is added, MinX and MaxX are both 2.
            MinX = float.MaxValue;
            MinY = float.MaxValue;
            MinZ = float.MaxValue;
            MaxX = float.MinValue;
            MaxY = float.MinValue;
            MaxZ = float.MinValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMinMax(Vector3 vertex)
        {
            if (vertex.X < MinX)
            {
                MinX = vertex.X;
            }
            if (vertex.X > MaxX)
            {
                MaxX = vertex.X;
            }
            if (vertex.Y < MinY)
            {
                MinY = vertex.Y;
            }
            if (vertex.Y > MaxY)
            {
                MaxY = vertex.Y;
            }
            if (vertex.Z < MinZ)
            {
                MinZ = vertex.Z;
            }
            if (vertex.Z > MaxZ)
            {
                MaxZ = vertex.Z;
            }
            // A box whose Z is always zero counts as flat. For example, after adding (0,0,0) and
            // (4,3,0), _hasZ stays false and Corners returns four points.
            if (vertex.Z != 0)
            {
                _hasZ = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMinMax(Vector2 vertex)
        {
            if (vertex.X < MinX)
            {
                MinX = vertex.X;
            }
            if (vertex.X > MaxX)
            {
                MaxX = vertex.X;
            }
            if (vertex.Y < MinY)
            {
                MinY = vertex.Y;
            }
            if (vertex.Y > MaxY)
            {
                MaxY = vertex.Y;
            }
        }

        public List<Vector3> Corners
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each read builds a new list: four corners on the MinZ plane, then the matching
                // four on the MaxZ plane only if _hasZ is set.
                var corners = new List<Vector3>();

                corners.Add(new Vector3(MinX, MinY, MinZ));
                corners.Add(new Vector3(MaxX, MinY, MinZ));
                corners.Add(new Vector3(MinX, MaxY, MinZ));
                corners.Add(new Vector3(MaxX, MaxY, MinZ));
                if (_hasZ)
                {
                    corners.Add(new Vector3(MinX, MinY, MaxZ));
                    corners.Add(new Vector3(MaxX, MinY, MaxZ));
                    corners.Add(new Vector3(MinX, MaxY, MaxZ));
                    corners.Add(new Vector3(MaxX, MaxY, MaxZ));
                }

                return corners;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsBoundingBoxOutsideViewPort(IMapControlPlus control, Wj.qwJ viewport)
        {
            var offset = control.WorldShape.Offset;

            // A new box collects the projected corners, so this instance is not changed.
            var areaBox = new VertexesBoundingBox();
            foreach (var point in Corners)
            {
                var pointFloat = point - offset;
                areaBox.AddMinMax(control.WorldToScreen(pointFloat));
            }

            // A single separating edge is enough to return true. For example, if the projected
            // MaxX is 10 and paH returns 20, the box counts as outside. A box that only partly
            // overlaps the viewport passes all four tests and returns false.
            if (areaBox.MaxX < viewport.paH())
            {
                return true;
            }

            if (areaBox.MinX > viewport.Aag())
            {
                return true;
            }

            if (areaBox.MaxY < viewport.kaB())
            {
                return true;
            }

            if (areaBox.MinY > viewport.ca2())
            {
                return true;
            }
            return false;
        }
    }


}
