/*
 * Derives the map's scale and visible area from the camera, drives a timer-based camera animation,
 * and adds or removes marks and layers on the globe view. ScreenToWorld samples near the viewport
 * edges feed ReloadMapDetailFromXYpos and UpdateMapDetailFromCurrentMinMaxLonLat, which fill the
 * cached resolution, scale and LocationArea that the public properties read back. DoAnimate and
 * TranslateWindowSpace each move the camera once and record that step in _aniCurrent, so
 * OnAnimateTimer can replay it every 50 ms while the timer runs. Mark and layer changes invoke the
 * dhv callback when it is set.
 */
using OpenTK;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo.UI.Maps;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Source;
using SylaNor.Maps.World.Shape;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Wj;

namespace SylaNor.Maps.World
{
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
        #region MapGeometry

        #region Camera

		/// <summary>
		/// Returns a fixed coarse 10000 while _needResolutionCalc is set or if reading throws.
		/// Otherwise it returns the value last stored by ReloadMapDetailFromXYpos, which can be 0
		/// after an early return there.
		/// </summary>
		public double ResolutionMeterPerPixel
		{
            get
            {
                try
                {
                    if (_needResolutionCalc)
                        return 10000;

                    return _resolutionMeterPerPixel;
                }
                catch (Exception)
                {
                    return 10000;
                }
            }
		}

		/// <summary>
		/// Divides the visible area's height in degrees by La8 of the viewport and rounds to five
		/// decimals. For example, 2 degrees over 800 gives 0.0025. It falls back to 0.1 while a
		/// recalculation is pending or if any step throws.
		/// </summary>
		public double ResolutionDegreePerPixel
		{
			get
			{
				try
				{
                    if (_needResolutionCalc)
                        return 0.1;

                    return Math.Round(CurrentMapDetail.Height / _vpRect.La8(), 5);
				}
				catch (Exception)
				{
					return 0.1;
				}
			}
		}

		public float ViewDirection
		{
			get { return _camViewDirection; }
			set
			{
				// The setter stores nothing itself. It passes the difference from the current
				// direction as a drag-rotate about the screen centre, for example 30 when going
				// from 10 to 40, and _prevAngle keeps that delta.
				var Angle = value - _camViewDirection;
                // Only a target equal to the current direction is ignored.
                if (Angle == 0) // no change
                    return;
                _prevAngle = Angle;
				var center = WorldCenterScreen;
				OnCameraPropertyChangeCoord(CameraProperty.DragRotate, new object[] { Angle, center, retRight, new CurrentMouseKeysStatus() { dragdirection = eMouseStatus.bOnDragZoomArea } });
			}
		}

        #endregion Camera

        #region Animate

        /// <summary>
        /// Rotates position, look-at and up vector by the same angle about the same axis and
        /// centre, so the camera frame turns as one. It records the step as mode 1 so the timer can
        /// repeat it.
        /// </summary>
        void DoAnimate(Vector3 RotationAxis, Vector3 RotationCenter, float RotAngle)
        {
            _aniCurrent.RotationAxis = RotationAxis;
            _aniCurrent.RotationCenter = RotationCenter;
            _aniCurrent.RotationAngle = RotAngle;
            _aniCurrent.Mode = 1;
            CamPosition = HelperOGL.Rotate(CamPosition, RotationCenter, RotationAxis, RotAngle);
            CamLookat = HelperOGL.Rotate(CamLookat, RotationCenter, RotationAxis, RotAngle);
            CamUp = HelperOGL.Rotate(CamUp, RotationCenter, RotationAxis, RotAngle);
            RequestRenderLoop(eRenderLoopFlags.CamChanged);
        }
        #endregion Animate
        #region Calc Geometry

