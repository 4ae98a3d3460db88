using System;
using LanraVia.Geo;
using OpenTK;
using Wj;

namespace SylaNor.Maps.World.Shape
{
    public partial class Globe3D
    {
        Vector3 IWorldShape.CoordinateToWorld(Coordinate coordinate) => Location(coordinate);

        Coordinate IWorldShape.WorldToCoordinate(Vector3 world) => Position(world);

        object IWorldShape.T1id(CameraProperty property, CameraPosition camPos) => Attr(property, camPos);

        CameraPosition IWorldShape.CalcNewCameraPosition(CameraProperty property, CameraPosition camPos, params object[] deltas) => Change(property, camPos, deltas);

        Matrix4 IWorldShape.CreateProjection(qwJ viewport) => ProjectionMatrix(viewport);

        Tuple<double, double> IWorldShape.ToPixel(Vector3 world) => MaxMinAltitudes(world);

        Vector3 IWorldShape.n1iv(Vector3 world) => AddHill(world);

        Vector3 IWorldShape.a1iI(Vector3 world) => Terrain(world);

        /// <summary>
        /// The nearer point where the ray meets the sphere; a ray that misses it gives the point
        /// of the sphere nearest to the ray.
        /// </summary>
        Vector3 IWorldShape.Intersect(Vector3 from, Vector3 direction)
        {
            var d = direction.Normalized();
            float b = Vector3.Dot(from, d);
            float c = from.LengthSquared - Radius * Radius;
            float disc = b * b - c;
            if (disc < 0)
                return (from - d * b).Normalized() * Radius;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0)
                t = -b + (float)Math.Sqrt(disc);
            return from + d * t;
        }
    }
}
