using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// An entity of a drawing; it is saved with its drawing.
    /// </summary>
    public class DrawingEntityEx : IMarkEx
    {
        public DrawingEntityEx(DrawingEntity a_mark, DrawingEx a_parent)
        {
            Mark = a_mark;
            Parent = a_parent;
        }

        public DrawingEntity Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (DrawingEntity)value; }
        public DrawingEx Parent { get; }
        public ViewModel Viewmodel { get => Parent?.Viewmodel; set { } }
        public eDatatypes Datatype => eDatatypes.Drawing;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public int CountPoints()
        {
            return Mark.CountPoints;
        }

        public Task Save(bool a_full)
        {
            return Parent?.Save(true) ?? Task.CompletedTask;
        }
    }
}
