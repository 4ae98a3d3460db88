using System.IO;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A database file, or a file of a device or cloud storage.
    /// </summary>
    public class FileEx : IMarkEx
    {
        public FileEx(FileItem a_mark, ViewModel a_viewmodel, IDbOperations a_dbOperations)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
            DbOperations = a_dbOperations;
        }

        /// <summary>
        /// A selection of the database file.
        /// </summary>
        public static Selection Create(string a_file, IDbOperations a_dbOperations)
        {
            var item = new FileItem { Source = a_file, Name = Path.GetFileNameWithoutExtension(a_file) };
            return new Selection(new FileEx(item, null, a_dbOperations));
        }

        public FileItem Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (FileItem)value; }
        public ViewModel Viewmodel { get; set; }
        public IDbOperations DbOperations { get; }
        public eDatatypes Datatype => eDatatypes.Database;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        /// <summary>
        /// Sets the file read-only or writable; an open database is opened again with it.
        /// </summary>
        public void SetReadonly(bool a_readonly)
        {
            Viewmodel?.Close();
            var attributes = File.GetAttributes(Mark.Source);
            File.SetAttributes(Mark.Source, a_readonly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly);
            Viewmodel?.ReOpen(Mark.Source, a_readonly);
        }

        /// <summary>
        /// Copies the file into the folder (from its device or storage if it has one) and returns
        /// the path of the copy.
        /// </summary>
        public string WriteBytesToFile(string a_folder)
        {
            string name = Mark.Name ?? Path.GetFileName(Mark.Source);
            string path = Path.Combine(a_folder, Path.GetFileName(name));
            if (Mark.ExternalDataProvider != null)
                Mark.ExternalDataProvider.Download(Mark.Properties, path).GetAwaiter().GetResult();
            else
                File.Copy(Mark.Source, path, true);
            return path;
        }

        public Task Save(bool a_full)
        {
            return Task.CompletedTask;
        }
    }
}
