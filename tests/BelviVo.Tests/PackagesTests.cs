using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using BelviVo.Packages;
using BelviVo.UI.Xplorer;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Packages;
using Xunit;

namespace BelviVo.Tests
{
    public class PackagesTests
    {
        [Fact]
        public async Task PackagesUnpackIntoTheirFolders()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-pkg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string zip = Path.Combine(dir, "p.zip");
                using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                {
                    using (var w = new StreamWriter(archive.CreateEntry("theme/a.xml").Open()))
                        w.Write("<rendertheme/>");
                    using (var w = new StreamWriter(archive.CreateEntry("../evil.txt").Open()))
                        w.Write("x");
                }
                string target = Path.Combine(dir, "out");
                int reports = 0;
                Assert.True(await PackageManager.UnpackAll(zip, target, (m, s, p) => { reports++; return true; }));
                Assert.Equal("<rendertheme/>", File.ReadAllText(Path.Combine(target, "theme", "a.xml")));
                Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
                Assert.Equal(1, reports);

                Assert.False(await PackageManager.UnpackAll(Path.Combine(dir, "missing.zip"), target, null));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task APackageWithARoutingFileIsInstalledInThePackageFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-pkg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                QvxApp.HomeDir = dir;
                QvxApp.PackageRoot = Path.Combine(dir, "package root");
                string package = Path.Combine(dir, "alps.qmp");
                using (var archive = ZipFile.Open(package, ZipArchiveMode.Create))
                    archive.CreateEntry("alps" + LanraVia.Navi.RouterDbFactory.Extension).Open().Dispose();

                Assert.True(await new BelviVo.Packages.PackageImporter().ImportAsync(package, null, null));
                Assert.True(File.Exists(Path.Combine(QvxApp.PackageRoot, "alps", "alps.qmr")));

                // A file that nothing can import gives false, also without a progress report.
                string other = Path.Combine(dir, "notes.unknown");
                File.WriteAllText(other, "x");
                Assert.False(await new BelviVo.Packages.PackageImporter().ImportAsync(other, null, null));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// An Eto handler that keeps the values set on it, runs what it is given to invoke and answers
        /// dialogs with OK (there is no UI platform here).
        /// </summary>
        public class Handler : DispatchProxy
        {
            readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "Invoke")
                    ((Action)args[0])();
                if (method.ReturnType == typeof(DialogResult))
                    return DialogResult.Ok;
                if (method.Name.StartsWith("set_"))
                    _values[method.Name.Substring(4)] = args[0];
                else if (_values.TryGetValue(method.Name.Replace("get_", ""), out object value))
                    return value;
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        internal class MenuPlatform : Eto.Platform
        {
            public override string ID => "Menu";

            /// <summary>
            /// A platform whose every Eto handler is a <see cref="Handler"/>.
            /// </summary>
            internal static MenuPlatform WithHandlers()
            {
                var platform = new MenuPlatform();
                foreach (var t in typeof(Control).Assembly.GetTypes().Where(t => t.IsInterface && t.Name == "IHandler" && !t.ContainsGenericParameters))
                    platform.Add(t, () => DispatchProxy.Create(t, typeof(Handler)));
                return platform;
            }
        }

