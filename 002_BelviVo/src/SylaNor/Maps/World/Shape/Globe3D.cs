/*
 * Models the world as a sphere centred on the origin with a radius of 1,000,000 units, converting
 * between latitude/longitude/altitude and 3D world points and moving the camera over it. Location
 * and Position are inverse conversions, so a Coordinate sent through one and back through the
 * other describes the same place up to float rounding. Change applies one camera operation, mostly
 * as a rotation, then recomputes AltWorld from the new position and sets Ok to false if that
 * height leaves the range in _defaults. Attr derives values such as the visible span and tile
 * level from the camera's height above the sphere.
 */
using OpenTK;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Tiles;
using SylaNor.Maps.OTK;
using System;
using System.Linq;
using Wj;
using static System.Math;
using Vector3 = OpenTK.Vector3;
using Matrix4 = OpenTK.Matrix4;
// ReSharper disable InconsistentNaming

namespace SylaNor.Maps.World.Shape
{
    public partial class Globe3D : IWorldShape
    {
        /// <summary>
        /// Camera limits every method reads: radius, near/far planes, vertical field of view in
        /// degrees and the allowed camera height range.
        /// </summary>
        private CamSettings _defaults;

        public float Radius => _defaults.Radius;

        public OpenTK.Vector3 Offset => _offset;

        private int _minLevel;
        private int _maxLevel;
        /// <summary>
        /// Factor from Coordinate altitude to world units: Location multiplies by it and Position
        /// divides by it, so both stay consistent.
        /// </summary>
        private float _altScale;

        private readonly Vector3 _offset;
        public Globe3D(Wj.FbB a)
        {
            _defaults.Radius = 1000000; 
            // With AltWorldMin at 20, the surface straight below the camera stays at least 20
            // units away, past this near plane of 10.
            _defaults.ZNear = 10;
            // The far plane at 3.3 × radius (the diameter plus AltWorldMax) stays beyond the globe
            // for camera heights up to AltWorldMax (1.3 × radius).
            _defaults.ZFar = _defaults.Radius * (2f + 1.3f);
            _defaults.FovY = 60;
            _defaults.AltWorldMin = 20;
            _defaults.AltWorldMax = _defaults.Radius * 1.3f;
            _minLevel = a.MinLevel;
            _maxLevel = a.MaxLevel;
            _altScale = 1.0f;
        }

        /// <summary>
        /// The boxed result's type depends on the property; any property not handled gives null.
        /// </summary>
        public object Attr(CameraProperty a, CameraPosition b)
        {
            switch (a)
            {
                case CameraProperty.Sichtweite:
                    return (float)Calculations.SichtweiteDegree(_defaults.Radius, b.Position.Length - Radius);
                case CameraProperty.TileLevel:
                    return TileLevel.GetTileLevel(SichtweiteAltitude(b.Position));
                case CameraProperty.ShowArea:
                    // The area centred under the camera is grown through ExpandDegree by half the
                    // visible span, e.g. 33.08 at a height of one radius.
                    var showArea = new LanraVia.Geo.LocationArea(Position(b.Position));
                    double zoom = SichtweiteAltitude(b.Position);
                    showArea.ExpandDegree(zoom / 2);
                    return showArea;
                case CameraProperty.InfoNearFar:
                    // Joins fixed text pieces with ZNear and ZFar, each formatted with its own
                    // format string.
                    return string.Concat(new string[] { Wj.SJ0.Q903(20832), _defaults.ZNear.ToString(Wj.SJ0.Q903(20848)), Wj.SJ0.Q903(20856), _defaults.ZFar.ToString(Wj.SJ0.Q903(20872)), Wj.SJ0.Q903(20880) });
            }
            return null;
        }

