using System.IO;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Packages
{
    public partial class PackageManager
    {
        /// <summary>
        /// The servers kept in the package files; without that file, those listed at the default
        /// address.
        /// </summary>
        public async Task<QvFiles> GetDefaultQvFiles()
        {
            if (File.Exists(AllMyData.PackageFiles))
                return QvFiles.FromFile(AllMyData.PackageFiles);
            var qvfiles = new QvFiles();
            await qvfiles.GetServers(_progress, QvFiles.DefaultServerListQvx2022);
            return qvfiles;
        }

        /// <summary>
        /// Puts the server into the servers kept in the file (in place of the one with its
        /// address) and hands them back.
        /// </summary>
        public Task<QvFiles> EditQvFiles(QvFiles.Server a_server, string a_file, string a_serverName)
        {
            var qvfiles = QvFiles.FromFile(a_file);
            int i = qvfiles.Servers.FindIndex(s => s.QvUrl == a_server.QvUrl);
            if (i < 0)
                qvfiles.Servers.Add(a_server);
            else
                qvfiles.Servers[i] = a_server;
            qvfiles.ToFile(a_file);
            return Task.FromResult(qvfiles);
        }
    }
}
