using System;
using System.Collections.Generic;
using System.IO;

namespace LanraVia.Files
{
    /// <summary>
    /// File operations on the local disk. Paths that are not rooted are taken relative to the
    /// root folder.
    /// </summary>
    public class BasicFileOperations : IFileOperations
    {
        public BasicFileOperations()
        {
        }

        public BasicFileOperations(string rootpath)
        {
            RootPath = rootpath;
        }

        public string RootPath { get; protected set; }

        /// <returns>the destination file, or null when it exists and may not be overwritten</returns>
        public virtual string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists)
        {
            string source = ToRealPath(sourcepathfile);
            string dest = ToRealPath(destpathfile);
            if (File.Exists(dest) && !overwrite_if_exists)
                return null;

            string dir = System.IO.Path.GetDirectoryName(dest);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            if (movefile)
            {
                if (File.Exists(dest))
                    File.Delete(dest);
                File.Move(source, dest);
            }
            else
            {
                File.Copy(source, dest, true);
            }
            return dest;
        }

        /// <summary>
        /// Lists the files matching the pattern; a missing folder gives an empty list.
        /// </summary>
        public virtual List<FileProperties> GetFiles(string path, string searchPattern, bool includeFolders = false, bool recursive = false)
        {
            var ret = new List<FileProperties>();
            string dir = ToRealPath(path);
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return ret;

            string pattern = string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern;
            var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            if (includeFolders)
            {
                foreach (string d in Directory.GetDirectories(dir, pattern, option))
                    ret.Add(new FileProperties(d));
            }
            foreach (string f in Directory.GetFiles(dir, pattern, option))
                ret.Add(new FileProperties(f));
            return ret;
        }

        /// <summary>
        /// Deletes a file, or a folder with its content.
        /// </summary>
        public virtual void DeleteToTrashbin(string pathorfile)
        {
            string real = ToRealPath(pathorfile);
            if (Directory.Exists(real))
            {
                Directory.Delete(real, true);
            }
            else if (File.Exists(real))
            {
                File.SetAttributes(real, FileAttributes.Normal);
                File.Delete(real);
            }
        }

        public virtual bool DirectoryExists(string path)
        {
            return Directory.Exists(ToRealPath(path));
        }

        public virtual bool FileExists(string filename)
        {
            return File.Exists(ToRealPath(filename));
        }

        public virtual FileProperties GetFileProperties(string filename)
        {
            return new FileProperties(ToRealPath(filename));
        }

        /// <summary>
        /// Size of a file, or of all files in a folder and its subfolders; 0 when missing.
        /// </summary>
        public virtual long GetSize(string path)
        {
            string real = ToRealPath(path);
            if (File.Exists(real))
                return new FileInfo(real).Length;
            if (!Directory.Exists(real))
                return 0;

            long size = 0;
            foreach (string f in Directory.GetFiles(real, "*", SearchOption.AllDirectories))
                size += new FileInfo(f).Length;
            return size;
        }

        public virtual bool IsReadonly(string file)
        {
            string real = ToRealPath(file);
            return File.Exists(real) && new FileInfo(real).IsReadOnly;
        }

        public virtual Stream OpenRead(string filename)
        {
            return File.OpenRead(ToRealPath(filename));
        }

        public virtual void SetReadonly(string file, bool read_only)
        {
            string real = ToRealPath(file);
            if (File.Exists(real))
                new FileInfo(real).IsReadOnly = read_only;
        }

        public virtual string ToRealPath(string qvmpath)
        {
            if (string.IsNullOrEmpty(qvmpath) || string.IsNullOrEmpty(RootPath) || System.IO.Path.IsPathRooted(qvmpath))
                return qvmpath;
            return System.IO.Path.Combine(RootPath, qvmpath);
        }

        public virtual string ToQvmPath(string realpath)
        {
            if (string.IsNullOrEmpty(realpath) || string.IsNullOrEmpty(RootPath))
                return realpath;

            string root = System.IO.Path.GetFullPath(RootPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            string full = System.IO.Path.GetFullPath(realpath);
            if (full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                && (full[root.Length] == System.IO.Path.DirectorySeparatorChar || full[root.Length] == System.IO.Path.AltDirectorySeparatorChar))
                return full.Substring(root.Length + 1);
            return realpath;
        }
    }
}