        /// <summary>
        /// Deltas are read by position and cast directly, so each slot must hold the boxed type its
        /// case expects; a boxed double in a float slot throws InvalidCastException.
        /// </summary>
        public CameraPosition Change(CameraProperty a, CameraPosition b, params object[] deltas)
        {
            var c = b;
            switch (a)
            {
                case CameraProperty.MoveNorth:
                case CameraProperty.MoveSouth:
                    {
                        // The angle is deltas[1] × deltas[3], negated, applied about the axis in
                        // deltas[2] through the origin.
                        var deltaLocationY = -(float)deltas[1] * (float)deltas[3];
                        c = RotateCamera(b, (Vector3)deltas[2], Vector3.Zero, deltaLocationY);
                        break;
                    }

                case CameraProperty.MoveWest:
                case CameraProperty.MoveEast:
                    {
                        var deltaLocationX = (float)deltas[1] * (float)deltas[2];
                        // East–west movement turns about the Z axis, which runs through both
                        // poles.
                        c = RotateCamera(b, new Vector3(0, 0, 1), Vector3.Zero, deltaLocationX);
                        break;
                    }

                case CameraProperty.Closer:
                    {
                        var pinch = (float)deltas[0];
                        // With pinch 1 the camera covers 15% of the distance to the target, e.g.
                        // 300,000 of 2,000,000 units; a negative pinch moves away. Lookat is
                        // unchanged.
                        var step = ((Vector3)deltas[1] - b.Position) * (pinch * 0.15f);
                        c.Position += step;
                        c.Ok = true;
                        break;
                    }

                case CameraProperty.DragMove:
                    {
                        // The latitude and longitude differences become recursive MoveNorth and
                        // MoveEast calls, with deltas laid out as those cases read them and 1.0 as
                        // the factor.
                        var startCenter = Position((Vector3)deltas[0]);
                        var currentCenter = Position((Vector3)deltas[1]);

                        var deltaLocationX = (float)(currentCenter.Latitude - startCenter.Latitude);
                        var deltaLocationY = (float)(currentCenter.Longitude - startCenter.Longitude);
                        if (deltaLocationX != 0)
                            c = Change(CameraProperty.MoveNorth, c, null, 1.0f, deltas[2], deltaLocationX);
                        if (deltaLocationY != 0)
                            c = Change(CameraProperty.MoveEast, c, null, 1.0f, deltaLocationY);
                        break;
                    }

                case CameraProperty.DragRotate:
                    {
                        var panRotate = (float)deltas[0];
                        var pivot = (Vector3)deltas[1];
                        var axis = (Vector3)deltas[2];
                        var mouse = (CurrentMouseKeysStatus)deltas[3];
                        // Vertical drags turn about axis at pivot by a quarter of panRotate in the
                        // direction of Dy's sign, so Dy of 0 gives no turn.
                        if (mouse.dragdirection == eMouseStatus.RotateVertical)
                            c = RotateCamera(b, axis, pivot, Abs(panRotate / 4f) * Sign(mouse.Dy));
                        else if (mouse.dragdirection == eMouseStatus.RotateHorizontal)
                            c = RotateCamera(b, pivot, Vector3.Zero, -panRotate);
                        break;
                    }

                case CameraProperty.Center:
                    {
                        var center = (LanraVia.Geo.Coordinate)deltas[0];
                        // Keeps the current height while moving over the new centre.
                        center.Altitude = b.AltWorld;
                        c.Position = Location(center);
                        c.Lookat = OpenTK.Vector3.Zero;
                        c.Ok = true;
                        break;
                    }

                case CameraProperty.ResetNorth:
                    {
                        c.Lookat = OpenTK.Vector3.Zero;
                        c.Up = new Vector3(0, 0, 1);
                        c.Ok = true;
                        break;
                    }

                case CameraProperty.ShowArea:
                    {
                        var area = (LanraVia.Geo.LocationArea)deltas[0];
                        // A single point keeps the current height; otherwise SeeArea derives one
                        // from the area.
                        if (!area.IsDef) area = LanraVia.Geo.LocationArea.World;
                        double zoom = area.IsSinglePoint ? b.AltWorld : SeeArea(area);
                        // ClipAlt receives zoom by reference and may change it before the camera
                        // is placed.
                        _defaults.ClipAlt(ref zoom);
                        var center = area.Center;
                        center.Altitude = zoom;
                        c.Position = Location(center);
                        c.Lookat = OpenTK.Vector3.Zero;
                        c.Up = new Vector3(0, 0, 1);
                        c.Ok = true;
                    }
                    break;

                case CameraProperty.UpdateFactors:
                    break;

            }
            // Cases that leave Ok false return here, skipping the height check.
            if (!c.Ok) return c;
            if (c.Up == Vector3.Zero) c.Up = new Vector3(0, 0, 1);
            c.AltWorld = HeightAboveTerrain(c.Position);
            // An out-of-range camera is still returned with its new position, but with Ok false.
            if (!LanraVia.HelperX.IsBetween(c.AltWorld, _defaults.AltWorldMin, _defaults.AltWorldMax)) c.Ok = false;
            return c;
        }

        public Matrix4 ProjectionMatrix(Wj.qwJ a)
        {
            // GetFovY gives degrees; the factor is π/180.
            var fieldOfViewdeg = _defaults.GetFovY(a.Height);
            var aspectRatio = a.Width / (float)a.Height;
            return Matrix4.CreatePerspectiveFieldOfView(fieldOfViewdeg* 0.017453292f, aspectRatio, _defaults.ZNear, _defaults.ZFar);
        }

