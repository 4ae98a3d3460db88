/*
 * Snaps a cursor coordinate to nearby map marks during editing and shows a highlight marker at the
 * snap target. OnMouseMove picks the target from the candidate list, moves the highlight there
 * through OnEdit, and remembers a snapped point mark. ApplySnap and SetHighlight then copy that
 * remembered mark's position, or its fields and style, onto other objects. Each OnMouseMove call
 * first forgets the previous snap.
 */
using System;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Maps;
using LanraVia.Geo;

namespace SylaNor.Maps.World.Draw
{
    public partial class Magnet
    {
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }
        bool _isActive = false;
        WaypointEx _highlightMark;
        IMark _snappedPoint;
        /// <summary>
        /// Hides the highlight marker; OnEdit makes it visible again.
        /// </summary>
        public void CheckHighlight()
        {
            _highlightMark.Hidden = true;
        }
		public void OnEdit(Coordinate cp) {
			bool s0 = false;
			_highlightMark.Hidden = s0;
			IMarkPoint p1 = _highlightMark.Mark as IMarkPoint;
			p1.Coordinate = cp;
		}
		
        /// <summary>
        /// Copies the snapped mark's fields, a cloned coordinate and, if it has one, its style onto
        /// m; m is cast to IMarkPoint and used without a null check.
        /// </summary>
        public void SetHighlight(IMark m)
        {
            if (_snappedPoint != null)
            {
                m.Name = _snappedPoint.Name;
                m.Info = _snappedPoint.Info;
                m.Flags = _snappedPoint.Flags; 
                m.Links = _snappedPoint.Links; 
                                        
                var lp = m as IMarkPoint;
                lp.Coordinate = (_snappedPoint as IMarkPoint).Coordinate.Clone();

                var m1=m as IMarkStyle;
                var s1 = _snappedPoint as IMarkStyle;
                if (s1 != null)
                {
                    s1.CopyStyleToStyle(m1);

                }
            }
        }

        /// <summary>
        /// Changes c in place only after a point snap; a track snap leaves _snappedPoint null, so c
        /// stays unchanged.
        /// </summary>
        public void ApplySnap(Coordinate c)
        {
            if (_snappedPoint == null) return;

            c.Latitude = (_snappedPoint as IMarkPoint).Coordinate.Latitude;
            c.Longitude = (_snappedPoint as IMarkPoint).Coordinate.Longitude;
            c.Altitude = (_snappedPoint as IMarkPoint).Coordinate.Altitude;
        }
        
        public Coordinate OnMouseMove(Coordinate m, List<IMarkEx> possibleSnaps)
        {
            // Cleared first so an inactive or empty call never keeps a stale snap.
            _snappedPoint = null;
                        
            if (!IsActive) return m;

            if (possibleSnaps == null || possibleSnaps.Count==0) return m;

            var s1 = new Selection(possibleSnaps);

            // Point marks win over tracks, and the first one in list order is taken.
            var s2 = possibleSnaps.Find((o) => o.Mark is IMarkPoint);
            if (s2 != null)
            {
                _snappedPoint = s2.Mark;
                Coordinate c3 = (_snappedPoint as IMarkPoint).Coordinate;

                this.OnEdit(c3);
                return c3;
            }


            var s3 = possibleSnaps.Find((o) => o is TrackEx && MouseHit.HasLineIdx(o.MouseHit));
            if (s3 != null)
            {
                // A hit on line index 3 means the segment from track point 3 to 4; the cursor is
                // projected onto it.
                var lidx = s3.MouseHit.LineIdx.Value;

                var p1 = s3.Track.GetPoint(lidx).Coordinate;
                var p2 = s3.Track.GetPoint(lidx + 1).Coordinate;
                int pidx;
                Coordinate c1 = Calculations.FindClosestPoint(m, out pidx, p1, p2);
                this.OnEdit(c1);
                return c1;
            }


            return m;
            
        }
    }
}
