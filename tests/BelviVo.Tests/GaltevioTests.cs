using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galtevio;
using SkiaSharp;
using Xunit;

namespace BelviVo.Tests
{
    public class GaltevioTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "galtevio-" + Guid.NewGuid().ToString("N"));

        public GaltevioTests()
        {
            Directory.CreateDirectory(_dir);
            WritePng(Path.Combine(_dir, "img-10.png"), 2);
            WritePng(Path.Combine(_dir, "img-2.png"), 3);
            WritePng(Path.Combine(_dir, "IMG-3.png"), 4);
            File.WriteAllText(Path.Combine(_dir, "notes.txt"), "not an image");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static void WritePng(string file, int size)
        {
            using (var bitmap = new SKBitmap(size, size))
            {
                bitmap.Erase(SKColors.Red);
                RasterExt.Save(new RasterItem(bitmap), file);
            }
        }

        [Fact]
        public void DirectoryStreamReadsTheMatchingImagesInNaturalOrder()
        {
            var stream = new DirectoryStream(_dir, new[] { "*.png" });

            Assert.Equal(new[] { "img-2.png", "IMG-3.png", "img-10.png" }, stream.Files.Select(f => f.Name));
            Assert.Equal(new[] { 3, 4, 2 }, stream.Select(i => i.Bitmap.Width));
            Assert.Equal(3, stream.Position);
            Assert.Null(stream.CurrentPath);
        }

        [Fact]
        public void SeekMovesTheReadPositionAndClampsWhatItReturns()
        {
            var stream = new DirectoryStream(_dir, new[] { "*.png" });

            Assert.Equal(1, stream.Seek(1, SeekOrigin.Begin));
            Assert.EndsWith("IMG-3.png", stream.CurrentPath);
            Assert.Equal(3, stream.Seek(5));
            Assert.Equal(2, stream.Seek(-1, SeekOrigin.End));
            Assert.Equal(new[] { 2 }, stream.Select(i => i.Bitmap.Width));
        }

        [Fact]
        public void ExportToDirectoryRewindsAndWritesNumberedImages()
        {
            var stream = new DirectoryStream(_dir, new[] { "*.png" });
            stream.ToList();
            string outdir = Path.Combine(_dir, "out");
            var progress = new List<float>();

            stream.ExportToDirectory(outdir, "frame{0}.jpg", progress.Add);

            Assert.Equal(new[] { "frame0.jpg", "frame1.jpg", "frame2.jpg" }, Directory.GetFiles(outdir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(4, RasterExt.Load(Path.Combine(outdir, "frame1.jpg")).Bitmap.Width);
            Assert.Equal(1f, progress.Last());
            Assert.Equal(3, progress.Count);
        }
    }
}
