using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;

namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// One HTTP client per authorization, kept for the life of the program.
    /// </summary>
    public static class MyHttpClient
    {
        static readonly ConcurrentDictionary<string, HttpClient> _clients = new ConcurrentDictionary<string, HttpClient>();

        public static HttpClient GetInstance(AuthenticationHeaderValue authorization)
        {
            string key = authorization?.ToString() ?? "";
            return _clients.GetOrAdd(key, k =>
            {
                var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = authorization;
                return client;
            });
        }
    }
}
