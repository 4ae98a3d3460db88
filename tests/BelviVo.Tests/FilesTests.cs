using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Db;
using LanraVia.Files;
using Xunit;

namespace BelviVo.Tests
{
    public class FilesTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "core-files-" + Guid.NewGuid().ToString("N"));

        public FilesTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            foreach (var f in Directory.GetFiles(_root, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(_root, true);
        }

        string Write(string name, byte[] content)
        {
            string path = Path.Combine(_root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void FileTypesAreKnownByExtensionAndFirstBytes()
        {
            string db = Write("a.qvdb", Encoding.ASCII.GetBytes("SQLite format 3\0 rest of page"));
            string fake = Write("b.qvdb", Encoding.ASCII.GetBytes("just text"));
            string gpx = Write("c.gpx", Encoding.UTF8.GetBytes("<gpx version=\"1.1\"/>"));

            Assert.True(Filetypes.MatchContent(db, Subtype.qvd));
            Assert.False(Filetypes.MatchContent(fake, Subtype.qvd));
            Assert.False(Filetypes.MatchContent(gpx, Subtype.qvd));
            // A name from a remote listing is judged by its extension alone.
            Assert.True(Filetypes.MatchContent("/shared/remote.QVDB", Subtype.qvd));

            var marks = new List<EnumsConsts.eDatatypes> { EnumsConsts.eDatatypes.Track };
            Assert.True(Filetypes.MatchContent(new[] { gpx, Path.Combine(_root, "d.kml") }, marks));
            Assert.False(Filetypes.MatchContent(new[] { gpx, db + ".txt" }, marks));
            Assert.False(Filetypes.MatchContent(new string[0], marks));

            Assert.True(Filetypes.MatchExtension("icon.PNG", new[] { "png", ".svg" }));
            Assert.False(Filetypes.MatchExtension("icon.png.bak", new[] { "png" }));
            Assert.Contains(".jpg", Filetypes.DialogExtensions(Subtype.Photo));
            Assert.DoesNotContain(".gpx", Filetypes.DialogExtensions(Subtype.Photo));
            Assert.Equal(".gpx", Filetypes.Find("GPX").Extension);
        }

        [Fact]
        public void LocalFileOperationsWorkOnTheDiskUnderTheRoot()
        {
            IFileOperations files = new LocalFileOperations(_root);
            Write("maps/a.qvdb", new byte[10]);
            Write("maps/sub/b.qvdb", new byte[20]);
            Write("maps/c.txt", new byte[5]);

            Assert.Equal(new[] { "a.qvdb" }, files.GetFiles("maps", "*.qvdb").Select(f => f.Name));
            Assert.Equal(new[] { "a.qvdb", "b.qvdb" }, files.GetFiles("maps", "*.qvdb", false, true).Select(f => f.Name).OrderBy(n => n));
            Assert.Contains(files.GetFiles("maps", "*", true, false), f => f.IsFromDir && f.Name == "sub");
            Assert.Empty(files.GetFiles("missing", "*"));
            Assert.Equal(35, files.GetSize("maps"));
            Assert.Equal(20, files.GetFileProperties(Path.Combine("maps", "sub", "b.qvdb")).SizeBytes);

            // Copying keeps an existing file unless overwriting is asked for; moving removes
            // the source.
            string copy = files.CopyFile(Path.Combine("maps", "a.qvdb"), Path.Combine("backup", "a.qvdb"), false, false);
            Assert.True(File.Exists(copy));
            Assert.Null(files.CopyFile(Path.Combine("maps", "c.txt"), Path.Combine("backup", "a.qvdb"), false, false));
            Assert.Equal(10, new FileInfo(copy).Length);
            files.CopyFile(Path.Combine("maps", "c.txt"), Path.Combine("backup", "a.qvdb"), true, true);
            Assert.Equal(5, new FileInfo(copy).Length);
            Assert.False(files.FileExists(Path.Combine("maps", "c.txt")));

            files.SetReadonly(copy, true);
            Assert.True(files.IsReadonly(copy));
            Assert.True(files.GetFileProperties(copy).ReadOnly);
            files.DeleteToTrashbin(copy);
            Assert.False(files.FileExists(copy));
            files.DeleteToTrashbin("maps");
            Assert.False(files.DirectoryExists("maps"));

            Assert.Equal(Path.Combine("x", "y.qvdb"), files.ToQvmPath(Path.Combine(_root, "x", "y.qvdb")));
            Assert.Equal(Path.Combine(_root, "x", "y.qvdb"), files.ToRealPath(Path.Combine("x", "y.qvdb")));
        }
    }
}
