using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// Elevation models served by a portal.
    /// </summary>
    public static class QvxDemWms
    {
        /// <summary>
        /// Downloads the elevation model of the url into the Dems folder of the home folder and
        /// adds it to the local models; null when the download failed. A model downloaded before
        /// is not loaded again.
        /// </summary>
        public static async Task<LocalDem> GetDEM(string a_url)
        {
            var known = LocalDemManager.Dems.FirstOrDefault(d => d.Uid == a_url);
            if (known != null)
                return known;
            string folder = Path.Combine(Rootfolder.Root ?? Path.GetTempPath(), "Dems");
            Directory.CreateDirectory(folder);
            string name = Path.GetFileName(new Uri(a_url).LocalPath);
            string path = Path.Combine(folder, name);
            bool ok;
            using (var file = File.Create(path))
                ok = await HelperWeb.DownloadFile(a_url, file, null, false);
            if (!ok)
            {
                File.Delete(path);
                return null;
            }
            var dem = new LocalDem { Name = Path.GetFileNameWithoutExtension(name), Url = path, Uid = a_url };
            LocalDemManager.Dems.Add(dem);
            return dem;
        }
    }
}
