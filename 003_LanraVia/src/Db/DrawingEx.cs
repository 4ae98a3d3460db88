using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A drawing with its entities, read from the database on first use; new entities get the
    /// type and style chosen in the drawing tools.
    /// </summary>
    public class DrawingEx : IMarkWithPointsEx
    {
        private List<DrawingEntity> _dres;

        public DrawingEx(Drawing a_mark)
            : this(a_mark, null)
        {
        }

        public DrawingEx(Drawing a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public Drawing Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Drawing)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Drawing;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public MoreData MoreData { get; set; }
        public string LegendFile { get; set; }
        public DrawingEntityType NewEntityType { get; set; }
        public IMarkStyle NewEntityStyle { get; set; }

        /// <summary>
        /// The entities in their order.
        /// </summary>
        public List<DrawingEntity> DREs
        {
            get
            {
                if (_dres == null)
                    _dres = Viewmodel != null && Mark.Id != 0 ? Viewmodel.GetChildren<DrawingEntity>(Mark.Id) : new List<DrawingEntity>();
                return _dres;
            }
            set => _dres = value;
        }

        public void AddEntity(DrawingEntity a_entity)
        {
            a_entity.IdParent = Mark.Id;
            DREs.Add(a_entity);
            a_entity.Pos = DREs.Count;
        }

        /// <summary>
        /// Adds the point to the last entity, or to a new entity of the new-entity type and style
        /// when there is none.
        /// </summary>
        public bool AddPoint(IMarkPoint a_point, int a_index)
        {
            if (a_point == null)
                return false;
            if (DREs.Count == 0)
            {
                var entity = new DrawingEntity { EntityType = NewEntityType };
                if (NewEntityStyle != null)
                {
                    entity.Symbol = NewEntityStyle.Symbol;
                    entity.Size1 = NewEntityStyle.Size1;
                    entity.Size2 = NewEntityStyle.Size2;
                    entity.Color1 = NewEntityStyle.Color1;
                    entity.Color2 = NewEntityStyle.Color2;
                    entity.Flagstyle = NewEntityStyle.Flagstyle;
                }
                AddEntity(entity);
            }
            var last = DREs[DREs.Count - 1];
            var points = last.Points;
            var point = new Trackpoint { Lat = a_point.Lat, Lon = a_point.Lon, Alt = a_point.Alt, Datetime = a_point.Datetime };
            if (a_index < 0 || a_index >= points.Count)
                points.Add(point);
            else
                points.Insert(a_index, point);
            last.Points = points;
            return true;
        }

        public void ClearPoints()
        {
            DREs = new List<DrawingEntity>();
        }

        public int CountPoints()
        {
            int count = 0;
            foreach (var entity in DREs)
                count += entity.CountPoints;
            return count;
        }

        /// <summary>
        /// Writes the drawing; a full save writes its entities too.
        /// </summary>
        public Task Save(bool a_full)
        {
            if (Viewmodel == null)
                return Task.CompletedTask;
            Viewmodel.SaveMark(Mark);
            if (a_full)
                Viewmodel.SaveChildren(Mark.Id, DREs);
            return Task.CompletedTask;
        }
    }
}
