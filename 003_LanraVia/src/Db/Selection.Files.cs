using System.Linq;
using LanraVia.Files;

namespace LanraVia.Db
{
    public partial class Selection
    {
        /// <summary>
        /// Deletes as the mode says: records from their databases; with DeleteFile database files
        /// and folders too (to the trash bin).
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
            return Delete();
        }
    }
}
