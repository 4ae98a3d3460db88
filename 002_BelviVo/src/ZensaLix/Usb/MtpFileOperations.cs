/*
 * Uploads local files to a portable device and downloads matching device files, working below a
 * root folder given at construction. Every operation first calls Connect on the shared device,
 * then resolves a folder path with FindObjects relative to that root. CopyFile uploads a local
 * file into the folder named by the destination's directory part. GetFiles lists one folder's
 * files, downloads the matches into the system temp directory and returns properties that point at
 * those local copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QvWpd;
using LanraVia;
using LanraVia.Files;

namespace ZensaLix.Usb
{
    class MtpFileOperations : IFileOperations, IDisposable
    {
        /// <summary>
        /// Device shared by every operation and reconnected at the start of each call.
        /// </summary>
        private QvWpd.PortableDevice _device;
        /// <summary>
        /// Base folder for every path lookup and the upload target when a destination has no
        /// directory part.
        /// </summary>
        private PortableDeviceFolder _rootFolder;

        /// <summary>
        /// Receives the temp directory each time GetFiles finds a folder with at least one file.
        /// </summary>
        List<string> _tempDirs;

        public MtpFileOperations(QvWpd.PortableDevice device, PortableDeviceFolder rootfolder)
        {
            _tempDirs = new List<string>();

            _device = device;
            _rootFolder = rootfolder;
        }


        /// <param name="sourcepathfile">complete path to source file</param>
        /// <param name="destpathfile">complete path to destination file</param>
        public string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists)
        {
            // The result is the transfer outcome as text, "True" or "False". It stays "False" when
            // the destination folder cannot be resolved.
            bool copied = false;
            _device.Connect();

            // find folder
            string path = Path.GetDirectoryName(destpathfile);
            // For example, "report.txt" has an empty directory name, so it goes to the root
            // folder. "Docs\report.txt" yields "Docs", which is looked up under the root.
            if (string.IsNullOrEmpty(path))
            {
                // send to root
                copied = _device.TransferContentToDevice(sourcepathfile, _rootFolder.Id);
            }
            else
            {
                // The as cast gives null when the lookup returns nothing usable, and copied then
                // stays false.
                var folder = _device.FindObjects(_rootFolder, path, 0) as PortableDeviceObject;
                if (folder != null)
                {
                    copied = _device.TransferContentToDevice(sourcepathfile, folder.Id);
                }
            }
            return copied.ToString();
        }

        public List<FileProperties> GetFiles(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories)
        {
            List<FileProperties> ret = new List<FileProperties>();

            _device.Connect();

            // A path that does not resolve to a folder gives null, so the method returns an empty
            // list.
            PortableDeviceFolder folder = _device.FindObjects(_rootFolder, path, 0) as PortableDeviceFolder;
            if (folder != null)
            {
                // Called on the found folder with a null path before its Files collection is read.
                _device.FindObjects(folder, null, 0);

                if (folder.Files.Count > 0)
                {
                    // Path.GetTempPath returns the same directory on every call, so files are
                    // stored flat there under their device file names.
                    string tempdir = Path.GetTempPath();
                    _tempDirs.Add(tempdir);

                    foreach (var file in folder.Files)
                    {
                        // Only asterisks are removed from the pattern, so "*.csv" becomes ".csv"
                        // and is tested as the ending of each file name.
                        if (file.Filename.EndsWithCaseInvariant(searchPattern.Replace("*", "")))
                        {
                            _device.DownloadFile(file, tempdir, null);
                            // The path in the returned properties is the local download location,
                            // not the device path.
                            var fileprop = new FileProperties(Path.Combine(tempdir, file.Filename), file.DateTime, file.SizeBytes, false);
                            ret.Add(fileprop);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Like GetFiles, but each match is downloaded into memory and the returned properties
        /// carry the file name with no local path.
        /// </summary>
        public List<FileProperties> GetFiles_not_used(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories)
        {
            List<FileProperties> ret = new List<FileProperties>();

            _device.Connect();

            PortableDeviceFolder folder = _device.FindObjects(_rootFolder, path, 0) as PortableDeviceFolder;
            if (folder != null)
            {
                _device.FindObjects(folder, null, 0);

                foreach (var file in folder.Files)
                {
                    if (file.Filename.EndsWithCaseInvariant(searchPattern.Replace("*", "")))
                    {
                        FileProperties fileprop = new FileProperties(null, file.Filename, file.DateTime, file.SizeBytes, false);
                        using (var ms = new MemoryStream())
                        {
                            // The target here is a memory stream instead of a directory, unlike
                            // GetFiles.
                            _device.DownloadFile(file, null, ms);
                            var encoding = new System.Text.UTF8Encoding();
                            string content = encoding.GetString(ms.ToArray(), 0, (int)ms.Length);
                        }

                        ret.Add(fileprop);
                    }
                }
            }
            return ret;
        }



        #region not implemented



        /// <summary>
        /// Does not disconnect the device or delete the downloaded temp copies.
        /// </summary>
        public void Dispose()
        {
            // nothing to do
        }



        public void DeleteToTrashbin(string pathorfile)
        {
            throw new NotImplementedException();
        }

        public bool DirectoryExists(string path)
        {
            throw new NotImplementedException();
        }

        public bool FileExists(string filename)
        {
            throw new NotImplementedException();
        }

        public FileProperties GetFileProperties(string filename)
        {
            throw new NotImplementedException();
        }

        public long GetSize(string path)
        {
            throw new NotImplementedException();
        }

        public bool IsReadonly(string file)
        {
            throw new NotImplementedException();
        }

        public Stream OpenRead(string filename)
        {
            throw new NotImplementedException();
        }

        public void SetReadonly(string file, bool read_only)
        {
            throw new NotImplementedException();
        }

        public string ToRealPath(string qvmpath)
        {
            throw new NotImplementedException();
        }

        public string ToQvmPath(string realpath)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
