using System;
using LanraVia.Geo;
using OpenTK;
using SylaNor.Maps.OTK;
using Wj;

namespace SylaNor.Maps.World.Shape
{
    public partial class Flat3D
    {
        Vector3 IWorldShape.CoordinateToWorld(Coordinate coordinate) => ToVector(coordinate);

        Coordinate IWorldShape.WorldToCoordinate(Vector3 world) => ToCoordinate(world);

        object IWorldShape.T1id(CameraProperty property, CameraPosition camPos) => GetCameraProperty(property, camPos);

        CameraPosition IWorldShape.CalcNewCameraPosition(CameraProperty property, CameraPosition camPos, params object[] deltas) => SetCameraProperty(property, camPos, deltas);

        Matrix4 IWorldShape.CreateProjection(qwJ viewport) => GetProjectionMatrix(viewport);

        Tuple<double, double> IWorldShape.ToPixel(Vector3 world) => WorldToUtm(world);

        Vector3 IWorldShape.n1iv(Vector3 world) => GetLookUp(world);

        Vector3 IWorldShape.a1iI(Vector3 world) => GetLookAt(world);

        /// <summary>
        /// The map lies in the plane z = 0.
        /// </summary>
        Vector3 IWorldShape.Intersect(Vector3 from, Vector3 direction)
        {
            return HelperOGL.RayPlaneIntersectionPoint(Vector3.Zero, Vector3.UnitZ, from, direction);
        }
    }
}
