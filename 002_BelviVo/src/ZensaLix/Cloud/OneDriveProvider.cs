/*
 * Connects to a OneDrive account through an OAuth provider and keeps its files in one named folder
 * under the drive root, caching that folder's item id once Connect succeeds. Connect
 * authenticates, then finds the folder among the root's children or creates it. The listing,
 * download, upload and delete calls each build a bearer-token HttpClient from the stored account
 * and address items by id through Graph v1.0 URLs. Connect and GetFiles report problems through
 * Status and StatusText, while Download, Upload and Delete throw on a non-success response. Send
 * connects on demand before uploading, and Receive is not supported.
 */
using System;
using SimpleAuth;
using LanraVia;
using System.Net.Http;
using SimpleAuth.Providers;
using System.Threading.Tasks;
using System.IO;
using LanraVia.Live.Cloud;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Files;

namespace ZensaLix.Cloud
{
    public class OneDriveProvider : ICloudServices, IExternalDataProvider
    {
        /// <summary>
        /// OAuth API object built in the constructor; Connect authenticates through it and
        /// Disconnect logs out through it.
        /// </summary>
        OAuthApi _provider;
        /// <summary>
        /// Set by Connect from the Authenticate result; its Token feeds every HTTP client, so
        /// Connect must succeed before GetFiles, Download, Upload or Delete run.
        /// </summary>
        OAuthAccount _account;
        /// <summary>
        /// Item id of the share folder under the drive root, empty until CreateRootFolder finds it
        /// and reset by Disconnect; GetFiles and Upload put it into their item URLs.
        /// </summary>
        string _idQvmdata = "";
        ConnectionStatus stat;
        public ConnectionStatus Status
        {
            get { return stat; }
            private set { stat = value; }
        }

