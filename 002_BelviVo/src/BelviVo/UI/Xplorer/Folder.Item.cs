using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class Folder
    {
        /// <summary>
        /// The node of a folder on disk (or of a connection's root folder).
        /// </summary>
        public Folder(FolderItem folderitem) : base(DbHelper.NewMarkEx(folderitem, null, QvxApp.DatabaseFactory, null))
        {
            _folderItem = folderitem;
            CanHaveTreeChildren = true;
            ResetChildren();
        }
    }
}
