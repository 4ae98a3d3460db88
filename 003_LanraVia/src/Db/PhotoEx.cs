using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    public class PhotoEx : IMarkEx
    {
        public PhotoEx(Photo a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public Photo Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Photo)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Photo;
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
