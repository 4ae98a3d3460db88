using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LanraVia.Files;
using Path = System.IO.Path;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// Makes the images of mark styles. A style's symbol is an image file (a path, also relative
    /// to the home folder), an image as base64 text, or the name of a symbol of a symbol set (the
    /// folders of the symbols folder); a style without an image is drawn by the platform. The
    /// platform also loads, scales and combines images (T is its image type). Images are kept by
    /// style and size. The render theme maker and the file operations are taken but not needed:
    /// the symbols are files.
    /// </summary>
    public class MarkStyleFactory<T> where T : class
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly Func<byte[], string, float, T> _loadBitmap;
        private readonly Func<T, float, T> _scaleBitmap;
        private readonly Func<T, T, T> _combineBitmaps;
        private readonly Func<IMarkStyle, float, T> _renderStyle;
        private readonly string _symbolsDir;
        private readonly ConcurrentDictionary<string, T> _cache = new ConcurrentDictionary<string, T>();
        private List<SymbolSet> _symbolSets;

        public MarkStyleFactory(Func<byte[], string, float, T> a_loadBitmap, Func<T, float, T> a_scaleBitmap, Func<T, T, T> a_combineBitmaps,
            Func<IMarkStyle, float, T> a_renderStyle, Func<object, object> a_createRenderTheme, IFileOperations a_fileOperations, string a_symbolsDir)
        {
            _loadBitmap = a_loadBitmap;
            _scaleBitmap = a_scaleBitmap;
            _combineBitmaps = a_combineBitmaps;
            _renderStyle = a_renderStyle;
            _symbolsDir = a_symbolsDir;
        }

        /// <summary>
        /// The symbols folder and each folder in it.
        /// </summary>
        public List<SymbolSet> SymbolSets
        {
            get
            {
                if (_symbolSets == null)
                {
                    var folders = new List<string> { _symbolsDir };
                    if (Directory.Exists(_symbolsDir))
                        folders.AddRange(Directory.GetDirectories(_symbolsDir).OrderBy(d => d, StringComparer.OrdinalIgnoreCase));
                    _symbolSets = folders.Select(f => new SymbolSet(f)).ToList();
                }
                return _symbolSets;
            }
        }

        /// <summary>
        /// The symbol set of Garmin devices (by its symbol numbers).
        /// </summary>
        public SymbolSet GarminSymbolSet => SymbolSets.FirstOrDefault(s => s.Name.Equals("Garmin", StringComparison.OrdinalIgnoreCase)) ?? new SymbolSet(Path.Combine(_symbolsDir ?? "", "Garmin"));

        /// <summary>
        /// The symbol set and symbol a symbol text names; both null when none does.
        /// </summary>
        public void TryFindSymbolSet(string a_markstyle, out SymbolSet a_symbolSet, out Symbol a_symbol)
        {
            a_symbolSet = null;
            a_symbol = null;
            foreach (var set in SymbolSets)
            {
                a_symbol = set.Find(a_markstyle);
                if (a_symbol != null)
                {
                    a_symbolSet = set;
                    return;
                }
            }
        }

        /// <summary>
        /// "set/name" of the symbol a symbol text names; the text itself when no set has it.
        /// </summary>
        public string FindSymbolFullName(string a_markstyle)
        {
            TryFindSymbolSet(a_markstyle, out SymbolSet set, out Symbol symbol);
            return symbol == null ? a_markstyle : set.Name + "/" + symbol.Name;
        }

        /// <summary>
        /// The bytes of the image a symbol text names, null when there is none.
        /// </summary>
        public byte[] GetBitmapBytesResource(string a_markstyle)
        {
            if (string.IsNullOrEmpty(a_markstyle))
                return null;
            string file = Rootfolder.ToRealPath(a_markstyle);
            if (File.Exists(file))
                return File.ReadAllBytes(file);
            TryFindSymbolSet(a_markstyle, out _, out Symbol symbol);
            if (symbol != null)
                return File.ReadAllBytes(symbol.Resource);
            try
            {
                return Convert.FromBase64String(a_markstyle);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// The image of a cursor: the symbol of that name.
        /// </summary>
        public Stream GetCursorIconStream(string a_cursorName)
        {
            var bytes = GetBitmapBytesResource(a_cursorName);
            return bytes == null ? null : new MemoryStream(bytes);
        }

        /// <summary>
        /// The image of the symbol text at the size (pixels; 0 for its own size).
        /// </summary>
        public T GetBitmap(string a_markstyle, float a_size)
        {
            return GetBitmap(new MarkStyle(a_markstyle) { Size1 = 100 }, a_size, "");
        }

        /// <summary>
        /// The image of the style at the size (pixels; 0 for the size of the style).
        /// </summary>
        public T GetBitmap(IMarkStyle a_style, float a_size = 0f, string a_format = "")
        {
            if (a_style == null)
                return null;
            float size = a_size > 0 ? a_size : StyleExtensions.StyleSizeToSymbolPixel(a_style.Size1 == 0 ? 100 : a_style.Size1);
            string key = a_style.GetStyleToString() + "|" + size + "|" + a_format;
            return _cache.GetOrAdd(key, k =>
            {
                var bytes = GetBitmapBytesResource(a_style.Symbol);
                if (bytes != null && _loadBitmap != null)
                    return _loadBitmap(bytes, a_style.Symbol, size);
                return _renderStyle?.Invoke(a_style, size);
            });
        }

        /// <summary>
        /// The image with the icon drawn on it.
        /// </summary>
        public T MergeIconOnImage(T a_image, T a_icon)
        {
            return _combineBitmaps(a_image, a_icon);
        }

        /// <summary>
        /// The image scaled to the size.
        /// </summary>
        public T ScaleBitmap(T a_image, float a_size)
        {
            return _scaleBitmap(a_image, a_size);
        }

        /// <summary>
        /// A style whose symbol is a web address gets the image from there as base64 text.
        /// </summary>
        public static async Task LoadWebIconAsBase64(IMarkStyle a_style)
        {
            if (a_style?.Symbol == null || !a_style.Symbol.Contains("://"))
                return;
            var bytes = await _client.GetByteArrayAsync(a_style.Symbol);
            a_style.Symbol = Convert.ToBase64String(bytes);
        }
    }
}
