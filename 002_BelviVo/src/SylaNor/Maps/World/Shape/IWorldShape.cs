using System;
using LanraVia.Geo;
using OpenTK;
using SylaNor.Maps.OTK;
using Wj;

namespace SylaNor.Maps.World.Shape
{
    /// <summary>
    /// The shape the map is laid on in the 3D view (a flat plane or the globe): conversions
    /// between coordinates and world positions, and the camera rules of that shape.
    /// </summary>
    public interface IWorldShape
    {
        /// <summary>
        /// Subtracted from every world position, so positions near the camera stay small.
        /// </summary>
        Vector3 Offset { get; }

        float Radius { get; }

        /// <summary>
        /// Unit normal of the surface at a world position.
        /// </summary>
        Vector3 Normal(Vector3 world);

        /// <summary>
        /// World position of a coordinate.
        /// </summary>
        Vector3 CoordinateToWorld(Coordinate coordinate);

        /// <summary>
        /// Coordinate of a world position.
        /// </summary>
        Coordinate WorldToCoordinate(Vector3 world);

        /// <summary>
        /// A camera property (zoom, tile level, shown area, ...) for the camera position.
        /// </summary>
        object T1id(CameraProperty property, CameraPosition camPos);

        /// <summary>
        /// The camera position after a change of one property; Ok is false when the shape refuses
        /// it.
        /// </summary>
        CameraPosition CalcNewCameraPosition(CameraProperty property, CameraPosition camPos, params object[] deltas);

        Matrix4 CreateProjection(qwJ viewport);

        /// <summary>
        /// Where a ray from a position meets the shape.
        /// </summary>
        Vector3 Intersect(Vector3 from, Vector3 direction);

        /// <summary>
        /// Map pixel of a world position, if the shape has one.
        /// </summary>
        Tuple<double, double> ToPixel(Vector3 world);

        /// <summary>
        /// A point above the surface at a world position: where a hit-test ray starts.
        /// </summary>
        Vector3 n1iv(Vector3 world);

        /// <summary>
        /// A point on or below the surface at a world position: where a hit-test ray points to.
        /// </summary>
        Vector3 a1iI(Vector3 world);

        /// <summary>
        /// Direction from one coordinate to another in degrees, 0 is north.
        /// </summary>
        float AzimuthLamp(Coordinate from, Coordinate to)
        {
            double lat1 = from.Latitude * Math.PI / 180, lat2 = to.Latitude * Math.PI / 180;
            double dLon = (to.Longitude - from.Longitude) * Math.PI / 180;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (float)((Math.Atan2(y, x) * 180 / Math.PI + 360) % 360);
        }

        /// <summary>
        /// Screen position of a world position through the view-projection matrix.
        /// </summary>
        Vector2 FromClippingHelper(Vector3 world, float x, float y, float width, float height, Matrix4 frustum)
        {
            return HelperOGL.ProjectFast(world, x, y, width, height, frustum);
        }

        /// <summary>
        /// World position of a screen position with depth, through the inverse view-projection
        /// matrix.
        /// </summary>
        Vector3 IntersectClippingHelper(Vector3 screen, float x, float y, float width, float height, float minZ, float maxZ, Matrix4 frustumInverse)
        {
            return HelperOGL.UnProjectFast(screen, x, y, width, height, minZ, maxZ, frustumInverse);
        }
    }
}
