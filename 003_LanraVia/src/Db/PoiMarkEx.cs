using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of interest found in a POI layer or vector map (a PoiMark, or a waypoint made for
    /// it).
    /// </summary>
    public class PoiMarkEx : IMarkEx
    {
        public PoiMarkEx(IMark a_mark, ViewModel a_viewmodel = null)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Poi;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMark(Mark);
            return Task.CompletedTask;
        }
    }
}
