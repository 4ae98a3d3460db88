using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanraVia;
using Xunit;

namespace BelviVo.Tests
{
    public class LanraViaTests
    {
        [Fact]
        public void ObjectCacheDropsTheOldestEntriesBeyondItsSize()
        {
            var cache = new ObjectCache<string, int>(3, "test");
            cache.AddItem("a", 1);
            cache.AddItem("b", 2);
            cache.AddItem("c", 3);
            cache.AddItem("a", 10);
            Assert.Equal(3, cache.Count);

            cache.AddItem("d", 4);
            Assert.False(cache.ContainsKey("a"));
            Assert.Equal(new[] { "b", "c", "d" }, cache.Keys.OrderBy(k => k));
            Assert.Equal(0, cache.GetItem("a"));
            Assert.Equal(4, cache.GetItem("d"));

            cache.RemoveItem("b");
            Assert.True(cache.TryGetValue("c", out int c) && c == 3);
            Assert.Equal(2, cache.Count);

            var disposables = new ObjectCache<int, MemoryStream>(10, "streams");
            var stream = new MemoryStream();
            disposables.AddItem(1, stream);
            disposables.Dispose();
            Assert.Empty(disposables);
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void StringExtensionsCompareShortenAndMark()
        {
            Assert.True("Error opening file".ContainsCaseInvariant("ERROR OPENING"));
            Assert.True("Track.GPX".EndsWithCaseInvariant(".gpx"));
            Assert.False(((string)null).StartsWithCaseInvariant("a"));

            Assert.Equal("* Layers", "Layers".TogglePrefix("* ", true));
            Assert.Equal("* Layers", "* Layers".TogglePrefix("* ", true));
            Assert.Equal("Layers", "* Layers".TogglePrefix("* ", false));

            Assert.Equal("abcdefg...", "abcdefghijklmnop".Ellipse(10, false, true));
            Assert.Equal("...jklmnop", "abcdefghijklmnop".Ellipse(10, true, true));
            Assert.Equal("abcd...nop", "abcdefghijklmnop".AbbrevateWithDots(10, TowardsMiddle: true));
            Assert.Equal("short", "short".AbbrevateWithDots(10));

            Assert.True(@"maps/info_DE.txt".Like("*info*DE*"));
            Assert.False("maps/copyright_EN.txt".Like("*info*"));
            Assert.True("https://example.org/a?b=1".IsWebUrl());
            Assert.False(@"C:\maps\a.map".IsWebUrl());
            Assert.Equal(".kml", "https://example.org/a.KML?x=1".Extension());

            byte[] data = Encoding.ASCII.GetBytes("xxpHYsyypHYs");
            Assert.Equal(new[] { 2, 8 }, data.PatternAt(Encoding.ASCII.GetBytes("pHYs")));
            Assert.Equal(new[] { 1.5f, -2f }, new[] { 1.5f, -2f }.ToByteArray().ToFloatArray());
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public async Task DownloadsGoThroughHttp()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            byte[] file = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
            var server = Task.Run(async () =>
            {
                for (int i = 0; i < 4; i++)
                {
                    var ctx = await listener.GetContextAsync();
                    byte[] answer;
                    if (ctx.Request.Url.AbsolutePath == "/text")
                        answer = Encoding.UTF8.GetBytes("hello");
                    else if (ctx.Request.Url.AbsolutePath == "/post")
                        answer = Encoding.UTF8.GetBytes(ctx.Request.ContentType + ":" + new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    else if (ctx.Request.Url.AbsolutePath == "/file")
                        answer = file;
                    else
                    {
                        ctx.Response.StatusCode = 404;
                        answer = new byte[0];
                    }
                    ctx.Response.ContentLength64 = answer.Length;
                    await ctx.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            });

            var text = await HelperWeb.DownloadAsyncResult(url + "text");
            Assert.True(text.IsOk);
            Assert.Equal("hello", text.ResultAsString);

            var post = await HelperWeb.DownloadAsyncPost(url + "post", "a=1&b=2", "application/x-www-form-urlencoded");
            Assert.Equal("application/x-www-form-urlencoded:a=1&b=2", post.ResultAsString);

            int lastPercent = -1;
            using (var target = new MemoryStream())
            {
                Assert.True(await HelperWeb.DownloadFile(url + "file", target, (m, s, p) => { lastPercent = p; return true; }, false));
                Assert.Equal(file, target.ToArray());
            }
            Assert.Equal(100, lastPercent);

            var missing = await HelperWeb.DownloadAsyncResult(url + "missing");
            Assert.False(missing.IsOk);
            Assert.StartsWith("404", missing.ErrorMessage);
            await server;

            // While the network check says no, nothing is fetched.
            HelperWeb.InitNetStuff(() => false);
            try
            {
                Assert.False((await HelperWeb.DownloadAsyncResult(url + "text")).IsOk);
            }
            finally
            {
                HelperWeb.InitNetStuff(null);
            }
        }
    }
}
