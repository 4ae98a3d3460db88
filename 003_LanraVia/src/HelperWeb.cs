using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace LanraVia
{
    /// <summary>
    /// Downloads over HTTP: text results, form posts and files into a stream.
    /// </summary>
    public static class HelperWeb
    {
        public class DownloadResult
        {
            public bool IsOk { get; set; }

            public string ResultAsString { get; set; }

            public string ErrorMessage { get; set; }

            public HttpStatusCode StatusCode { get; set; }
        }

        /// <summary>
        /// The kind of a request; every kind is fetched the same way.
        /// </summary>
        public enum eWhat
        {
            Nop,
            mIO
        }

        static Func<bool> _isNetworkOk;
        static HttpClient _client;
        static HttpClient _clientGZip;

        /// <summary>
        /// Sets the check that tells whether the network is up; downloads fail at once while
        /// it says no.
        /// </summary>
        public static void InitNetStuff(Func<bool> isNetworkOk)
        {
            _isNetworkOk = isNetworkOk;
        }

        static HttpClient Client(bool useGZip)
        {
            if (useGZip)
                return _clientGZip ?? (_clientGZip = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate }));
            return _client ?? (_client = new HttpClient());
        }

        static bool NoNetwork(out DownloadResult result)
        {
            result = null;
            if (_isNetworkOk == null || _isNetworkOk())
                return false;
            result = new DownloadResult { IsOk = false, ErrorMessage = "No network" };
            return true;
        }

        static async Task<DownloadResult> ReadResult(HttpResponseMessage response)
        {
            string text = await response.Content.ReadAsStringAsync();
            return new DownloadResult
            {
                IsOk = response.IsSuccessStatusCode,
                StatusCode = response.StatusCode,
                ResultAsString = text,
                ErrorMessage = response.IsSuccessStatusCode ? null : $"{(int)response.StatusCode} {response.ReasonPhrase}"
            };
        }

        /// <summary>
        /// Gets the url as text; failures are returned in the result, never thrown.
        /// </summary>
        public static async Task<DownloadResult> DownloadAsyncResult(string url, eWhat what = eWhat.Nop)
        {
            if (NoNetwork(out DownloadResult offline))
                return offline;
            try
            {
                using (var response = await Client(false).GetAsync(url))
                    return await ReadResult(response);
            }
            catch (Exception ex)
            {
                return new DownloadResult { IsOk = false, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Posts the content with the given content type and returns the answer as text.
        /// </summary>
        public static async Task<DownloadResult> DownloadAsyncPost(string url, string content, string contentType)
        {
            if (NoNetwork(out DownloadResult offline))
                return offline;
            try
            {
                using (var body = new StringContent(content ?? "", Encoding.UTF8))
                {
                    if (!string.IsNullOrEmpty(contentType))
                        body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
                    using (var response = await Client(false).PostAsync(url, body))
                        return await ReadResult(response);
                }
            }
            catch (Exception ex)
            {
                return new DownloadResult { IsOk = false, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Copies the url into the stream, reporting the percentage done; false when the
        /// download failed or the progress asked to stop.
        /// </summary>
        public static async Task<bool> DownloadFile(string url, Stream stream, ReportProgressDelegate progress, bool useGZip)
        {
            if (NoNetwork(out DownloadResult offline))
            {
                progress?.Invoke(offline.ErrorMessage, eReportStatus.Error, 0);
                return false;
            }
            try
            {
                using (var response = await Client(useGZip).GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        progress?.Invoke($"{(int)response.StatusCode} {response.ReasonPhrase}", eReportStatus.Error, 0);
                        return false;
                    }

                    long? total = response.Content.Headers.ContentLength;
                    using (var input = await response.Content.ReadAsStreamAsync())
                    {
                        var buffer = new byte[81920];
                        long done = 0;
                        int lastPercent = -1;
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await stream.WriteAsync(buffer, 0, read);
                            done += read;
                            int percent = total > 0 ? (int)(done * 100 / total.Value) : 0;
                            if (progress != null && percent != lastPercent)
                            {
                                lastPercent = percent;
                                if (!progress(Geo.Units.FormatSizeMem(done), eReportStatus.Progress, percent))
                                    return false;
                            }
                        }
                    }
                }
                await stream.FlushAsync();
                return true;
            }
            catch (Exception ex)
            {
                progress?.Invoke(ex.Message, eReportStatus.Error, 0);
                return false;
            }
        }
    }
}
