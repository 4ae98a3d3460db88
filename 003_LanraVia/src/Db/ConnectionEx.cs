using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A connection (folder, FTP server, cloud storage) with the provider that reaches it.
    /// </summary>
    public class ConnectionEx : IMarkEx
    {
        public ConnectionEx(Connection a_mark)
        {
            Mark = a_mark;
        }

        public Connection Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Connection)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Connection;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        public IExternalDataProvider ExternalDataProvider { get; set; }

        public Task Save(bool a_full)
        {
            return Task.CompletedTask;
        }
    }
}