        private string statustext;
        public string StatusText
        {
            get { return statustext; }
            private set { statustext = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private readonly string info;
        public string Info
        {
            get { return info; }
        }

        private readonly Capabilities capabilities;

        /// <summary>
        /// Offers no parameter control for a send and always returns null.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        public OneDriveProvider(string parameter)
        {
            name = "Graz Onedrive";
            info = "sdsd";
            // Flags are combined with bitwise OR, so all three capabilities are reported together
            // through IExternalDataProvider.Capabilities.
            capabilities = Capabilities.RemoteSharing | Capabilities.LocalFilesFull | Capabilities.KeepTransferredDate;
            _provider = new MicrosoftLiveConnectApi(
                "YOUR_CLIENT_ID",
                "YOUR_CLIENT_SECRET",
                "http://localhost:32345/oauth/redirect",
                "http://localhost:32345/oauth/redirect",
                    handler: null);
            // Scopes are assigned before any Authenticate call, so the token obtained in Connect
            // carries drive read, drive write and offline access.
            _provider.Scopes = new[] { "wl.skydrive", "wl.skydrive_update", "wl.offline_access" };
        }

        /// <summary>
        /// Returns true only when authentication and the folder lookup or creation both finish.
        /// Cancellation leaves Disconnected with localized text, and any other exception leaves
        /// Failed with the exception message; both return false.
        /// </summary>
        public async Task<bool> Connect()
        {
            try
            {
                var a = await _provider.Authenticate();
                _account = a as OAuthAccount;
                // account has been authenticated and the api understands the account
                // we can use the api to access the supported web resource
                await CreateRoot();
                Status = ConnectionStatus.Connected;
                StatusText = "";
                return true;
            }
            catch (TaskCanceledException)
            {
                Status = ConnectionStatus.Disconnected;
                StatusText = L.LL.cancelled;
            }
            catch (Exception ex)
            {
                Status = ConnectionStatus.Failed;
                StatusText = HelperX.CreateExeptionMessage(ex);
            }
            return false;
        }

        /// <summary>
        /// Clears the refresh token and the cached folder id, so the next Connect authenticates
        /// again and looks the folder up again.
        /// </summary>
        public void Disconnect()
        {
            Status = ConnectionStatus.Disconnected;
            _account.RefreshToken = "";
            _idQvmdata = "";
            _provider.Logout();
        }

        private async Task CreateRoot()
        {
            // Task.Run with an async lambda returns a task that completes only when
            // CreateRootFolder's own task completes, so Connect waits for the folder id before
            // reporting Connected.
            await Task.Run(() => CreateRootFolder());
        }

        /// <summary>
        /// Matches the folder name exactly and case-sensitively against the root's children. When
        /// the folder is missing it posts a create request, and on success it runs the whole lookup
        /// again so the id comes from a fresh listing rather than from the POST response.
        /// </summary>
        private async Task CreateRootFolder()
        {
            HttpClient client = HttpClientWithToken.GetWithToken(_account.Token);
            // The same children URL serves both the listing GET and the child-creating POST.
            string url = "https://graph.microsoft.com/v1.0/me/drive/root/children";
            var response = await client.GetAsync(url);
            if (!response.IsSuccessStatusCode)
                throw new Exception(response.ToString());

            var json = await response.Content.ReadAsStringAsync();
            var parsed = JsonConvert.DeserializeObject<OneDriveJson.Rootobject>(json);
            string qvmroot = "QlikShare";
            var folder = parsed.value.FirstOrDefault(f => f.name == qvmroot);
            if (folder != null)
            {
                _idQvmdata = folder.id;
                return;
            }

            // folder is missing: create it, then look it up again
            var content = new StringContent("{ \"name\": \"" + qvmroot + "\", \"folder\": { } }", Encoding.UTF8, "application/json");
            response = await client.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
                await CreateRoot();
            else
                throw new Exception(response.ToString());
        }

        Capabilities IExternalDataProvider.Capabilities
        {
            get
            {
                return capabilities;
            }
        }

        /// <summary>
        /// Connects only when not already Connected. If connecting fails, the marks are skipped
        /// without an error and Status holds the reason. Uploads run one at a time, each awaited
        /// before the next.
        /// </summary>
        async Task IExternalDataProvider.Send(List<IMarkEx> marks)
        {
            bool connected = Status == ConnectionStatus.Connected;
            if (!connected)
                connected = await Connect();

            if (connected)
                foreach (var mark in marks)
                    await Upload((mark.Mark as FileItem).Source);
        }

        async Task IExternalDataProvider.Remove(IMarkEx markex)
        {
            // Passes the file item's Properties, whose ForeignSource Delete reads as the drive
            // item.
            await Delete((markex.Mark as FileItem).Properties);
        }

        Task<List<IMarkEx>> IExternalDataProvider.Receive()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the localized success text without querying the account.
        /// </summary>
        public Task<string> GetAccountInfo()
        {
            string accountinfo = L.LL.SuccesfulConnect;
            return Task.FromResult(accountinfo);
        }

        /// <summary>
        /// Lists the cached folder's children and keeps only names that Filetypes.MatchContent
        /// accepts for the subtype, passing each parsed item to its FileProperties. Any failure
        /// sets Failed and returns the files collected so far, which is an empty list when the
        /// request itself fails.
        /// </summary>
        public async Task<List<FileProperties>> GetFiles(LanraVia.Files.Subtype subtype)
        {
            var files = new List<FileProperties>();

            try
            {
                HttpClient client = HttpClientWithToken.GetWithToken(_account.Token);
                var response = await client.GetAsync("https://graph.microsoft.com/v1.0/me/drive/items/" + _idQvmdata + "/children/");
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var parsed = JsonConvert.DeserializeObject<OneDriveJson.Rootobject>(json);
                    var value = parsed?.value;
                    foreach (var item in value)
                    {
                        if (Filetypes.MatchContent(item.name, subtype))
                            files.Add(new FileProperties(item, item.name, item.lastModifiedDateTime, item.size, false));
                    }
                }
                else
                    throw new Exception(response.ToString());
            }
            catch (Exception ex)
            {
                Status = ConnectionStatus.Failed;
                StatusText = HelperX.CreateExeptionMessage(ex);
            }
            return files;
        }

        /// <summary>
        /// Streams the item's content into localpath under the item's name and then records the
        /// full path on the FileProperties. It returns true or throws.
        /// </summary>
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            var v = file.ForeignSource as OneDriveJson.Value;
            HttpClient client = HttpClientWithToken.GetWithToken(_account.Token);
            var response = await client.GetAsync("https://graph.microsoft.com/v1.0/me/drive/items/" + v.id + "/content/");
            if (response.IsSuccessStatusCode)
            {
                using (var s = await response.Content.ReadAsStreamAsync())
                {
                    string fn = Path.Combine(localpath, v.name);
                    // The name comes from the server. For example, localpath "C:\data" with name
                    // "..\x.txt" resolves to "C:\x.txt", which lies outside "C:\data\", so the
                    // download is refused.
                    if (!IsInsideFolder(localpath, fn))
                        throw new Exception("Invalid file name: " + v.name);
                    // File.OpenWrite does not truncate, so an existing longer file would keep its
                    // trailing bytes; deleting first makes the written file exactly the downloaded
                    // content.
                    if (File.Exists(fn))
                        File.Delete(fn);
                    using (FileStream fileToSave = File.OpenWrite(fn))
                    {
                        await s.CopyToAsync(fileToSave);
                    }
                    file.SetDownloaded(fn);
                }
                return true;
            }
            throw new Exception(response.ToString());
        }

