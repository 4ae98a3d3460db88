/*
 * Connects to an FTP server at a fixed host and port and exposes its "/shared" folder as a cloud
 * service and external data provider that can list, upload, download and delete files. Every
 * operation builds a fresh request through CreateFtpWebRequest. Listing and delete replies are
 * read line by line by SendCommandAndGetAnswers, while uploads and downloads stream file contents
 * directly. Connect lists the server root, and only when that succeeds does it mark the status
 * Connected and fill the account string that GetAccountInfo returns. Download writes only to paths
 * that CombineInsideFolder confirms stay inside the target folder.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live;
using LanraVia.Live.Cloud;

namespace ZensaLix.Cloud
{
    public class FtpClient : ICloudServices, IExternalDataProvider
    {
        private string _ip_port;
        /// <summary>
        /// Set only by a successful Connect, so GetAccountInfo returns null before then.
        /// </summary>
        private string _account;
        
        public ConnectionStatus Status { get; private set; }
        public string StatusText { get; private set; }
        public string Name { get; set; } = "FTP";
        public string Info { get; } = "FTP test";
        /// <summary>
        /// Exposed only through the explicit IExternalDataProvider.Capabilities property.
        /// </summary>
        private readonly Capabilities _capabilities = Capabilities.Receive | Capabilities.Send;

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        public FtpClient(string ip_port)
        {
            _ip_port = ip_port;
        }
        public async Task<bool> Connect()
        {
            try
            {
                // The root listing serves as the connection test: if the server cannot be reached
                // or the login fails, this throws and the catch marks the status Error.
                var st = CreateFtpWebRequest("", WebRequestMethods.Ftp.ListDirectory);
                var answer = await SendCommandAndGetAnswers(st);
                answer.Find(x => x.EndsWith("Evernote"));

                Status = ConnectionStatus.Connected;
                _account = _ip_port + "/account";
                return true;
            }
            catch (Exception e)
            {
                Status = ConnectionStatus.Error;
                StatusText = HelperX.CreateExeptionMessage(e, false, $@"{Name}] service [{_ip_port}");
                return false;
            }
        }
        public void Disconnect()
        {
            
        }
        public async Task<string> GetAccountInfo()
        {
            try
            {
                return _account;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        Capabilities IExternalDataProvider.Capabilities => _capabilities;
        /// <summary>
        /// Uploads run one at a time in list order. Each Mark must be a FileItem whose Source is a
        /// local path, and the first failing upload stops the rest.
        /// </summary>
        public async Task Send(List<IMarkEx> marks)
        {
            foreach (var mark in marks)
            {
                var fi = mark.Mark as FileItem;
                await Upload(fi.Source);
            }
        }

        public async Task Remove(IMarkEx markex)
        {
            // Only the name in the FileItem's Properties is used, so the file with that name is
            // removed from "/shared".
            await Delete((markex.Mark as FileItem).Properties);
        }

        public Task<List<IMarkEx>> Receive()
        {
            throw new NotImplementedException();
        }

        public async Task<List<FileProperties>> GetFiles(Subtype subtype)
        {
            try
            {
                var result = new List<FileProperties>();
                var run = CreateFtpWebRequest("/shared", WebRequestMethods.Ftp.ListDirectoryDetails);
                var answer = await SendCommandAndGetAnswers(run);
                foreach (var line in answer)
                {
                    var fli = Convert(line);
                    // Lines that Convert rejects, and files whose names do not match the requested
                    // subtype, are skipped instead of failing the whole listing.
                    if (fli == null || !Filetypes.MatchContent(fli.Name, subtype))
                        continue;
                    result.Add(fli);
                }

                return result;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public async Task<bool> Upload(string localpathfile)
        {
            var sent = false;
            try
            {
                // Only the file name is kept, so "C:\data\a.txt" is uploaded as "/shared/a.txt"
                // and replaces any remote file with that name.
                var request = CreateFtpWebRequest("/shared/" + Path.GetFileName(localpathfile), WebRequestMethods.Ftp.UploadFile);
                using (var requestStream = await request.GetRequestStreamAsync())
                using (FileStream stream = File.OpenRead(localpathfile))
                {
                    // by coping between streams it will can do it in chunks, so it will not copy all the file into memory
                    await stream.CopyToAsync(requestStream);
                    // Set only after the whole local file has reached the request stream; the
                    // catch uses it to tell a late error apart from a partial upload.
                    sent = true;
                }
                return true;
            }
            catch (Exception e)
            {
                // An exception whose message holds "SSL/TLS" is taken as a finished upload only
                // once the whole file was sent, one holding "UPLOAD_DONE" always; both return
                // true. Any other error is rethrown.
                if (sent && e.Message.ContainsCaseInvariant("SSL/TLS"))
                    return true;
                if (e.Message.ContainsCaseInvariant("UPLOAD_DONE"))
                    return true;
                throw;
            }
        }

        private async Task<bool> Delete(FileProperties file)
        {
            FtpWebRequest request = null;
            try
            {
                request = CreateFtpWebRequest("/shared/" + file.Name, WebRequestMethods.Ftp.DeleteFile);
                var answ = await SendCommandAndGetAnswers(request);
                return true;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public async Task<bool> Download(FileProperties file, string localpath)
        {
            FtpWebResponse response = null;
            string lfile = "";
            try
            {
                var request = CreateFtpWebRequest("/shared/" + file.Name, WebRequestMethods.Ftp.DownloadFile);
                var response1 = await request.GetResponseAsync();
                response = response1 as FtpWebResponse;
                using (var responseStream = response.GetResponseStream())
                {
                    // The path is checked before anything is written, so a remote name such as
                    // "../x" that would leave localpath throws and no local file is touched.
                    lfile = CombineInsideFolder(localpath, file.Name);
                    // File.OpenWrite does not truncate an existing file, so without this delete a
                    // shorter download would leave old bytes at the end.
                    if (File.Exists(lfile))
                        File.Delete(lfile); //replace file for ftp to dl always
                    using (var fileStream = File.OpenWrite(lfile))
                    {
                        await responseStream.CopyToAsync(fileStream);
                    }
                    // The local path is recorded on the FileProperties only after the copy has
                    // finished.
                    file.SetDownloaded(lfile);
                }
                
                response.Close();
                return true;
            }
            catch (Exception e)
            {
                // An error after the copy still counts as success when the local file has exactly
                // the expected size in bytes.
                if (File.Exists(lfile) && new FileInfo(lfile).Length == file.SizeBytes)
                    return true;
                throw;
            }
        }

        private static string CombineInsideFolder(string localpath, string name)
        {
            // An empty or null localpath means the current directory, and names are checked
            // against its full path.
            var basedir = Path.GetFullPath(string.IsNullOrEmpty(localpath) ? "." : localpath);
            // The trailing separator keeps a sibling folder such as "dlx" from passing as inside
            // "dl".
            var prefix = basedir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basedir : basedir + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(basedir, name));
            // The comparison ignores case. For example, base "/home/u/dl" with name "../x.txt"
            // resolves to "/home/u/x.txt", which fails the prefix test and throws.
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException($"Remote file name '{name}' does not resolve to a file inside '{basedir}'");
            // The result is built from the unresolved localpath, so a relative folder gives a
            // relative path.
            return Path.Combine(localpath, name);
        }

        private FtpWebRequest CreateFtpWebRequest(string withfolder, string webrequestmethods_ftp)
        {
            var ftprequest = (FtpWebRequest) WebRequest.Create("ftp://" + _ip_port + "" + withfolder);
            ftprequest.Credentials = new NetworkCredential("Listen", "");
            // Every request uses passive mode and no keep-alive, so each call opens and closes its
            // own connection. The timeout is 5000 ms.
            ftprequest.UsePassive = true;
            ftprequest.Method = webrequestmethods_ftp;
            ftprequest.KeepAlive = false;
            ftprequest.Timeout = 5000;

            return ftprequest;
        }

        private async Task<List<string>> SendCommandAndGetAnswers(FtpWebRequest ftprequest)
        {
            List<string> answer = null;
            try
            {
                // GetResponse blocks, so it runs on a thread-pool thread. Server errors surface as
                // the exception awaited here.
                await Task.Run(() =>
                {
                    answer = new List<string>();

                    using (var sr = new StreamReader(ftprequest.GetResponse().GetResponseStream()))
                    {
                        string result;
                        while (!sr.EndOfStream)
                        {
                            result = sr.ReadLine();
                            // Blank lines are dropped, so callers see only non-empty reply lines.
                            if (!string.IsNullOrEmpty(result))
                                answer.Add(result);
                        }
                    }
                });
                return answer;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads one detailed listing line by fixed character columns: size at 29–41, date at
        /// 43–55, and name from 56 to the end.
        /// </summary>
        private FileProperties Convert(string line)
        {
            try
            {
                // Lines of 57 characters or fewer, such as a total line, yield null, as does any
                // exception through the outer catch.
                if (line.Length <= 57) return null;
                var ssize = line.Substring(29, 13).Trim();   // file-size
                string strdate = line.Substring(43, 13).Trim();   // date modified
                var name = line.Substring(56).Trim();    // name

                // A size that cannot be parsed leaves size at 0.
                long.TryParse(ssize, out var size);
                var dt = DateTime.Now;
                try
                {
                    // Recent entries show a time instead of a year, so they are parsed with the
                    // fixed year 2000 (for example "Mar 7 14:05"). Older entries use "MMM d yyyy".
                    // If either parse fails, dt keeps the current time.
                    if (strdate.Contains(":"))
                        dt = DateTime.ParseExact("2000 " + strdate, "yyyy MMM d HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    else
                        dt = DateTime.ParseExact(strdate, "MMM d yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception)
                { }

                var result = new FileProperties(null, name, dt, size, false);

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public Task<bool> Init(eExport which_cloud, ReportProgressDelegate reportprogress)
        {
            throw new NotImplementedException();
        }

        public LoginStatus CheckLoginSuccess(string received)
        {
            throw new NotImplementedException();
        }
    }
}
