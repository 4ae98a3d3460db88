using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A projection of the projections database.
    /// </summary>
    public class ProjParamsEx : IMarkEx
    {
        public ProjParamsEx(ProjParams a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public ProjParams Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (ProjParams)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.ProjParams;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        /// <summary>
        /// The projection of the EPSG number in the database; an empty one when it holds none.
        /// </summary>
        public ProjParams FindEpsg(int a_number)
        {
            var conn = Viewmodel?.GetConenction();
            if (a_number <= 0 || conn == null || conn.GetTableInfo(conn.GetMapping<ProjParams>().TableName).Count == 0)
                return new ProjParams();
            return conn.Table<ProjParams>().Where(p => p.Number == a_number).FirstOrDefault() ?? new ProjParams();
        }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMark(Mark);
            return Task.CompletedTask;
        }
    }
}
