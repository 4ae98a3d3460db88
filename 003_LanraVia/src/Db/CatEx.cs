using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A table (category) of a database.
    /// </summary>
    public class CatEx : IMarkEx
    {
        public CatEx(Categorie a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public Categorie Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Categorie)value; }
        public ViewModel Viewmodel { get; set; }
        /// <summary>
        /// The datatype of the records of the table.
        /// </summary>
        public eDatatypes Datatype => Mark?.Datatype ?? eDatatypes.None;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        /// <summary>
        /// The records of the table.
        /// </summary>
        public Selection GetAllItems()
        {
            if (Viewmodel == null)
                return new Selection();
            return new Selection(Viewmodel.GetMarks(Mark).Select(m => DbHelper.NewMarkEx(m, Viewmodel)));
        }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMark(Mark);
            return Task.CompletedTask;
        }
    }
}
