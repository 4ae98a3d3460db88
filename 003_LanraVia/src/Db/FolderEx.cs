using System.IO;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder of databases.
    /// </summary>
    public class FolderEx : IMarkEx
    {
        public FolderEx(FolderItem a_mark, IDbOperations a_dbOperations)
        {
            Mark = a_mark;
            DbOperations = a_dbOperations;
        }

        /// <summary>
        /// A selection of the folder.
        /// </summary>
        public static Selection Create(string a_folder, IDbOperations a_dbOperations)
        {
            var item = new FolderItem { Source = a_folder, Name = Path.GetFileName(a_folder) };
            return new Selection(new FolderEx(item, a_dbOperations));
        }

        public FolderItem Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (FolderItem)value; }
        public ViewModel Viewmodel { get; set; }
        public IDbOperations DbOperations { get; }
        public eDatatypes Datatype => eDatatypes.Folders;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public Task Save(bool a_full)
        {
            return Task.CompletedTask;
        }
    }
}
