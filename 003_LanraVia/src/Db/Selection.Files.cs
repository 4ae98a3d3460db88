using System.Linq;
using LanraVia.Files;

namespace LanraVia.Db
{
    public partial class Selection
    {
        /// <summary>
        /// Deletes as the mode says: Normal, Standard and DeleteFile move records to the trash bin,
        /// the other modes delete them from their databases; with DeleteFile database files and
        /// folders go too (to the trash bin of the system).
        /// </summary>
        public bool Delete(DeleteMode a_mode, IFileOperations a_fileOperations)
        {
            if (a_mode == DeleteMode.DeleteFile && a_fileOperations != null)
            {
                foreach (var m in this.Where(m => m is FileEx || m is FolderEx))
                {
                    m.Viewmodel?.Dispose();
                    a_fileOperations.DeleteToTrashbin(m.Mark.Source);
                }
            }
            return Delete(a_mode == DeleteMode.Normal || a_mode == DeleteMode.Standard || a_mode == DeleteMode.DeleteFile);
        }
    }
}
