using System.Collections.Generic;
using System.IO;

namespace LanraVia.Files
{
    /// <summary>
    /// File access of a store (the local disk, a device, ...).
    /// </summary>
    public interface IFileOperations
    {
        string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists);

        List<FileProperties> GetFiles(string path, string searchPattern, bool includeFolders = false, bool recursive = false);

        void DeleteToTrashbin(string pathorfile);

        bool DirectoryExists(string path);

        bool FileExists(string filename);

        FileProperties GetFileProperties(string filename);

        long GetSize(string path);

        bool IsReadonly(string file);

        Stream OpenRead(string filename);

        void SetReadonly(string file, bool read_only);

        string ToRealPath(string qvmpath);

        string ToQvmPath(string realpath);
    }
}