        [Fact]
        public void ThePackageListOffersItsMenu()
        {
            var platform = MenuPlatform.WithHandlers();
            using (platform.Context)
            {
                QvxApp.PackageRoot = QvxApp.DownloadsDir = Directory.CreateTempSubdirectory().FullName;
                var hidden = BindingFlags.NonPublic | BindingFlags.Instance;
                var control = (DownloadControl)RuntimeHelpers.GetUninitializedObject(typeof(DownloadControl));
                var list = new ListPresenter(default, control, null, false, false, false);
                var files = new QvFiles.FileList { Files = { new QvFiles.File { Name = "Alps", Url = "http://x/alps.qmp", Creator = "Bob" }, new QvFiles.File { Name = "Andes", Url = "http://x/andes.qmp" } } };
                foreach (var (name, value) in new (string, object)[] { ("_list", list), ("_filelist", files), ("_pickCat", new BelviVo.UI.OptionPicker<string>("") { SelectedItem = "" }),
                    ("_filter", new BelviVo.UI.LabelTextbox("", false)), ("_qmpManager", new PackageManager(new AllMyData(DispatchProxy.Create<IDbOperations, Handler>(), null, null), null)) })
                    typeof(DownloadControl).GetField(name, hidden).SetValue(control, value);
                typeof(DownloadControl).GetMethod("OnPickCatOnNewValue", hidden).Invoke(control, null);
                var alps = (PackagefilesTreeGridItem)list.DataStore[0];
                Assert.Equal("Bob", alps.Creator);

                // A package not yet present offers install (and the address), not delete.
                list.SelectedItem = alps;
                var opening = typeof(ListPresenter).GetMethod("ContextMenu_Opening", hidden);
                opening.Invoke(list, new object[] { null, null });
                var menu = list.ContextMenu.Items;
                Assert.Equal(8, menu.Count);
                Assert.True(menu[1].Enabled);
                Assert.True(menu[2].Enabled);
                Assert.False(menu[7].Enabled);

                // An installed package with a newer version on the server offers the update.
                alps.File.Assets.Add(new QvFiles.Asset { Version = "2" });
                Directory.CreateDirectory(Path.Combine(QvxApp.PackageRoot, "alps"));
                opening.Invoke(list, new object[] { null, null });
                Assert.Equal(PackageManager.eNewPackageStatus.UpdateAvailable, alps.File.VersionInfo);
                Assert.True(menu[1].Enabled);

                // A downloaded package offers delete, which asks (an application on this thread's
                // platform, answering OK) and removes it.
                string andes = Path.Combine(QvxApp.PackageRoot, "andes.qmp");
                File.WriteAllText(andes, "");
                typeof(Application).GetProperty("Instance").SetValue(null, typeof(Application).GetConstructors(hidden)[0].Invoke(new object[] { null }));
                typeof(QvxApp).GetField("_actualVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Wj.gjz());
                list.SelectedItem = list.DataStore[1];
                opening.Invoke(list, new object[] { null, null });
                Assert.True(menu[7].Enabled);
                ((ButtonMenuItem)menu[7]).PerformClick();
                Assert.False(File.Exists(andes));
                Assert.Equal(PackageManager.eNewPackageStatus.NotPresent, files.Files[1].VersionInfo);
            }
        }

        [Fact]
        public async Task FileListsAreReadFromTheServer()
        {
            using var listener = Loopback.Listen(out string url);
            const string list = "<?xml version=\"1.0\"?><FileList><Name>Maps</Name><Files>"
                + "<File><Name>Alps</Name><Url>http://x/alps.qmv</Url><FileSize>2048</FileSize><Categories><string>Europe</string></Categories></File>"
                + "<File><Name>Andes</Name><Url>http://x/andes.qmv</Url><Categories><string>America</string></Categories></File>"
                + "</Files></FileList>";
            var server = Task.Run(async () =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = await listener.GetContextAsync();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    byte[] answer = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod == "POST" && body == "user=u" ? list : "");
                    await ctx.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            });

            var files = new QvFiles();
            var fileList = await files.GetFiles(new QvFiles.Server { Name = "test", Url = url, Type = QvFiles.Server.Types.HttpPost, PostContent = "user=u" }, null);
            Assert.Equal("Maps", fileList.Name);
            Assert.Equal(new[] { "Alps", "Andes" }, fileList.Files.Select(f => f.Name));
            Assert.Equal(new[] { "", "America", "Europe" }, fileList.GetCategories());
            Assert.Equal(2048, fileList.Files[0].FileSize);
            Assert.Equal(url, fileList.OriginalUrl);

            // An empty answer gives no list, and RawData keeps it.
            Assert.Null(await files.GetFiles(new QvFiles.Server { Url = url, Type = QvFiles.Server.Types.Http }, null));
            Assert.True(files.RawData.IsOk);
            await server;
        }
    }
}
