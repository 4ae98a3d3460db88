using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class Database
    {
        /// <summary>
        /// The node of a database file; its tables are read when the node is opened.
        /// </summary>
        public Database(FileItem fileitem) : base(DbHelper.NewMarkEx(fileitem, null, QvxApp.DatabaseFactory, null))
        {
            _fileItem = fileitem;
            CanHaveTreeChildren = true;
            ResetChildren();
        }
    }
}