        void ReloadMapDetailFromXYpos()
        {
            _resolutionMeterPerPixel = 0;
            _realScale = 0;

            var offsetpx = 3;
            Vector3 a = ScreenToWorld(offsetpx, _vpRect.La8() - offsetpx),
                    b = ScreenToWorld(_vpRect.Width - offsetpx, _vpRect.La8() - offsetpx);

            if (a == Vector3.Zero || b == Vector3.Zero)
                return;

            var c = (Coordinate)WorldShape.WorldToCoordinate(a);
            var d = (Coordinate)WorldShape.WorldToCoordinate(b);

            if (c == null || d == null)
            {
                return;
            }

            // Without calibration, no metric distance is used. The scale becomes the width divided
            // by the xvK difference, times 100, so 800 px over 8 gives 10000, and the resolution
            // stays 0.
            if (!((IMarkEx)Dv3(_mainLayer)).IsMapCalibrated())
            {
                var degrees = xvK(d) - xvK(c);
                _resolutionMeterPerPixel = 0;
                _realScale = (int)(_vpRect.Width / degrees * 100);
                return;
            }

            var dist = Calculations.CalcDistanceMeter(c, d);

            if (dist < 50)  // unrealistische Auflösung
                return;

            // For example, 4000 m across 800 px gives 5 m per pixel.
            _resolutionMeterPerPixel = dist / _vpRect.Width;

            const float mmPerInch = 25.4f;

            // Converts the viewport width to physical millimetres from the screen DPI. At 96 DPI,
            // 800 px is about 211.7 mm.
            var dotsPerMm = BelviVo.UI.EtoHelper.RealDPI / mmPerInch;

            var w_mm = _vpRect.Width / dotsPerMm;

            // Ground millimetres over screen millimetres give the scale denominator: 5 × 1000 ×
            // 800 / 211.7 ≈ 18897 after truncation.
            _realScale = (int)(_resolutionMeterPerPixel * 1000 * _vpRect.Width / w_mm);
        }

        /// <summary>
        /// Rebuilds the visible area from the four viewport corners, inset by 2 px. If any corner
        /// misses the globe, the area comes from WorldShape.T1id for the current camera position
        /// instead.
        /// </summary>
        void UpdateMapDetailFromCurrentMinMaxLonLat()
        {
            var offsetpx = 2;
            var left = offsetpx;
            var top = offsetpx;
            var right = _vpRect.Width - offsetpx;
            var bottom = _vpRect.La8() - offsetpx;

            var cornerPoints = new List<Vector3>();
            cornerPoints.Add(ScreenToWorld(left, top));
            cornerPoints.Add(ScreenToWorld(right, top));
            cornerPoints.Add(ScreenToWorld(left, bottom));
            cornerPoints.Add(ScreenToWorld(right, bottom));

            if (cornerPoints.Any(v => v == Vector3.Zero))
            {
                _currentMapDetail = (LocationArea)WorldShape.T1id(CameraProperty.ShowArea, CurrentCameraPosition);
                return;
            }

            var detail = new CoordinateList();
            foreach (var item in cornerPoints)
            {
                detail.Add(WorldShape.WorldToCoordinate(item));
            }
            _currentMapDetail = new LocationArea(detail);

        }
        #endregion Calc Geometry

        /// <summary>
        /// The getter recomputes through T1id whenever the cache is null or has zero width. The
        /// setter does not store the area; it raises a ShowArea camera change and ignores null.
        /// </summary>
        public LocationArea CurrentMapDetail
        {
            get
            {
                if (_currentMapDetail == null || _currentMapDetail.Width == 0)
                    _currentMapDetail = (LocationArea)WorldShape.T1id(CameraProperty.ShowArea, CurrentCameraPosition);
                return _currentMapDetail;
            }
            set
            {
                if (value != null)
                    OnCameraPropertyChangeCoord(CameraProperty.ShowArea, new object[] { value });
            }
        }


