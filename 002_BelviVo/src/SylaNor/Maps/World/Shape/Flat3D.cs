/*
 * Maps a flat, projected map layer into an OpenGL world: X and Y are longitude and latitude
 * multiplied by a scale factor and shifted by an offset, and Z is altitude. The constructor
 * derives the camera's altitude limits from the layer's bounding box and level range. It then
 * computes the scale with SetLevel and centres the box on the origin. ToVector and ToCoordinate
 * convert between map coordinates and world vectors. GetCameraProperty and SetCameraProperty read
 * and change camera positions through the same factor and offset, so any later change to them by
 * SetLevel shifts every conversion. SetCameraProperty clears Ok whenever the resulting altitude
 * leaves the limits.
 */
using OpenTK;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Maps;
using SylaNor.Maps.OTK;
using QvxItinero;
using System;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.World.Shape
{
    ///
    /// The Flat3D class represents a two-dimensional terrain (meaning, a flat projection of the earth) blown up to 3D
    /// 

    public partial class Flat3D : IWorldShape
   {
        /// <summary>
        /// Layer whose bounding box, level range and pixel/coordinate conversions drive the scaling
        /// here.
        /// </summary>
        protected Wj.FbB _mainLayer;
        /// <summary>
        /// Built from the layer's bounding box; its Unit picks the metric or degree branch in most
        /// methods, and its Height flips the Y axis for metric layers.
        /// </summary>
        protected LanraVia.Geo.LocationArea _bb;
        /// <summary>
        /// World units per map unit; only SetLevel writes it, and every conversion between
        /// coordinates and vectors uses it.
        /// </summary>
        protected double _factor;
        protected CamSettings _defaults;
        /// <summary>
        /// Multiplier from altitude to world Z; only the constructor assigns it.
        /// </summary>
        private double _altScale;
        /// <summary>
        /// Subtracted from scaled positions so the box centre sits at the world origin; SetLevel
        /// can move it later.
        /// </summary>
        private Vector3 _offset;
        private float _fovy;
        /// <summary>
        /// Aspect ratio from the latest GetProjectionMatrix call; it stays 1 until then, and the
        /// ShowArea query reads it.
        /// </summary>
        private float _ar;

        public Flat3D(Wj.FbB mainLayer)
        {
            // Zeroing the offset first makes the ToVector call below return the raw scaled centre.
            Offset = Vector3.Zero;
            _ar = 1;  // Aspektratio
            _altScale = 1; // make it bigger to prevent artefacts
            _defaults.FovY = 60;    // Blickwinkel
            _mainLayer = mainLayer;
            _bb = new LanraVia.Geo.LocationArea(_mainLayer.Boundingbox ) ;

            // The larger side of the box sets the highest camera altitude at twice that side.
            double latWorld = Math.Max(_bb.Width, _bb.Height);

            _defaults.AltWorldMax = (float)(latWorld * 2);
            {
                // The lowest altitude halves the top one once per level in the layer's range, then
                // halves again; e.g. 2000 with levels 10 to 14 gives 2000 >> 4 = 125, then half of
                // that.
                var x = (int)_defaults.AltWorldMax >> _mainLayer.MaxLevel - _mainLayer.MinLevel;
                _defaults.AltWorldMin = x;
                _defaults.AltWorldMin /= 2;
            }

            // SetLevel must run before the offset is taken, because
            // ToVector scales by _factor, which SetLevel sets.
            SetLevel(_mainLayer.MinLevel, Vector3.Zero);
            // With the scaled centre as the offset, ToVector maps the box centre to the origin in
            // X and Y.
            Offset = ToVector(_bb.Center);
        }

        public Vector3 Offset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _offset;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {

                _offset.X = value.X;
                _offset.Y = value.Y;
                // Z is dropped so the offset only shifts the map plane, never altitude.
                _offset.Z = 0;

            }
        }

        public float Radius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // SetLevel sets this to a quarter of AltWorldMax in world units.
                return _defaults.Radius;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Matrix4 GetProjectionMatrix(Wj.qwJ matrixLocal)
        {
            // The aspect ratio is stored because the ShowArea query widens its area by it.
            _ar = (float)matrixLocal.Width / (float)matrixLocal.Height;
            _fovy = _defaults.GetFovY(matrixLocal.Height);
            // 0.017453292 converts degrees to radians.
            return Matrix4.CreatePerspectiveFieldOfView(_fovy * 0.017453292f, _ar, _defaults.ZNear, _defaults.ZFar);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Coordinate ToCoordinate(Vector3 pos3D)
        {
            Coordinate coordinate = new Coordinate() { Unit = _bb.Unit };

            // This reverses ToVector: the offset is added back first,
            // and the sum is then divided by the scale factor.
            coordinate.Longitude = (pos3D.X + Offset.X) / _factor;
            coordinate.Latitude = (pos3D.Y + Offset.Y) / _factor;
            // Altitude only undoes the altitude scale; the offset never applies to it.
            coordinate.Altitude = pos3D.Z / _altScale;

            return (Coordinate)_mainLayer.PixelToCoordinate(coordinate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<double, double> WorldToUtm(Vector3 pos3D)
        {
            // Only metric layers give a result; any other unit yields (0, 0).
            if (_bb.Unit == LanraVia.Geo.Units.eUnits.METER)
            {

                var x = (pos3D.X + Offset.X) / _factor;
                // Y is measured down from the top of the box, so the unscaled value is subtracted
                // from _bb.Height; both values are rounded to whole units.
                var y = _bb.Height - ((pos3D.Y + Offset.Y) / _factor);
                return Tuple.Create(Math.Round(x, 0), Math.Round(y, 0));
            }
            return Tuple.Create(0.0, 0.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Vector3 ToVector(Coordinate pos)
        {
            double lat;
            double lon;

            // Degree input on a metric layer goes through the layer's pixel conversion, with Y
            // flipped against the box height. Input already in the box's unit is used as is, and
            // any other mix returns Vector3.Zero.
            if (pos.Unit == eUnits.DEGREE && _bb.Unit == LanraVia.Geo.Units.eUnits.METER)
            {
                float x, y;
                _mainLayer.CoordinateToPixel(pos, out x, out y);
                lon = x;
                lat = (float)_bb.Height - y;
            }
            else
            if (pos.Unit == _bb.Unit)
            {
                lon = pos.Longitude;
                lat = pos.Latitude;
            }
            else
                return Vector3.Zero;

            // Example: with _factor 100 and offset (5000, 3000), a point at (60, 40) becomes (6000
            // - 5000, 4000 - 3000) = (1000, 1000).
            Vector3 final = (Vector3)new Vector3d(lon * _factor - Offset.X, lat * _factor - Offset.Y, pos.Altitude * _altScale);
            return final;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetCameraProperty(CameraProperty camproperty, CameraPosition camPos)
        {
            switch (camproperty)
            {
                case CameraProperty.Zoom:
                    // Camera height in map units divided by the larger viewport side.
                    return camPos.Position.Z / (Math.Max(camPos.ViewportSize.Width, camPos.ViewportSize.Height) * _factor);

                case CameraProperty.TileLevel:
                    {
                        // Halves the altitude per level until it drops below the camera's; e.g.
                        // max 2000, camera 600 and MinLevel 10 step 2000, 1000, 500 and return 12.
                        int level = _mainLayer.MinLevel;
                        var altworld = _defaults.AltWorldMax;
                        for (int x = 0; x < _mainLayer.MaxLevel - _mainLayer.MinLevel; x++)
                        {
                            if (altworld < camPos.AltWorld || level == _mainLayer.MaxLevel)
                                break;
                            altworld *= 0.5f;
                            level++;
                        }
                        return level;
                    }

                case CameraProperty.ShowArea:
                    {
                        // Visible height at the camera altitude; ExpandDegree gets 0.6 of it
                        // vertically and 0.6 times the aspect ratio horizontally around the
                        // camera's geographic position.
                        double size = GetVisibleHeight(camPos.AltWorld);
                        var area = new LocationArea(camPos.GeoPosition);
                        float border = 0.6f;
                        area.ExpandDegree(size * border * _ar, size * border);
                        return area;
                    }

                case CameraProperty.InfoNearFar:
                    {
                        // The value labelled Altscale is _factor, not _altScale.
                        return "zNear "
                + _defaults.ZNear.ToString("0.##") + " zFar "
                + _defaults.ZFar.ToString(" 0.## ") + " Altscale "
                + _factor.ToString("0.##");
                    }
                case CameraProperty.Sichtweite:
                    return 180f;
            }
            // Properties without a case here return null.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CameraPosition SetCameraProperty(CameraProperty camproperty, CameraPosition camPos, params object[] deltas)
        {
            float delta;
            // Each case edits newcamPos; the checks after the switch run whenever Ok is set when
            // the switch ends.
            CameraPosition newcamPos = camPos;
            switch (camproperty)
            {
                case CameraProperty.MoveNorth:
                case CameraProperty.MoveSouth:
                case CameraProperty.MoveWest:
                case CameraProperty.MoveEast:
                    // Steps grow with distance from the origin: a camera 180 units away moves 10
                    // units per unit of deltas[1] along the direction in deltas[0].
                    float deltachanged = camPos.Position.Length / 18;
                    Vector3 dir3 = ((Vector3)deltas[0]) * ((float)deltas[1]) * deltachanged;
                    newcamPos = MoveCameraDirection(camPos, dir3);
                    break;

                case CameraProperty.AltWorld:

                    // deltas[0] is an altitude in map units, turned into world Z by _factor.
                    newcamPos.Position.Z = (float)deltas[0] * (float)_factor;
                    newcamPos.Ok = true;

                    break;

                case CameraProperty.Center:
                    var destination = (Coordinate)deltas[0];
                    if (!Coordinate.IsCoordinateOk(destination))
                        break;

                    // Metric destinations get latitude flipped against the box height before
                    // conversion; world Z is kept from the current camera, which then looks
                    // straight down.
                    if (destination.Unit == eUnits.METER)
                        newcamPos.Position = ToVector(new Coordinate((float)_bb.Height - destination.Latitude, destination.Longitude) { Unit = eUnits.METER });
                    else
                        newcamPos.Position = ToVector(destination);

                    newcamPos.Position.Z = camPos.Position.Z;
                    newcamPos.Lookat = GetLookAt(newcamPos.Position);
                    newcamPos.Ok = true;

                    break;

                case CameraProperty.ShowArea:
                    var area = (LocationArea)deltas[0];
                    if (!LocationArea.IsValid(area))
                        break;

                    double dist;
                    // A single point keeps the current altitude; a real area gets the altitude at
                    // which it fills the view, passed through ClipAlt.
                    if (area.IsSinglePoint)
                        dist = camPos.Position.Z / _factor;
                    else
                        dist = GetAltitudeMenschenAuge(area);

                    _defaults.ClipAlt(ref dist);

                    newcamPos.Position = ToVector(area.Center);
                    newcamPos.Position.Z = (float)(dist * _factor);
                    newcamPos.Lookat = GetLookAt(newcamPos.Position);
                    newcamPos.Ok = true;

                    break;

                case CameraProperty.DragMove:
                    // Moves by the difference between the points in deltas[1] and deltas[0].
                    var delta3Dd = (Vector3)deltas[1] - (Vector3)deltas[0];

                    newcamPos = MoveCameraDirection(camPos, delta3Dd);

                    break;

                case CameraProperty.DragRotate:
                    var deltaangle = (float)deltas[0];
                    CurrentMouseKeysStatus mouseKeysStatus = (CurrentMouseKeysStatus)deltas[3];
                    // Tilt drags are refused; rotate drags turn Up about the Z axis by the negated
                    // angle in deltas[0].
                    if (mouseKeysStatus.dragdirection == eMouseStatus.TiltDrag)
                    {
                        newcamPos.Ok = false;
                        break;
                    }
                    if (mouseKeysStatus.dragdirection == eMouseStatus.RotateDrag)
                    {
                        newcamPos.Up = HelperOGL.Rotate(camPos.Up, Vector3.Zero, new Vector3(0, 0, 1), -deltaangle);
                        newcamPos.Ok = true;
                    }
                    break;

                case CameraProperty.Zoom:
                    var step = (float)deltas[0];

                    if (_bb.Unit == LanraVia.Geo.Units.eUnits.METER)
                    {
                        // Only metric layers zoom: altitude becomes 1000 map units divided by
                        // step, e.g. step 2 gives 500 units times _factor.
                        newcamPos.Position.Z = (float)(1000 * _factor / step);
                        newcamPos.Lookat = GetLookAt(newcamPos.Position);
                        newcamPos.Ok = true;
                    }
                    break;

                case CameraProperty.ResetNorth:
                    newcamPos.Up = new Vector3(0, 1, 0);
                    newcamPos.Ok = true;
                    break;

                case CameraProperty.Closer:
                    delta = (float)deltas[0];

                    Vector3 towards = (Vector3)deltas[1] - camPos.Position;
                    // Moves 15 percent of the way toward deltas[1] per unit of delta; a delta of 2
                    // covers 30 percent.
                    newcamPos = MoveCameraDirection(camPos, towards * (delta * 0.15f));

                    break;

                case CameraProperty.UpdateFactors:
                    // When SetLevel changes the factor or far plane, the position is rebuilt from
                    // the geographic position with the new factor, keeping world Z.
                    if (!SetLevel(camPos.Level, camPos.Position))
                        break;

                    newcamPos.Position = ToVector(newcamPos.GeoPosition);
                    newcamPos.Position.Z = camPos.Position.Z;
                    newcamPos.Lookat = GetLookAt(newcamPos.Position);
                    newcamPos.Ok = true;

                    break;

                case CameraProperty.AltMax:
                    // A new maximum altitude changes the factor through SetLevel; this case does
                    // not set Ok itself.
                    _defaults.AltWorldMax = (float)deltas[0];
                    SetLevel(_mainLayer.MinLevel, Vector3.Zero);
                    break;
            }

            if (newcamPos.Ok)
            {
                // An Up with a Z part, or a zero Up, resets to north, so Up stays in the map
                // plane.
                if (newcamPos.Up == Vector3.Zero || newcamPos.Up.Z != 0)
                    newcamPos.Up = new Vector3(0, 1, 0);

                // Altitude in map units is recomputed from Z, and positions outside AltWorldMin to
                // AltWorldMax lose Ok.
                newcamPos.AltWorld = (float)(newcamPos.Position.Z / _factor);
                if (!LanraVia.HelperX.IsBetween(newcamPos.AltWorld, _defaults.AltWorldMin, _defaults.AltWorldMax))
                    newcamPos.Ok = false;
            }
            return newcamPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetMyIn1Unit(Vector3 pos)
        {
            // Returns the same fixed vector whatever pos is.
            return new Vector3(-0.1f, 0.1f, 1);
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 Normal(Vector3 world)
        {
            return new Vector3(0, 0, 1);    // Always the same world
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetLookAt(Vector3 a)
        {
            // Looks straight down: same X and Y, Z of -1.
            return new Vector3(a.X, a.Y, -1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetLookUp(Vector3 a)
        {
            // The point above a at Radius height.
            return new Vector3(a.X, a.Y, _defaults.Radius);
        }

        #region Private

        /// <summary>
        /// Recalculates the scale factor, the radius and the near and far planes for a level.
        /// Returns false if nothing changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       private bool SetLevel(int level, Vector3 whoami)
        {
            double ratio;
            float distToNewScale;
            float zFar;

            // For a metric box the factor is 200000 / AltWorldMax, so AltWorldMax times the factor
            // is always 200000 and the default far plane 220000; e.g. AltWorldMax 2000 gives
            // factor 100. For degrees the factor grows with AltWorldMax: 720 gives 10000.
            float radiusworldmax = _defaults.AltWorldMax / 2;

            if (_bb.Unit == LanraVia.Geo.Units.eUnits.DEGREE)
                ratio = radiusworldmax / 360f * 10000f;
            else
                ratio = 1f / radiusworldmax * 100000f;

            distToNewScale = (float)(_defaults.AltWorldMax * ratio);

            // From level 6 on, with a known camera height, the far plane sits at twice that
            // height; level is used only here.
            if (level >= 6 && whoami.Z != 0)
                zFar = whoami.Z * 2;
            else
                zFar = distToNewScale * 1.1f;

            // Unchanged factor and far plane mean nothing is recomputed, and the UpdateFactors
            // case skips its own update.
            if (ratio == _factor && zFar == _defaults.ZFar)
                return false;

            _factor = ratio;
            // The near plane is a thousandth of the far one.
            _defaults.Radius = (float)(radiusworldmax * _factor) / 2;
            _defaults.ZFar = zFar;
            _defaults.ZNear = zFar / 1000;

            // When the camera lies farther from the origin than the depth range, its X and Y are
            // added to the offset.
            if (whoami.Length > _defaults.ZFar - _defaults.ZNear)
                Offset = Offset + whoami;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraPosition MoveCameraDirection(CameraPosition camPos, Vector3 move)
        {
            CameraPosition newcamPos = camPos;
            newcamPos.Position = newcamPos.Position + move;
            // Looks straight down again after the move.
            newcamPos.Lookat = GetLookAt(newcamPos.Position);
            newcamPos.Ok = true;
            return newcamPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetAltitudeMenschenAuge(LocationArea area)
        {

            double a = area.Width, b;

            if (area.Unit == LanraVia.Geo.Units.eUnits.DEGREE && _bb.Unit == LanraVia.Geo.Units.eUnits.METER)
            {

                // Scales the larger side of a degree area by _bb.Height over the layer box height,
                // then returns the distance at which it fills the vertical view. E.g. with a 60
                // degree view, 1000 units gives 1000 / tan(30) / 2, about 866.
                double xyz = Math.Max(a, area.Height);

                b = _mainLayer.Boundingbox.Height;

                var t = xyz / b * _bb.Height / Math.Tan(_defaults.FovY / 2f * 0.017453292519943295) / 2;
                return t;

            }
            // Other areas return their larger side unchanged.
            return Math.Max(a, area.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetVisibleHeight(float altWorld)
        {
            // Height seen at altWorld with the vertical field of view; at 60 degrees this is about
            // 1.155 times the altitude.
            double visible = Math.Tan(_defaults.FovY / 2f * 0.017453292519943295) * altWorld * 2;

            if (_bb.Unit == LanraVia.Geo.Units.eUnits.METER)
                return visible / _bb.Height * _mainLayer.Boundingbox.Height;

            return visible;
        }

        #endregion 

    }


}
