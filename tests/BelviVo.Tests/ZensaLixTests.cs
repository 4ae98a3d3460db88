using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Files;
using ZensaLix.Cloud;
using Xunit;

namespace BelviVo.Tests
{
    public class ZensaLixTests
    {
        /// <summary>
        /// A small FTP server on 127.0.0.1 (passive mode): its files live in a dictionary keyed by
        /// path; LIST gives the long format the client parses by column, NLST the names alone.
        /// </summary>
        sealed class LoopbackFtpServer : IDisposable
        {
            readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
            /// <summary>When set, STOR is refused with this reply.</summary>
            public string StorRefusal;

            public LoopbackFtpServer()
            {
                _listener.Start();
                Task.Run(AcceptLoop);
            }

            public string Address => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

            async Task AcceptLoop()
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await _listener.AcceptTcpClientAsync(); }
                    catch { return; }
                    _ = Task.Run(() => Serve(client));
                }
            }

            async Task Serve(TcpClient client)
            {
                using (client)
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    string cwd = "/";
                    TcpListener data = null;
                    await writer.WriteLineAsync("220 ready");
                    string line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        string cmd = line.Split(' ')[0].ToUpperInvariant();
                        string arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                        string path = arg.StartsWith("/") ? arg : cwd.TrimEnd('/') + "/" + arg;
                        switch (cmd)
                        {
                            case "USER": await writer.WriteLineAsync("331 password"); break;
                            case "PASS": await writer.WriteLineAsync("230 logged in"); break;
                            case "PWD": await writer.WriteLineAsync("257 \"" + cwd + "\""); break;
                            case "CWD": cwd = path; await writer.WriteLineAsync("250 ok"); break;
                            case "PASV":
                                data = new TcpListener(IPAddress.Loopback, 0);
                                data.Start();
                                int port = ((IPEndPoint)data.LocalEndpoint).Port;
                                await writer.WriteLineAsync($"227 Entering Passive Mode (127,0,0,1,{port / 256},{port % 256})");
                                break;
                            case "NLST":
                            case "LIST":
                                await Transfer(writer, data, async s =>
                                {
                                    string dir = (arg == "" ? cwd : path).TrimEnd('/') + "/";
                                    var text = new StringBuilder();
                                    foreach (var f in Files.Where(f => f.Key.StartsWith(dir) && f.Key.IndexOf('/', dir.Length) < 0))
                                        text.Append((cmd == "NLST" ? "" : "-rw-r--r--   1 owner    group".PadRight(29) + f.Value.Length.ToString().PadLeft(13) + " Mar  5 14:07 ") + f.Key.Substring(dir.Length) + "\r\n");
                                    byte[] bytes = Encoding.ASCII.GetBytes(text.ToString());
                                    await s.WriteAsync(bytes, 0, bytes.Length);
                                });
                                break;
                            case "RETR":
                                if (!Files.ContainsKey(path))
                                {
                                    await writer.WriteLineAsync("550 no such file");
                                    break;
                                }
                                await Transfer(writer, data, s => s.WriteAsync(Files[path], 0, Files[path].Length));
                                break;
                            case "STOR":
                                if (StorRefusal != null)
                                {
                                    await writer.WriteLineAsync(StorRefusal);
                                    break;
                                }
                                await Transfer(writer, data, async s =>
                                {
                                    var ms = new MemoryStream();
                                    await s.CopyToAsync(ms);
                                    Files[path] = ms.ToArray();
                                });
                                break;
                            case "DELE":
                                await writer.WriteLineAsync(Files.TryRemove(path, out _) ? "250 deleted" : "550 no such file");
                                break;
                            case "QUIT": await writer.WriteLineAsync("221 bye"); return;
                            default: await writer.WriteLineAsync("200 ok"); break;
                        }
                    }
                }
            }

            static async Task Transfer(StreamWriter writer, TcpListener data, Func<Stream, Task> job)
            {
                await writer.WriteLineAsync("150 opening data connection");
                using (var conn = await data.AcceptTcpClientAsync())
                using (var s = conn.GetStream())
                    await job(s);
                data.Stop();
                await writer.WriteLineAsync("226 transfer complete");
            }

            public void Dispose()
            {
                _listener.Stop();
            }
        }

        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "app-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public async Task FtpUploadListAndDownloadGiveTheSameFile()
        {
            string dir = NewTempDir();
            try
            {
                using var server = new LoopbackFtpServer();
                var client = new FtpClient(server.Address);
                Assert.True(await client.Connect());

                string gpx = Path.Combine(dir, "tour.gpx");
                File.WriteAllText(gpx, "<gpx version=\"1.1\"><wpt lat=\"47.5\" lon=\"8.25\"><name>A</name></wpt></gpx>");
                Assert.True(await client.Upload(gpx));
                Assert.Equal(File.ReadAllBytes(gpx), server.Files["/shared/tour.gpx"]);

                List<FileProperties> files = await client.GetFiles(Subtype.Subtype_GEOINFORMATION_Tracks_Routes);
                FileProperties listed = Assert.Single(files);
                Assert.Equal("tour.gpx", listed.Name);
                Assert.Equal(new FileInfo(gpx).Length, listed.SizeBytes);

                string back = Path.Combine(dir, "back");
                Directory.CreateDirectory(back);
                Assert.True(await client.Download(listed, back));
                Assert.Equal(File.ReadAllBytes(gpx), File.ReadAllBytes(Path.Combine(back, "tour.gpx")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task FtpDownloadRefusesANameOutsideTheTargetFolder()
        {
            string dir = NewTempDir();
            try
            {
                using var server = new LoopbackFtpServer();
                server.Files["/x.gpx"] = new byte[] { 1, 2, 3 };
                var client = new FtpClient(server.Address);
                var remote = new FileProperties(null, "../x.gpx", DateTime.Now, 3, false);

                await Assert.ThrowsAsync<InvalidOperationException>(() => client.Download(remote, Path.Combine(dir, "in")));
                Assert.False(File.Exists(Path.Combine(dir, "x.gpx")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task FtpUploadThatTheServerRefusesIsAnError()
        {
            string dir = NewTempDir();
            try
            {
                using var server = new LoopbackFtpServer { StorRefusal = "534 SSL/TLS required" };
                string gpx = Path.Combine(dir, "tour.gpx");
                File.WriteAllText(gpx, "<gpx/>");

                await Assert.ThrowsAsync<WebException>(() => new FtpClient(server.Address).Upload(gpx));
                Assert.Empty(server.Files);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ProvidersOfTheNewConnectionDialogMakeTheirServices()
        {
            // The two cloud choices of the dialog ((Providers)2, (Providers)1) and the FTP provider
            // under both its names.
            Assert.IsType<OneDriveProvider>(CloudTools.CreateCloudServices((LanraVia.Live.Cloud.Providers)2, ""));
            Assert.IsType<DropBoxProvider>(CloudTools.CreateCloudServices((LanraVia.Live.Cloud.Providers)1, ""));
            Assert.IsType<FtpClient>(CloudTools.CreateCloudServices(LanraVia.Live.Cloud.Providers.Ftp, "127.0.0.1:21"));
        }

        [Fact]
        public async Task FtpConnectToNoServerReportsAnError()
        {
            var client = new FtpClient("127.0.0.1:" + Loopback.FreePort());
            Assert.False(await client.Connect());
            Assert.Equal(LanraVia.Live.Cloud.ConnectionStatus.Error, client.Status);
            Assert.Null(await client.GetAccountInfo());
        }
    }
}