        /// <summary>
        /// Creates the timer lazily in a stopped state. Passing true starts it with a 50 ms period,
        /// and false stops it without disposing it.
        /// </summary>
        private void StopAniTimer(bool status)
        {
            if (_animateTimer == null)
            {
                _animateTimer = new Timer(OnAnimateTimer, null, Timeout.Infinite, Timeout.Infinite);
            }
            if (status)
                _animateTimer.Change(50, 50);
            else
                _animateTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a timer thread and repeats the last recorded step. Mode 1 replays the rotation
        /// and mode 2 the translation; any other mode does nothing.
        /// </summary>
        private void OnAnimateTimer(object state)
        {
            if (_aniCurrent.Mode == 1)
                DoAnimate(_aniCurrent.RotationAxis, _aniCurrent.RotationCenter, _aniCurrent.RotationAngle);
            else if (_aniCurrent.Mode == 2)
                TranslateWindowSpace(_aniCurrent.TranslationDelta);
        }

		/// <summary>
		/// Moves look-at through HelperOGL.TranslateVector3 and adds the vector to the position. It
		/// stores the delta as mode 2 for the animation timer.
		/// </summary>
		private void TranslateWindowSpace(OpenTK.Vector3 vpNew) // 3D Verschiebung im Fenster
		{

			_aniCurrent.TranslationDelta = vpNew;
			_aniCurrent.Mode = 2;
			CamLookat = HelperOGL.TranslateVector3(CamLookat, vpNew);
            CamPosition += vpNew;
            RequestRenderLoop(eRenderLoopFlags.CamChanged);
		}
		/// <summary>
		/// Planar overload whose move has no depth component.
		/// </summary>
		private void TranslateWindowSpace(float vpX, float VpY)
		{
			TranslateWindowSpace(new OpenTK.Vector3(vpX, VpY, 0f));
		}
		#endregion MapGeometry
        #region Layer

        public Layers Layer
        {
            get
            { return _layer; }
            private set
            {
                _layer = value;
            }
        }
        /// <summary>
        /// Evaluated on every access by casting JvV(Layer) to FbB.
        /// </summary>
        Wj.FbB _mainLayer { get { return (Wj.FbB)JvV(Layer); } }
        /// <summary>
        /// The first element alone picks the photo or waypoint layer, so a mixed array is routed as
        /// a whole and an empty one goes to waypoints. Copying dhv to a local before the null check
        /// means a handler cleared meanwhile is not invoked through null.
        /// </summary>
        public void RemovePoints(params IMarkEx[] pois)
		{
			if (pois.FirstOrDefault() is PhotoEx)
				_photosLayer.MapmarksRenderer.RemoveMarks(pois);
			else
				_wpsLayer.MapmarksRenderer.RemoveMarks(pois);
			RequestRenderLoop(eRenderLoopFlags.Render);
			Lva(Yvm());
			var c = dhv;
			if (c != null)
				c();
		}
		/// <summary>
		/// Unlike RemovePoints, this requests no render pass. Photo marks go through pv2 rather
		/// than AddMarks.
		/// </summary>
		public void AddPoints(params IMarkEx[] pois)
		{
			if (pois.FirstOrDefault() is PhotoEx)
			{
				pv2(_photosLayer.MapmarksRenderer, pois);
			}
			else
				_wpsLayer.MapmarksRenderer.AddMarks(pois);
			Lva(Yvm());
			var c = dhv;
			if (c != null)
				c();
		}
		#region Layer Handling
		/// <summary>
		/// Skips null and QmvReaderChild entries. Each other layer goes to RP5, and if oP2 yields a
		/// renderer it is prepared for the current globe and viewport. Sorting by draw order runs
		/// once after the loop.
		/// </summary>
		void AddLayers(params FbB[] newlayers)
		{
			if (newlayers == null)
				return;

			for (int i = 0; i < newlayers.Length; i++)
			{
				var item = newlayers[i];
				if (item is QmvReaderChild)
				{
					continue;
				}
				if (item == null)
				{
					continue;
				}
				RP5(Layer, item);
				var rendererObject = oP2(item);
				if (rendererObject != null)
				{
					((IRenderObject)rendererObject).PrepareForView(_globe, _vpRect, true);
				}
			}
			Layer.SortByDrawOrder();
			((BelviVo.UI.Maps.MapsManager)Yvm()).UpdateProjectManager();

			var c = dhv;
			if (c != null)
				c();
		}
		/// <summary>
		/// Disposes only layers for which hPl returns true; the rest are left untouched.
		/// </summary>
		void RemoveLayers(params FbB[] oldlayers)
		{
			foreach (var item in oldlayers)
			{
				if (hPl(Layer, item))
				{
					item.Dispose();
				}
			}
			// The layer lookup caches are released after the individual layers are removed.
			Layer.Dispose();
			((BelviVo.UI.Maps.MapsManager)Yvm()).UpdateProjectManager();

			var c = dhv;
			if (c != null)
				c();
		}
		#endregion
		/// <summary>
		/// Adding needs only visible tiles refreshed. Removal marks layers dirty and then lets a
		/// non-null globe drop what is no longer used.
		/// </summary>
		public void AddLayersToView(params FbB[] newlayers)
		{
			AddLayers(newlayers);
			RequestRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);
		}
		public void RemoveLayersFromView(params FbB[] oldlayers)
		{
			RemoveLayers(oldlayers);
			RequestRenderLoop(eRenderLoopFlags.LayerDirty);

			_globe?.RemoveUnneeded();
		}
		#endregion LayerPublic
    }
}
