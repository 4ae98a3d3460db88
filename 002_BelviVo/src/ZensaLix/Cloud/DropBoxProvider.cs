/*
 * Connects to a Dropbox account through SimpleAuth's OAuth flow, then exchanges files with it
 * through HTTP POST requests made with the account's access token. Connect authenticates, stores
 * the resulting OAuthAccount and creates the app folder, and every later call (GetAccountInfo,
 * GetFiles, Download, Upload, Delete) reads _account.Token, so Connect must succeed first. The
 * nested classes are JSON shapes, serialized with Newtonsoft.Json as request bodies or header
 * values and deserialized from answers. GetFiles wraps each listed entry in a FileProperties whose
 * ForeignSource keeps that entry, and Download and Delete read it back for the remote path.
 * GetAccountInfo and GetFiles report errors through Status and StatusText, while Download, Upload
 * and Delete let them reach the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live.Cloud;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text;
using SimpleAuth.Providers;
using SimpleAuth;
using System.Net.Http;
using Wj;

namespace ZensaLix.Cloud
{
    public class DropBoxProvider : ICloudServices, IExternalDataProvider
    {
        /// <summary>
        /// Created in the constructor; cast to AuthenticatedApi for Authenticate in Connect and
        /// used for Logout in Disconnect.
        /// </summary>
        OAuthApi _provider;
        /// <summary>
        /// Null until Connect succeeds, and null after Connect if the returned account is not an
        /// OAuthAccount, because it is assigned with an "as" cast.
        /// </summary>
        OAuthAccount _account;

        private ConnectionStatus _status;
        /// <summary>
        /// Only this class sets it: Connected after a full Connect, NotConnected on cancel or
        /// Disconnect, Failed after an error in Connect, GetAccountInfo or GetFiles.
        /// </summary>
        public ConnectionStatus Status
        {
            get { return this._status; }
            private set { this._status = value; }
        }

        private string _statusText;
        public string StatusText
        {
            get { return this._statusText; }
            private set { this._statusText = value; }
        }

        private string _name;
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        private readonly string _info;
        public string Info
        {
            get { return this._info; }
        }

        /// <summary>
        /// Set once in the constructor and exposed only through the explicit
        /// IExternalDataProvider.Capabilities property.
        /// </summary>
        readonly Capabilities capabilities;

        /// <summary>
        /// Returns no control, so callers get null for this provider.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        /// <summary>
        /// Sets the name, info text, capability flags and API object only; no network request
        /// happens until Connect.
        /// </summary>
        public DropBoxProvider(string parameter)
        {
            Name = "DropBox";
            _info = "Upload and download files to your drop box account";
            capabilities = Capabilities.eSendFilter | Capabilities.eReceiveFilter | Capabilities.eAccountInput | Capabilities.eFolderSelect;
            _provider = new SimpleAuth.Providers.DropBoxApi("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET", SJ0.Q903(14174), "code", null);
        }

        /// <summary>
        /// Returns true only when both authentication and app-folder creation finish. A cancelled
        /// login gives NotConnected with a fixed message; any other exception, including one from
        /// CreateRoot, gives Failed with text built by HelperX. The cancellation clause must stay
        /// first, since the general Exception clause would also match it.
        /// </summary>
        public async Task<bool> Connect()
        {
            bool ok;
            try
            {
                Task<SimpleAuth.Account> simpleAuthAccountTask = ((AuthenticatedApi)this._provider).Authenticate();
                SimpleAuth.Account account = await simpleAuthAccountTask;
                this._account = account as OAuthAccount;
                // Runs before Status becomes Connected, so if the folder request fails the status
                // ends as Failed even though authentication succeeded.
                await CreateRoot();
                this.Status = ConnectionStatus.Connected;
                this.StatusText = string.Empty;
                ok = true;
            }
            catch (TaskCanceledException)
            {
                this.Status = ConnectionStatus.NotConnected;
                this.StatusText = "Connect to dropbox canceled";
                ok = false;
            }
            catch (Exception eX)
            {
                this.Status = ConnectionStatus.Failed;
                this.StatusText = HelperX.CreateExeptionMessage(eX, true, null);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Assumes Connect has set _account; the refresh token is cleared on the account before the
        /// provider logs out.
        /// </summary>
        public void Disconnect()
        {
            this.Status = ConnectionStatus.NotConnected;
            this._account.RefreshToken = string.Empty;
            this._provider.Logout();
        }

        /// <summary>
        /// Task.Run with a Func&lt;Task&gt; unwraps the inner task, so awaiting here waits until
        /// CreateAppFolder has finished, not just started.
        /// </summary>
        private async Task CreateRoot()
        {
            await Task.Run(new Func<Task>(CreateAppFolder));
        }

        private async Task CreateAppFolder()
        {
            HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
            var folder = new create_folder_v2_request();
            folder.path = SJ0.Q903(175308);
            // autorename is not set, so it serializes as false.
            StringContent content = new StringContent(JsonConvert.SerializeObject(folder), System.Text.Encoding.UTF8, SJ0.Q903(175330));
            string action = SJ0.Q903(175366);
            var answer = await client.PostAsync(action, content);
            // A Conflict answer, which a create request can return when the path is already taken,
            // is accepted along with success codes, so connecting again does not fail; every other
            // status throws with the response body as message.
            if (!answer.IsSuccessStatusCode && answer.StatusCode != System.Net.HttpStatusCode.Conflict)
            {
                string errortext = await answer.Content.ReadAsStringAsync();
                throw new Exception(errortext);
            }
        }

        Capabilities IExternalDataProvider.Capabilities
        {
            get { return capabilities; }
        }

        /// <summary>
        /// Uploads one mark at a time; each upload is awaited before the next, so an exception
        /// stops the remaining marks.
        /// </summary>
        async Task IExternalDataProvider.Send(List<IMarkEx> marks)
        {
            foreach (IMarkEx mark in marks)
            {
                await Upload((mark.Mark as FileItem).Source);
            }
        }

        /// <summary>
        /// Passes the mark's FileProperties to Delete, which expects its ForeignSource to be an
        /// entry from GetFiles.
        /// </summary>
        async Task IExternalDataProvider.Remove(IMarkEx markex)
        {
            await Delete((markex.Mark as FileItem).Properties);
        }

        /// <summary>
        /// Receiving is not supported; GetFiles and Download are used for incoming files instead.
        /// </summary>
        Task<List<IMarkEx>> IExternalDataProvider.Receive()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an empty string when the request or parsing fails, with the failure recorded in
        /// Status and StatusText. The lambda assigns the captured local, and awaiting Task.Run
        /// ensures that assignment is done before the return.
        /// </summary>
        public async Task<string> GetAccountInfo()
        {
            string accountinfo = string.Empty;
            await Task.Run(async () =>
            {
                try
                {
                    HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
                    string action = SJ0.Q903(191568);
                    var answer = await client.PostAsync(action, null);
                    if (!answer.IsSuccessStatusCode)
                    {
                        // HttpResponseMessage.ToString gives the status line and headers, which
                        // become the exception message.
                        throw new Exception(answer.ToString());
                    }
                    string accountanswer = await answer.Content.ReadAsStringAsync();
                    get_current_account_answer cac = JsonConvert.DeserializeObject<get_current_account_answer>(accountanswer);
                    accountinfo = cac.name.display_name + SJ0.Q903(902) + cac.email;
                }
                catch (Exception eX)
                {
                    this.Status = ConnectionStatus.Failed;
                    this.StatusText = HelperX.CreateExeptionMessage(eX, true, null);
                }
            });
            return accountinfo;
        }

        /// <summary>
        /// Newtonsoft maps JSON keys to these property names; only name.display_name and email are
        /// read here.
        /// </summary>
        public class get_current_account_answer
        {
            public string account_id { get; set; }
            public Name name { get; set; }
            public string email { get; set; }
            public bool email_verified { get; set; }
            public bool disabled { get; set; }
            public string country { get; set; }
            public string locale { get; set; }
            public string referral_link { get; set; }
            public bool is_paired { get; set; }
            public Account_Type account_type { get; set; }
            public Root_Info root_info { get; set; }

            public class Name
            {
                public string given_name { get; set; }
                public string surname { get; set; }
                public string familiar_name { get; set; }
                public string display_name { get; set; }
                public string abbreviated_name { get; set; }
            }

            public class Account_Type
            {
                public string tag { get; set; }
            }

            public class Root_Info
            {
                public string tag { get; set; }
                public string root_namespace_id { get; set; }
                public string home_namespace_id { get; set; }
            }
        }

        /// <summary>
        /// Sent by CreateAppFolder with only path set.
        /// </summary>
        public class create_folder_v2_request
        {
            public string path { get; set; }
            public bool autorename { get; set; }

        }

        /// <summary>
        /// Used for the folder listing and reused with a single file path for Download and Delete.
        /// </summary>
        public class list_folder_request
        {
            public string path { get; set; }

        }

        /// <summary>
        /// GetFiles reads entries from this one answer; cursor and has_more are not consulted.
        /// </summary>
        public class list_folder_answer
        {
            public Entry[] entries { get; set; }
            public string cursor { get; set; }
            public bool has_more { get; set; }

            /// <summary>
            /// Kept as FileProperties.ForeignSource so Download and Delete can reach path_display
            /// and name.
            /// </summary>
            public class Entry
            {
                public string tag { get; set; }
                public string name { get; set; }
                public string path_lower { get; set; }
                public string path_display { get; set; }
                public string id { get; set; }
                public DateTime client_modified { get; set; }
                public DateTime server_modified { get; set; }
                public string rev { get; set; }
                public long size { get; set; }
                public string content_hash { get; set; }
            }
        }

        /// <summary>
        /// autorename and mute start as true, so they serialize as true unless changed; Upload sets
        /// path and mode.
        /// </summary>
        public class upload_file_request
        {
            public string path { get; set; }
            public string mode { get; set; }
            public bool autorename { get; set; } = true;
            public bool mute { get; set; } = true;
        }

        /// <summary>
        /// Upload reads only name, which it puts into StatusText.
        /// </summary>
        public class upload_file_answer
        {
            public string name { get; set; }
            public string path_lower { get; set; }
            public string path_display { get; set; }
            public string id { get; set; }
            public DateTime client_modified { get; set; }
            public DateTime server_modified { get; set; }
            public string rev { get; set; }
            public long size { get; set; }
            public string content_hash { get; set; }
        }

        /// <summary>
        /// Lists one remote folder and keeps entries whose path_lower Filetypes.MatchContent
        /// accepts for the subtype; e.g. 3 entries of which 2 match give a list of 2. On an
        /// exception the list collected so far is returned and Status becomes Failed.
        /// </summary>
        public async Task<List<FileProperties>> GetFiles(Subtype subtype)
        {
            var listfiles = new List<FileProperties>();
            try
            {
                HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
                list_folder_answer.Entry[] einträge = null;
                {
                    var data = new list_folder_request();
                    data.path = SJ0.Q903(175308);
                    var jsondata = JsonConvert.SerializeObject(data);
                    {
                        StringContent content;
                        content = new StringContent(jsondata, System.Text.Encoding.UTF8, SJ0.Q903(175330));

                        var answer = await client.PostAsync(SJ0.Q903(175742), content);
                        if (answer.IsSuccessStatusCode)
                        {
                            var answerfile = await (answer.Content).ReadAsStringAsync();
                            var listfolderanswer = JsonConvert.DeserializeObject<list_folder_answer>(answerfile);
                            // A null answer or missing entries leaves einträge null.
                            einträge = listfolderanswer?.entries;
                        }
                        else
                        {
                            throw new Exception(answer.ToString());
                        }
                    }
                    // With einträge null, einträge?.Length is null and "i < null" is false, so the
                    // loop is skipped and an empty list results.
                    for (int i = 0; i < einträge?.Length; i++)
                    {
                        var eintrag = einträge[i];
                        if (Filetypes.MatchContent(eintrag.path_lower, subtype))
                        {
                            var foreignsource = eintrag;
                            // The raw entry goes in as ForeignSource, with name, server time and
                            // size taken from it.
                            var status = new LanraVia.Files.FileProperties(foreignsource, eintrag.name, eintrag.server_modified, eintrag.size, false);
                            listfiles.Add(status);
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                this.Status = ConnectionStatus.Failed;
                this.StatusText = HelperX.CreateExeptionMessage(eX, true, null);
            }
            return listfiles;
        }

        /// <summary>
        /// The path argument travels as JSON in a request header and the body is empty; the
        /// response stream is written to localpath combined with the entry name, and true is
        /// returned only after the file is written and marked downloaded.
        /// </summary>
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            var ok = false;
            try
            {
                // Requires a FileProperties built by GetFiles; any other ForeignSource makes
                // entrie null.
                list_folder_answer.Entry entrie = file.ForeignSource as list_folder_answer.Entry;
                HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
                {
                    var data = new list_folder_request();
                    data.path = (entrie.path_display);
                    var jsondata = JsonConvert.SerializeObject(data);
                    // Adds the header to this client's default headers, so it goes with every
                    // request the client sends.
                    client.DefaultRequestHeaders.Add(SJ0.Q903(175610), jsondata);
                    var answer = await client.PostAsync(SJ0.Q903(175644), null);
                    if (answer.IsSuccessStatusCode)
                    {
                        using (Stream bytes = await (answer.Content).ReadAsStreamAsync())
                        {
                            var filename = System.IO.Path.Combine((localpath), (entrie.name));
                            // File.OpenWrite does not truncate, so an existing longer file would
                            // keep trailing old bytes; deleting it first leaves exactly the
                            // downloaded content.
                            if (File.Exists(filename))
                                File.Delete(filename);
                            FileStream fs = null;
                            try
                            {
                                fs = File.OpenWrite(filename);
                                await bytes.CopyToAsync(fs);
                            }
                            finally
                            {
                                fs?.Dispose();
                            }
                            (file).SetDownloaded(filename);
                        }
                        ok = true;
                    }
                    else
                    {
                        throw new Exception(answer.ToString());
                    }
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
            return ok;
        }

        /// <summary>
        /// The remote path is a fixed prefix plus only the local file name, so C:\a\x.txt and
        /// C:\b\x.txt both target the same remote path. StatusText is cleared first and holds the
        /// returned name after success; failures propagate.
        /// </summary>
        public async Task<bool> Upload(string localpathfile)
        {
            var ok = false;
            try
            {
                StatusText = string.Empty;
                HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
                var upload = new upload_file_request();
                upload.path = (SJ0.Q903(175838) + Path.GetFileName(localpathfile));
                upload.mode = (SJ0.Q903(175862));
                var jsondata = JsonConvert.SerializeObject(upload);
                // The upload arguments go in a header as JSON, because the body carries the raw
                // file bytes.
                client.DefaultRequestHeaders.Add(SJ0.Q903(175610), jsondata);
                FileStream fs = null;
                try
                {
                    fs = File.OpenRead(localpathfile);
                    // The file stream is the request body; it is also disposed in the finally
                    // block if opening or sending fails.
                    using (StreamContent strContent = new StreamContent(fs))
                    {
                        strContent.Headers.Add(SJ0.Q903(175872), SJ0.Q903(175900));
                        var answer = await client.PostAsync(SJ0.Q903(175952), strContent);
                        if (answer.IsSuccessStatusCode)
                        {
                            var serveranswer = await (answer.Content).ReadAsStringAsync();
                            var uploadanswer = JsonConvert.DeserializeObject<upload_file_answer>(serveranswer);
                            StatusText = uploadanswer.name;
                            ok = true;
                        }
                        else
                        {
                            throw new Exception(answer.ToString());
                        }
                    }
                }
                finally
                {
                    fs?.Dispose();
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
            return ok;
        }

        /// <summary>
        /// Removes the entry's path_display with a JSON body; returns true on a success code and
        /// throws otherwise.
        /// </summary>
        public async Task<bool> Delete(FileProperties file)
        {
            var ok = false;
            try
            {
                list_folder_answer.Entry entrie = file.ForeignSource as list_folder_answer.Entry;
                HttpClient client = HttpClientWithToken.GetWithToken(this._account.Token);
                {
                    var data = new list_folder_request();
                    {
                        data.path = entrie.path_display;
                    }
                    StringContent strContent = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, SJ0.Q903(175330));
                    {
                        string action = SJ0.Q903(175518);
                        var answer = await client.PostAsync(action, strContent);
                        if (answer.IsSuccessStatusCode)
                        {
                            ok = true;
                        }
                        else
                        {
                            throw new Exception(answer.ToString());
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
            return ok;
        }

        /// <summary>
        /// Not supported by this provider; calling it throws.
        /// </summary>
        public Task<bool> Init(eExport which_cloud, ReportProgressDelegate reportprogress)
        {
            throw new NotSupportedException();
        }

        public LoginStatus CheckLoginSuccess(string received)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reading any of these three members throws NotSupportedException, so callers must not
        /// query them for this provider.
        /// </summary>
        public Providers Provider
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string RefreshToken
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
