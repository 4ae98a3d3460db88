using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Qmv;
using LanraVia.Db.Style;
using SQLite;

namespace LanraVia.Db
{
    public partial class DrawingEntity
    {
        private Segment _segment;

        /// <summary>
        /// The points of the entity as a segment; setting it sets the points.
        /// </summary>
        [Ignore]
        public Segment Segment
        {
            get
            {
                if (_segment == null)
                {
                    _segment = new Segment();
                    foreach (var p in Points)
                        _segment.Add(p);
                }
                return _segment;
            }
            set
            {
                _segment = value;
                Points = value?.OfType<IMarkPoint>().Select(p => new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt }).ToList();
            }
        }

        /// <summary>
        /// The segment with the points of a closed entity (area, rectangle) closed again at its
        /// first point.
        /// </summary>
        public Segment SegmentFullGeometrie()
        {
            var result = new Segment();
            foreach (var p in Segment)
                result.Add(p);
            bool closed = EntityType == DrawingEntityType.Polygon || EntityType == DrawingEntityType.Rectangle;
            if (closed && result.Count > 2)
                result.Add(result[0]);
            return result;
        }

        /// <summary>
        /// The style of the entity's line or area (main) and of its outline (aux).
        /// </summary>
        public void GetStyles(out SingleStyle a_main, out SingleStyle a_aux)
        {
            a_main = this.ToInnerLineStyle(1f);
            a_aux = StyleExtensions.RenderOuterColor((IMarkStyle)this) ? this.ToOutlineLineStyle(1f) : null;
        }

        /// <summary>
        /// A rectangle of a page to print, named by its text.
        /// </summary>
        public static DrawingEntity CreatePrintPage(LocationArea a_area, string a_name)
        {
            var style = DefaultStyles.GetDefaultStyle(DrawingEntityType.Rectangle);
            var entity = new DrawingEntity { Name = a_name, EntityType = DrawingEntityType.Rectangle, Size1 = style.Size1, Color1 = 0, Color2 = style.Color2 };
            entity.Points = new List<Trackpoint>
            {
                new Trackpoint { Lat = a_area.North, Lon = a_area.West },
                new Trackpoint { Lat = a_area.North, Lon = a_area.East },
                new Trackpoint { Lat = a_area.South, Lon = a_area.East },
                new Trackpoint { Lat = a_area.South, Lon = a_area.West }
            };
            return entity;
        }
    }
}
