using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace LanraVia.Packages
{
    /// <summary>
    /// The download servers of packages (maps, themes, data) and the lists of files they offer.
    /// </summary>
    public class QvFiles
    {
        /// <summary>
        /// Reads a server's answer into a file list; null with the error when it cannot.
        /// </summary>
        public delegate FileList DeserialiseDelegate(object response, out Exception error);

        /// <summary>
        /// A version of a file.
        /// </summary>
        public class Asset
        {
            public string Version { get; set; }

            public string Url { get; set; }

            public DateTime Date { get; set; }
        }

        /// <summary>
        /// A file offered for download.
        /// </summary>
        public class File
        {
            public string Name { get; set; }

            public string Url { get; set; }

            public string Info { get; set; }

            public DateTime Date { get; set; }

            public List<string> Categories { get; set; } = new List<string>();

            public long FileSize { get; set; }

            /// <summary>
            /// Size in MB as a list of modules gives it.
            /// </summary>
            public int SizeMB { get; set; }

            /// <summary>
            /// The article number of the module the file belongs to.
            /// </summary>
            public string ModuleID { get; set; }

            public long CompressedFileSize { get; set; }

            public string Dependency { get; set; }

            /// <summary>
            /// Link to the manual.
            /// </summary>
            public string Manual { get; set; }

            public string Creator { get; set; }

            public string Status { get; set; }

            /// <summary>
            /// Days the download stays valid.
            /// </summary>
            public int Expires { get; set; }

            public string DownloadInfo { get; set; }

            /// <summary>
            /// Link to the preview image.
            /// </summary>
            public string Thumbnail { get; set; }

            public List<Asset> Assets { get; set; } = new List<Asset>();

            [XmlIgnore]
            [JsonIgnore]
            public Asset NewestAsset => Assets?.OrderByDescending(a => a.Date).FirstOrDefault();

            /// <summary>
            /// The loaded preview image.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public object ThumbnailImage { get; set; }

            [XmlIgnore]
            [JsonIgnore]
            public PackageManager.eNewPackageStatus VersionInfo { get; set; }

            [XmlIgnore]
            [JsonIgnore]
            public PackageManager.eNewPackageStatus PackageStatus => VersionInfo;

            /// <summary>
            /// Date, categories and size in one line, for the list and its filter.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public string DateCatSize => Date.ToString("d", CultureInfo.CurrentCulture) + " " + string.Join(", ", Categories ?? new List<string>()) + " " + Geo.Units.FormatSizeMem(FileSize);

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The files of a server.
        /// </summary>
        public class FileList
        {
            public string Name { get; set; }

            public string Info { get; set; }

            public int ClientId { get; set; }

            /// <summary>
            /// The address the list was read from.
            /// </summary>
            public string OriginalUrl { get; set; }

            public string FileListServerInfo { get; set; }

            public List<File> Files { get; set; } = new List<File>();

            /// <summary>
            /// The categories of the files.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public List<string> Categories => (Files ?? new List<File>()).SelectMany(f => f.Categories ?? new List<string>()).Distinct().OrderBy(c => c).ToList();

            /// <summary>
            /// "" (all files) first, then the categories of the files.
            /// </summary>
            public List<string> GetCategories()
            {
                var list = new List<string> { "" };
                list.AddRange(Categories);
                return list;
            }
        }

        /// <summary>
        /// A server of file lists.
        /// </summary>
        public class Server
        {
            public enum Types
            {
                /// <summary>
                /// The list is got from the URL.
                /// </summary>
                Http,
                /// <summary>
                /// The list is asked for by posting PostContent to the URL.
                /// </summary>
                HttpPost,
                /// <summary>
                /// Files of a local folder.
                /// </summary>
                Directory
            }

            public Server()
            {
            }

            /// <summary>
            /// The server of one user, as the settings build it for the sign-in.
            /// </summary>
            public Server(Func<object, Server> settings, object auth)
            {
                Server s = settings(auth);
                Name = s.Name;
                Url = s.Url;
                Type = s.Type;
                PostContent = s.PostContent;
                DeserialiseFunc = s.DeserialiseFunc;
                GetFilesLocal = s.GetFilesLocal;
            }

            public string Name { get; set; }

            public string Url { get; set; }

            public Types Type { get; set; }

            public string PostContent { get; set; }

            /// <summary>
            /// Reads the answer; without it the answer is read as XML of a FileList.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public DeserialiseDelegate DeserialiseFunc { get; set; }

            /// <summary>
            /// Makes the list without a server (by the kind of module).
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public Func<string, FileList> GetFilesLocal { get; set; }

            /// <summary>
            /// The address that identifies the server.
            /// </summary>
            public string QvUrl => Url;

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The map server of OpenAndroMaps, as the program sets it up.
        /// </summary>
        public static class MapsForge
        {
            public static Server OpenAndroMapsServer { get; set; }
        }

        /// <summary>
        /// The server of the maps bought in the shop, as the program sets it up.
        /// </summary>
        public static class QvShopCommercialMaps
        {
            public static Server MyQvShopMapsServer { get; set; }
        }

        /// <summary>
        /// Installing downloaded files.
        /// </summary>
        public static class QvFilesManager
        {
        }

        public List<Server> Servers { get; private set; } = new List<Server>();

        /// <summary>
        /// The last answer of a server.
        /// </summary>
        public HelperWeb.DownloadResult RawData { get; private set; }

        /// <summary>
        /// The address of the list of servers; none by default.
        /// </summary>
        public static string DefaultServerListQvx2022 { get; set; }

        /// <summary>
        /// Writes the servers (as JSON, the form GetServers reads) into the file; returns the file.
        /// </summary>
        public string ToFile(string file)
        {
            System.IO.File.WriteAllText(file, JsonConvert.SerializeObject(Servers, Formatting.Indented));
            return file;
        }

        /// <summary>
        /// The servers kept in the file by ToFile.
        /// </summary>
        public static QvFiles FromFile(string file)
        {
            return new QvFiles { Servers = JsonConvert.DeserializeObject<List<Server>>(System.IO.File.ReadAllText(file)) ?? new List<Server>() };
        }

        /// <summary>
        /// The servers listed (as JSON) at the address; an empty list without an address or on
        /// failure.
        /// </summary>
        public async Task<List<Server>> GetServers(ReportProgressDelegate progress, string url)
        {
            Servers = new List<Server>();
            if (string.IsNullOrEmpty(url))
                return Servers;
            RawData = await HelperWeb.DownloadAsyncResult(url);
            if (!RawData.IsOk)
            {
                progress?.Invoke(RawData.ErrorMessage, eReportStatus.Error, 0);
                return Servers;
            }
            try
            {
                Servers = JsonConvert.DeserializeObject<List<Server>>(RawData.ResultAsString) ?? new List<Server>();
            }
            catch (JsonException ex)
            {
                progress?.Invoke(ex.Message, eReportStatus.Error, 0);
            }
            return Servers;
        }

        /// <summary>
        /// The files of the server; null (with RawData and the progress telling why) when they
        /// cannot be read.
        /// </summary>
        public async Task<FileList> GetFiles(Server server, ReportProgressDelegate progress)
        {
            if (server.GetFilesLocal != null)
                return server.GetFilesLocal(server.Type.ToString());

            RawData = server.Type == Server.Types.HttpPost
                ? await HelperWeb.DownloadAsyncPost(server.Url, server.PostContent, "application/x-www-form-urlencoded")
                : await HelperWeb.DownloadAsyncResult(server.Url);
            if (!RawData.IsOk)
            {
                progress?.Invoke(RawData.ErrorMessage, eReportStatus.Error, 0);
                return null;
            }
            if (string.IsNullOrEmpty(RawData.ResultAsString))
                return null;

            Exception error;
            FileList list = server.DeserialiseFunc != null
                ? server.DeserialiseFunc(RawData.ResultAsString, out error)
                : HelperX.DeserialiseXmlString<FileList>(RawData.ResultAsString, out error);
            if (list == null)
            {
                progress?.Invoke(error?.Message, eReportStatus.Error, 0);
                return null;
            }
            list.OriginalUrl = list.OriginalUrl ?? server.Url;
            return list;
        }
    }
}
