using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder of symbol images. A file name may start with the symbol's number and "_"
    /// ("18_Flag.png"); other symbols are numbered by their order.
    /// </summary>
    public class SymbolSet
    {
        private static readonly string[] _extensions = { ".png", ".svg", ".jpg", ".gif", ".bmp", ".ico" };
        private readonly string _folder;
        private List<Symbol> _symbols;

        public SymbolSet(string a_folder)
        {
            _folder = a_folder;
        }

        public string Name => Path.GetFileName(_folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

        public List<Symbol> Symbols
        {
            get
            {
                if (_symbols == null)
                    Refresh();
                return _symbols;
            }
        }

        /// <summary>
        /// The set has options: more than one size or colour of a symbol (subfolders).
        /// </summary>
        public bool HasOptions => Directory.Exists(_folder) && Directory.GetDirectories(_folder).Length > 0;

        /// <summary>
        /// Reads the folder again.
        /// </summary>
        public void Refresh()
        {
            var files = Directory.Exists(_folder)
                ? Directory.GetFiles(_folder).Where(f => _extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()
                : new List<string>();
            _symbols = files.Select((f, i) => new Symbol(f, NumberOf(f) ?? i)).ToList();
        }

        private static int? NumberOf(string a_file)
        {
            string name = Path.GetFileNameWithoutExtension(a_file);
            int sep = name.IndexOf('_');
            return sep > 0 && int.TryParse(name.Substring(0, sep), out int id) ? id : (int?)null;
        }

        /// <summary>
        /// The symbol is the one a mark's symbol text names: its file (also as a path relative to
        /// the home folder) or its name.
        /// </summary>
        public bool MatchWithSymbol(Symbol a_symbol, string a_markstyle)
        {
            if (a_symbol == null || string.IsNullOrEmpty(a_markstyle))
                return false;
            string real = Rootfolder.ToRealPath(a_markstyle);
            return string.Equals(a_symbol.Resource, real, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a_symbol.Name, a_markstyle, StringComparison.OrdinalIgnoreCase)
                || string.Equals(SymbolName(a_symbol), a_markstyle, StringComparison.OrdinalIgnoreCase);
        }

        public Symbol Find(string a_markstyle)
        {
            return Symbols.FirstOrDefault(s => MatchWithSymbol(s, a_markstyle));
        }

        private static string SymbolName(Symbol a_symbol)
        {
            int sep = a_symbol.Name.IndexOf('_');
            return sep > 0 ? a_symbol.Name.Substring(sep + 1) : a_symbol.Name;
        }

        /// <summary>
        /// The set's name of the symbol of a mark (without its number), null if not in the set.
        /// </summary>
        public string MarkstyleToName(string a_markstyle)
        {
            var symbol = Find(a_markstyle);
            return symbol == null ? null : SymbolName(symbol);
        }

        /// <summary>
        /// The symbol text of a mark for the set's name of a symbol (the name itself if the set
        /// has no such symbol).
        /// </summary>
        public string NameToMarkstyle(string a_name)
        {
            var symbol = Find(a_name);
            return symbol == null ? a_name : Rootfolder.ToQvmPath(symbol.Resource);
        }

        /// <summary>
        /// The number of the symbol of a mark, 0 if not in the set.
        /// </summary>
        public short MarkstyleToId(string a_markstyle)
        {
            return (short)(Find(a_markstyle)?.Id ?? 0);
        }

        public string IdToMarkstyle(int a_id)
        {
            var symbol = Symbols.FirstOrDefault(s => s.Id == a_id);
            return symbol == null ? null : Rootfolder.ToQvmPath(symbol.Resource);
        }
    }
}