        /// <summary>
        /// An empty folder means the current directory. The separator is appended so that
        /// "C:\data2\f" does not count as inside "C:\data", and the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Works in two requests. First it creates an upload session addressed by the file name
        /// relative to the folder id, with conflict behaviour "replace" so an existing file is
        /// overwritten. Then it sends the whole file in one PUT to the returned upload URL.
        /// </summary>
        public async Task<bool> Upload(string localpathfile)
        {
            HttpClient client = HttpClientWithToken.GetWithToken(_account.Token);
            string filename = Path.GetFileName(localpathfile);
            var response = await client.PostAsync("https://graph.microsoft.com/v1.0/me/drive/items/" + _idQvmdata + ":/" + filename + ":/createUploadSession",
                new StringContent("{\"item\": { \"@microsoft.graph.conflictBehavior\": \"replace\"}}", Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<OneDriveJson.createuploadsession_answer>(json);

                // Now upload the source file
                using (var sourceFileStream = File.OpenRead(localpathfile))
                {
                    using (var fileContent = new StreamContent(sourceFileStream))
                    {
                        // Declares the whole file as a single range. For example, a 1000-byte file
                        // sends "bytes 0-999/1000".
                        fileContent.Headers.ContentRange = new System.Net.Http.Headers.ContentRangeHeaderValue(0, sourceFileStream.Length - 1, sourceFileStream.Length);

                        var response1 = await client.PutAsync(result.uploadUrl, fileContent);
                        var s1 = await response1.Content.ReadAsStringAsync();

                        if (response1.IsSuccessStatusCode)
                        {
                            var result1 = JsonConvert.DeserializeObject<OneDriveJson.Value>(s1);
                            // Reports the name the server gives the finished item.
                            StatusText = result1.name;
                            return true;
                        }
                        // Adds the response body to the message so the server's error details
                        // reach the caller.
                        throw new Exception(response1.ToString() + "\n" + s1);
                    }
                }
            }
            throw new Exception(response.ToString());
        }

        /// <summary>
        /// Deletes by the id of the drive item held in ForeignSource, returning true on success and
        /// throwing otherwise.
        /// </summary>
        public async Task<bool> Delete(FileProperties file)
        {
            var v = file.ForeignSource as OneDriveJson.Value;
            HttpClient client = HttpClientWithToken.GetWithToken(_account.Token);

            string uri = "https://graph.microsoft.com/v1.0/me/drive/items/" + v.id;
            HttpResponseMessage response = await client.DeleteAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            throw new Exception(response.ToString());
        }

        /// <summary>
        /// Property names copy the JSON keys exactly, so Json.NET binds them by name without
        /// attributes.
        /// </summary>
        public class Rootobject_me
        {
            public string id { get; set; }
            public string name { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public object gender { get; set; }
            public string locale { get; set; }
        }

        /// <summary>
        /// The data array holds one Datum per entry, with nested From and Shared_With objects for
        /// the owner and sharing fields.
        /// </summary>
        public class Rootobject_files
        {
            public Datum[] data { get; set; }

            public class Datum
            {
                public string id { get; set; }
                public From from { get; set; }
                public string name { get; set; }
                public string description { get; set; }
                public string parent_id { get; set; }
                public long size { get; set; }
                public string upload_location { get; set; }
                public int comments_count { get; set; }
                public bool comments_enabled { get; set; }
                public bool is_embeddable { get; set; }
                public int count { get; set; }
                public string link { get; set; }
                public string type { get; set; }
                public Shared_With shared_with { get; set; }
                public DateTime created_time { get; set; }
                public DateTime updated_time { get; set; }
                public DateTime client_updated_time { get; set; }
                public string source { get; set; }
            }

            public class From
            {
                public string name { get; set; }
                public string id { get; set; }
            }

            public class Shared_With
            {
                public string access { get; set; }
            }
        }

        public class create_folder_request
        {
            public string name { get; set; }
        }

        public class upload_file_answer
        {
            public string id { get; set; }
            public string name { get; set; }
            public string source { get; set; }
        }
    }
}
