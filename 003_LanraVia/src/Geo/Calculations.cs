using System;
using System.Collections.Generic;

namespace LanraVia.Geo
{
    /// <summary>
    /// Distances, courses and points on the earth (a sphere of mean radius), and small plane
    /// geometry helpers.
    /// </summary>
    public static class Calculations
    {
        public const double EarthRadiusMeter = 6371000.0;

        /// <summary>
        /// Metres of one degree of latitude (and of longitude at the equator).
        /// </summary>
        public const double MeterPerDegree = EarthRadiusMeter * Math.PI / 180.0;

        const double DegToRad = Math.PI / 180.0;
        const double RadToDeg = 180.0 / Math.PI;

        /// <summary>
        /// Great circle distance (haversine).
        /// </summary>
        public static double CalcDistanceMeter(Coordinate a, Coordinate b)
        {
            if (a == null || b == null)
                return 0;
            double lat1 = a.Latitude * DegToRad;
            double lat2 = b.Latitude * DegToRad;
            double dlat = lat2 - lat1;
            double dlon = (b.Longitude - a.Longitude) * DegToRad;
            double h = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dlon / 2) * Math.Sin(dlon / 2);
            return 2 * EarthRadiusMeter * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>
        /// Initial course from a to b, degrees 0..360 clockwise from north.
        /// </summary>
        public static double CalcCourse(Coordinate a, Coordinate b)
        {
            double lat1 = a.Latitude * DegToRad;
            double lat2 = b.Latitude * DegToRad;
            double dlon = (b.Longitude - a.Longitude) * DegToRad;
            double y = Math.Sin(dlon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dlon);
            return (Math.Atan2(y, x) * RadToDeg + 360) % 360;
        }

        /// <summary>
        /// The point reached from start after the distance on the course (great circle).
        /// </summary>
        public static Coordinate CalcPointDistCourse(Coordinate start, double distanceMeter, double course)
        {
            double d = distanceMeter / EarthRadiusMeter;
            double c = course * DegToRad;
            double lat1 = start.Latitude * DegToRad;
            double lon1 = start.Longitude * DegToRad;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(c));
            double lon2 = lon1 + Math.Atan2(Math.Sin(c) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            var result = new Coordinate(lat2 * RadToDeg, lon2 * RadToDeg) { Altitude = start.Altitude, Course = course, Speed = start.Speed };
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Speed from a to b in m/s, by distance and the time between them; 0 without time.
        /// </summary>
        public static double CalSpeedMeterSec(Coordinate a, Coordinate b)
        {
            double seconds = Math.Abs((b.Datetime - a.Datetime).TotalSeconds);
            return seconds > 0 ? CalcDistanceMeter(a, b) / seconds : 0;
        }

        /// <summary>
        /// Degrees of latitude that make the distance.
        /// </summary>
        public static double MeterToDegree(double meter)
        {
            return meter / MeterPerDegree;
        }

        /// <summary>
        /// The smaller angle between two courses, 0..180.
        /// </summary>
        public static double CalcAngleBetween(double course1, double course2)
        {
            double diff = Math.Abs(((course1 - course2) % 360 + 360) % 360);
            return diff > 180 ? 360 - diff : diff;
        }

        /// <summary>
        /// Angle of the line from (x1,y1) to (x2,y2) in degrees, -180..180 (0 along +x).
        /// </summary>
        public static double CalAngleCourse(float x1, float y1, float x2, float y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1) * RadToDeg;
        }

        /// <summary>
        /// Plain distance of two points in their own units, without the earth's curvature.
        /// </summary>
        public static float CalcDistDegreeQuick(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The ellipse in the box spanned by two opposite corners: pointsPerQuarter points on
        /// each quarter, the first point repeated at the end.
        /// </summary>
        public static List<Coordinate> CalcCirclePoints(Coordinate corner1, Coordinate corner2, int pointsPerQuarter)
        {
            double clat = (corner1.Latitude + corner2.Latitude) / 2;
            double clon = (corner1.Longitude + corner2.Longitude) / 2;
            double rlat = Math.Abs(corner1.Latitude - corner2.Latitude) / 2;
            double rlon = Math.Abs(corner1.Longitude - corner2.Longitude) / 2;
            int count = Math.Max(1, pointsPerQuarter) * 4;
            var points = new List<Coordinate>(count + 1);
            for (int i = 0; i <= count; i++)
            {
                double a = 2 * Math.PI * i / count;
                points.Add(new Coordinate(clat + rlat * Math.Sin(a), clon + rlon * Math.Cos(a), corner1.Unit));
            }
            return points;
        }

        /// <summary>
        /// The point of the segment p1-p2 nearest to the point (in the plane of latitude and
        /// longitude); index is 0 when it is nearer to p1, 1 when nearer to p2.
        /// </summary>
        public static Coordinate FindClosestPoint(Coordinate point, out int index, Coordinate p1, Coordinate p2)
        {
            double dx = p2.Longitude - p1.Longitude;
            double dy = p2.Latitude - p1.Latitude;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((point.Longitude - p1.Longitude) * dx + (point.Latitude - p1.Latitude) * dy) / len2;
            t = Math.Max(0, Math.Min(1, t));
            index = t < 0.5 ? 0 : 1;
            return new Coordinate(p1.Latitude + t * dy, p1.Longitude + t * dx, p1.Unit)
            {
                Altitude = p1.Altitude + t * (p2.Altitude - p1.Altitude)
            };
        }

        /// <summary>
        /// How far (in degrees of arc) one sees to the horizon from the height above a sphere of
        /// the radius.
        /// </summary>
        public static double SichtweiteDegree(double radius, double height)
        {
            if (height <= 0)
                return 0;
            return Math.Acos(radius / (radius + height)) * RadToDeg;
        }

        /// <summary>
        /// Height above a sphere of the radius from which the area fills the vertical field of
        /// view (degrees).
        /// </summary>
        public static double AltToSeeArea(LocationArea area, double fovYDegree, double radius)
        {
            double height = Math.Abs(area.Height);
            double width = Math.Abs(area.Width) * Math.Cos(area.Center.Latitude * DegToRad);
            double extent = radius * Math.Max(height, width) * DegToRad;
            return extent / (2 * Math.Tan(fovYDegree / 2 * DegToRad));
        }
    }
}
