using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LanraVia;
using Xunit;

namespace BelviVo.Tests
{
    public class LanraViaTests
    {
        public class Named { public string Name { get; set; } }
        public class Place : Named { public double Lat { get; set; } public string Label => Name + Lat; }

        [Fact]
        public void HelperGivesVersionParityAndWritableJson()
        {
            Assert.Equal(typeof(HelperX).Assembly.GetName().Version.ToString(), HelperX.GetExecutingAssemblyVersion());

            Assert.True(HelperX.IsOdd(3.0));
            Assert.False(HelperX.IsEven(3.0));
            Assert.True(HelperX.IsEven(-4.00001));
            Assert.False(HelperX.IsEven(2.5) || HelperX.IsOdd(2.5));

            // Skipping read-only properties keeps the writable ones a base class declares.
            var json = Newtonsoft.Json.Linq.JObject.Parse(HelperX.SerialiseJsonString(new Place { Name = "Hut", Lat = 46.5 }, true));
            Assert.Equal(new[] { "Lat", "Name" }, json.Properties().Select(p => p.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task DownloadsGoThroughHttp()
        {
            using var listener = Loopback.Listen(out string url);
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
