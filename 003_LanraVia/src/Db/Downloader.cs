using System.Net.Http;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    public class Downloader
    {
        private static readonly HttpClient _client = new HttpClient();

        public Task<string> DownloadAsString(string a_url)
        {
            return _client.GetStringAsync(a_url);
        }
    }
}