        public Coordinate Position(Vector3 a)
        {
            var coordinate = new Coordinate();
            // rxy is the squared distance from the Z axis; on that axis longitude is undefined, so
            // latitude and longitude stay as constructed.
            double rxy = a.X * a.X + a.Y * a.Y;
            if (rxy != 0)
            {
                var d = Sqrt(rxy);
                coordinate.Latitude = Atan(a.Z / d) * 57.29577951308232;
                // Acos yields 0 to 180 degrees; rounding can push X/d past ±1 and give NaN, reset
                // to 0, and a negative Y flips the sign. E.g. (0, -R, 0) gives longitude -90.
                coordinate.Longitude = Acos(a.X / d) * 57.29577951308232;
                if (double.IsNaN(coordinate.Longitude)) coordinate.Longitude = 0;
                if (!(a.Y >= 0)) coordinate.Longitude *= -1;
                coordinate.Normalize();
            }
            coordinate.Altitude = (Sqrt(rxy + a.Z * a.Z) - _defaults.Radius) / _altScale;
            return coordinate;

        }

        /// <summary>
        /// Returns (0, 0) for any point.
        /// </summary>
        public Tuple<double, double> MaxMinAltitudes(Vector3 a)
        {
            return Tuple.Create(0d,0d);
        }

        /// <summary>
        /// Z runs through the poles; computed in double, then cast to float. Latitude 0, longitude
        /// 90, altitude 0 gives about (0, 1,000,000, 0).
        /// </summary>
        public Vector3 Location(Coordinate a)
        {
            var LongitudeInRad = a.Longitude * 0.017453292519943295;
            var LatitudeInRad = a.Latitude * 0.017453292519943295;
            var r = _defaults.Radius + a.Altitude * _altScale;
            var value = new Vector3d(r * Cos(LatitudeInRad) * Cos(LongitudeInRad),
                r * Cos(LatitudeInRad) * Sin(LongitudeInRad),
                r * Sin(LatitudeInRad));
            return (Vector3)value;

        }
        /// <summary>
        /// On a sphere centred at the origin the surface normal is the point's direction from the
        /// centre.
        /// </summary>
        public Vector3 Normal(Vector3 world)
        {
            return HelperOGL.Normalize(world);
        }

        public Vector3 Normal2(Vector3 a)
        {
            return HelperOGL.Normalize(a);
        }

        /// <summary>
        /// Projects the point radially onto the sphere's surface.
        /// </summary>
        public Vector3 Terrain(Vector3 a)
        {
            return (HelperOGL.Normalize(a) * _defaults.Radius);
        }
         /// <summary>
         /// Same direction at 1.2 × radius, 200,000 units above the surface.
         /// </summary>
         public Vector3 AddHill(Vector3 a)
        {
            return (HelperOGL.Normalize(a) * _defaults.Radius)* 1.2f;
        }

        /// <summary>
        /// Position, Lookat and Up turn by the same angle so the view stays consistent; Change
        /// recomputes AltWorld afterwards.
        /// </summary>
        private CameraPosition RotateCamera(CameraPosition a, Vector3 axis, Vector3 center, float angle)
        {
            if (axis == center) return a;
            var rotated = new CameraPosition();
            rotated.Position = HelperOGL.Rotate(a.Position, center, axis, angle);
            rotated.Lookat = HelperOGL.Rotate(a.Lookat, center, axis, angle);
            rotated.Up = HelperOGL.Rotate(a.Up, center, axis, angle);
            rotated.Ok = true;
            return rotated;
        }

    

        /// <summary>
        /// Span in degrees: ground width tan(FovY/2) × height × 2, divided by the radius as an arc.
        /// At FovY 60 and height 1,000,000 that is 1.1547 rad ≈ 66.16°; at height 1,000 about
        /// 0.066°.
        /// </summary>
        private  double SichtweiteAltitude(Vector3 a)
        {
            double zoom = 0;
            var value = a.Length - _defaults.Radius;
            if (value > 0)
            {
                zoom = Tan(_defaults.FovY / 2f * 0.017453292519943295) * (value) * 2d / _defaults.Radius * 57.29577951308232;
            }
            else
            {
                zoom = 1;
            }
            return zoom;
        }

       


        /// <summary>
        /// Negative inside the sphere, which Change then flags as below AltWorldMin.
        /// </summary>
        private float HeightAboveTerrain(Vector3 a)
        {
            var HeightAboveTerrain = (a.Length - _defaults.Radius);
            return HeightAboveTerrain;

        }

        private double SeeArea(LocationArea area)
        {
            var see = Calculations.AltToSeeArea(area, _defaults.FovY, _defaults.Radius);
            return see;
        }
    }

}
