using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using LanraVia.Diagnose;
using LanraVia.Files;
using Path = System.IO.Path;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// The databases on this computer: the standard databases in the databases folder of the
    /// home folder, tile caches in the map cache folder, and any other database file the user
    /// opens. Each file is opened once and kept open. The diagnose of the program is taken but
    /// not needed.
    /// </summary>
    public partial class LocalDbOperations : IDbOperations
    {
        private readonly Dictionary<string, ViewModel> _knownDbs = new Dictionary<string, ViewModel>(StringComparer.OrdinalIgnoreCase);
        private readonly string _standardDbsLocation;
        private readonly string _tileCachesLocation;
        private readonly IFileOperations _fileOperations;
        private ViewModel _projectionsDb;

        public LocalDbOperations(string a_homeDir, string a_dbRoot, string a_mapCacheRoot, IFileOperations a_fileOperations, IDiagnose a_diagnose)
        {
            Rootfolder.Root = a_homeDir;
            _standardDbsLocation = a_dbRoot;
            _tileCachesLocation = a_mapCacheRoot;
            _fileOperations = a_fileOperations;
        }

        public List<ViewModel> AllDbs => _knownDbs.Values.Where(v => !v.IsDisposed).ToList();

        public ViewModel ProjectionsDb => _projectionsDb ??= OpenDatabase(ViewModel.Pjdb_Name, true, eDatatypes.Proj, true);

        /// <summary>
        /// Opens a database file; a new file is made when it may be written. Null when the file
        /// is no database or cannot be opened.
        /// </summary>
        public ViewModel OpenDatabase(string a_file, bool a_readonly, eDatatypes a_datatype, bool a_saveonclose)
        {
            if (string.IsNullOrEmpty(a_file))
                return null;
            string path = Path.GetFullPath(Rootfolder.ToRealPath(a_file));
            if (_knownDbs.TryGetValue(path, out ViewModel known))
            {
                if (!known.IsDisposed)
                    return known;
                _knownDbs.Remove(path);
            }
            bool exists = File.Exists(path);
            if (exists && new FileInfo(path).Length > 0 && !DbHelper.IsDbFile(path))
                return null;
            if (!exists && a_readonly)
                return null;
            if (exists && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
                a_readonly = true;
            if (!exists)
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                var conn = new SQLiteConnectionEx(path, a_readonly, !exists) { AutoClose = a_saveonclose };
                var result = new ViewModel(conn, path, Path.GetFileNameWithoutExtension(path), a_datatype);
                _knownDbs[path] = result;
                return result;
            }
            catch (SQLiteException)
            {
                return null;
            }
        }

        public ViewModel StandardDb(DefaultDbs.DbType a_dbType)
        {
            var known = _knownDbs.Values.FirstOrDefault(v => !v.IsDisposed && v.IsStandardDb && v.DbType == a_dbType);
            if (known != null)
                return known;
            string shortname = DefaultDbs.GetDbNameAndProperties(a_dbType, out eDatatypes datatype, out List<Categorie> cats, out List<string> aliases);
            string file = aliases.Where(a => !string.IsNullOrEmpty(a)).Select(a => Path.Combine(_standardDbsLocation, a + FileExtensions.Wj)).FirstOrDefault(File.Exists)
                ?? Path.Combine(_standardDbsLocation, shortname + FileExtensions.Wj);
            var result = OpenDatabase(file, false, datatype, false);
            if (result == null)
                return null;
            result.DbType = a_dbType;
            result.IsStandardDb = true;
            foreach (var cat in cats)
                result.GetOrCreateCategorie(cat.Name, cat.Datatype, out _);
            return result;
        }

        public Task CheckStandardDbAndTable(IMarkEx a_markex, DefaultDbs.DbType a_dbType, Categorie a_table)
        {
            a_markex.Viewmodel = StandardDb(a_dbType);
            var cat = a_markex.Viewmodel.GetOrCreateCategorie(a_table.Name, a_table.Datatype, out _);
            a_markex.Mark.IdCat = cat.Id;
            return Task.CompletedTask;
        }

        public async Task CreateAndInsert(IMarkEx a_markex, DefaultDbs.DbType a_dbType, string a_tablename)
        {
            a_markex.Viewmodel = StandardDb(a_dbType);
            a_markex.Mark.IdCat = a_markex.Viewmodel.GetOrCreateCategorieId(a_tablename, a_markex.Datatype);
            await a_markex.Save(true);
        }

        public ViewModel GetTileCache(MapItem a_map)
        {
            if (!a_map.UseCache)
                return null;
            return OpenDatabase(GetTileCacheName(a_map), false, a_map.IsPoiLayer ? eDatatypes._SpecLatLonCacheLocal : eDatatypes._SpecXyCacheLocal, true);
        }

        /// <summary>
        /// The cache file of the map: its name (letters and digits) and version suffix.
        /// </summary>
        public string GetTileCacheName(MapItem a_map)
        {
            string name = new string((a_map.Name ?? "").Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
            return Path.Combine(_tileCachesLocation, name + a_map.CacheFileVersionSuffix + ".db");
        }

        public ViewModel CreateSaveTempDb(string a_filename, List<IMarkEx> a_temp)
        {
            var viewModel = OpenDatabase(a_filename, false, eDatatypes.None, false);
            if (viewModel == null)
                return null;
            foreach (var m in a_temp)
            {
                m.Mark.IdCat = viewModel.GetOrCreateCategorie(m.GetCatName2(), m.Datatype, out _).Id;
                m.Viewmodel = viewModel;
                m.Save(true).Wait();
            }
            viewModel.Dispose();
            viewModel = OpenDatabase(a_filename, true, eDatatypes.None, true);
            viewModel.IsTemp = true;
            a_temp.ForEach(m => m.Viewmodel = viewModel);
            return viewModel;
        }

        public IMarkEx CreateFromUid(UID a_uid, out string a_resultString)
        {
            a_resultString = string.Empty;
            if (a_uid == null || !a_uid.IsValid)
                return null;
            var vm = OpenDatabase(a_uid.Path, false, eDatatypes.None, true);
            if (vm == null)
            {
                a_resultString = a_uid.Path;
                return null;
            }
            if (a_uid.Id == 0)
            {
                var cat = vm.GetCategorie(a_uid.IdCat);
                if (cat != null)
                    return new CatEx(cat, vm);
                return new FileEx(new FileItem { Source = vm.Path, Name = vm.Name }, vm, this);
            }
            var mark = vm.GetMark(a_uid.Id, a_uid.Datatype);
            if (mark == null)
                a_resultString = a_uid.ToString();
            return mark == null ? null : DbHelper.NewMarkEx(mark, vm, this, null);
        }

        public async Task Send(Selection a_selection, IExternalDataProvider a_dest)
        {
            foreach (var m in a_selection.OfType<FileEx>())
                if (_knownDbs.TryGetValue(m.Mark.Source, out ViewModel vm))
                    vm.Close();
            await a_dest.Send(a_selection);
        }

        /// <summary>
        /// Closes the databases of the files and folders of the selection and moves them to the
        /// trash bin.
        /// </summary>
        public bool DeleteDbs(Selection a_markexs)
        {
            bool dirty = false;
            foreach (var m in a_markexs.Where(m => m is FileEx || m is FolderEx))
            {
                CloseKnownDb(m.Mark.Source);
                bool moved = false;
                MoveToTrashbin(m.Mark.Source, ref moved);
                dirty |= moved;
            }
            return dirty;
        }

        /// <summary>
        /// Copies a database file; an existing copy is replaced only with a_overwrite. The copy
        /// is opened.
        /// </summary>
        public bool CopyDb(string a_filenameold, string a_filenamenew, bool a_overwrite)
        {
            if (!a_overwrite && File.Exists(a_filenamenew))
                return false;
            _knownDbs.TryGetValue(Path.GetFullPath(a_filenameold), out ViewModel vm);
            vm?.Close();
            File.Copy(a_filenameold, a_filenamenew, a_overwrite);
            vm?.ReOpen(vm.Path, vm.IsReadOnly);
            return OpenDatabase(a_filenamenew, false, eDatatypes.AllMarks, true) != null;
        }

        /// <summary>
        /// Moves a file or folder to the trash bin (through the file operations of the platform).
        /// </summary>
        partial void MoveToTrashbin(string a_path, ref bool a_moved);

        /// <summary>
        /// Closes the database of the file, or those in the folder, and forgets them; a sibling
        /// folder whose name starts with the same text keeps its databases.
        /// </summary>
        private void CloseKnownDb(string a_path)
        {
            foreach (var key in _knownDbs.Keys.Where(k => k.EqualsCaseInvariant(a_path) || k.IsInFolder(a_path)).ToList())
            {
                _knownDbs[key].Dispose();
                _knownDbs.Remove(key);
            }
        }
    }
}
