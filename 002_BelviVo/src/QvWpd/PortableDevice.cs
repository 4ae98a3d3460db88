using System;
using System.IO;
using System.Linq;

namespace QvWpd
{
    /// <summary>
    /// Device stand-in for a phone or navigation device reached through Windows Portable Devices
    /// (MTP): the WPD COM interface is not served here, so the device's storage is a folder given
    /// to the constructor. No device is detected by itself.
    /// </summary>
    public class PortableDevice
    {
        private readonly string _storage;

        public PortableDevice(string deviceId, string friendlyName, string storageFolder)
        {
            DeviceId = deviceId;
            FriendlyName = friendlyName;
            _storage = storageFolder;
        }

        public string DeviceId { get; }
        public string FriendlyName { get; }
        public bool IsConnected { get; private set; }

        public void Connect()
        {
            if (!Directory.Exists(_storage))
                throw new IOException(DeviceId);
            IsConnected = true;
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public PortableDeviceFolder GetRoot()
        {
            var root = new PortableDeviceFolder { Id = "", Name = FriendlyName, Filename = "" };
            FindObjects(root, null, 0);
            return root;
        }

        /// <summary>
        /// Without a name the folder's Files are listed anew and the folder is returned; with a
        /// name (a path below the folder, or an empty name for the folder itself) that object is
        /// returned, or null. A depth above 0 also searches the subfolders.
        /// </summary>
        public PortableDeviceObject FindObjects(PortableDeviceFolder parent, string name, int depth)
        {
            string parentId = parent?.Id ?? "";
            if (name == null)
            {
                if (parent == null)
                    return GetRoot();
                parent.Files.Clear();
                foreach (string entry in Directory.EnumerateFileSystemEntries(Full(parentId)).OrderBy(e => e, StringComparer.OrdinalIgnoreCase))
                    parent.Files.Add(Create(Path.Combine(parentId, Path.GetFileName(entry))));
                return parent;
            }

            string id = Path.Combine(parentId, name.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar));
            if (File.Exists(Full(id)) || Directory.Exists(Full(id)))
                return Create(id);

            if (depth > 0)
            {
                string found = Directory.EnumerateFileSystemEntries(Full(parentId), Path.GetFileName(name), SearchOption.AllDirectories).FirstOrDefault();
                if (found != null)
                    return Create(Path.GetRelativePath(_storage, found));
            }
            return null;
        }

        /// <summary>
        /// Copies a file from the device into the folder, or into the stream when no folder is
        /// given.
        /// </summary>
        public bool DownloadFile(PortableDeviceObject file, string path, Stream stream)
        {
            if (!File.Exists(Full(file.Id)))
                return false;
            if (stream != null)
            {
                using (var source = File.OpenRead(Full(file.Id)))
                    source.CopyTo(stream);
                return true;
            }
            File.Copy(Full(file.Id), Path.Combine(path, file.Filename), true);
            return true;
        }

        /// <summary>
        /// Copies a local file into the device folder with the given id; a file of the same name
        /// is replaced.
        /// </summary>
        public bool TransferContentToDevice(string localFile, string parentId)
        {
            string folder = Full(parentId ?? "");
            if (!Directory.Exists(folder))
                return false;
            File.Copy(localFile, Path.Combine(folder, Path.GetFileName(localFile)), true);
            return true;
        }

        public void DeleteFile(PortableDeviceFile file)
        {
            File.Delete(Full(file.Id));
        }

        private string Full(string id)
        {
            return Path.Combine(_storage, id);
        }

        private PortableDeviceObject Create(string id)
        {
            string full = Full(id);
            string name = Path.GetFileName(full);
            if (Directory.Exists(full))
                return new PortableDeviceFolder { Id = id, Name = name, Filename = name, DateTime = Directory.GetLastWriteTime(full) };
            var info = new FileInfo(full);
            return new PortableDeviceFile { Id = id, Name = name, Filename = name, DateTime = info.LastWriteTime, SizeBytes = info.Length };
        }
    }
}
