using System;
using SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using Path = System.IO.Path;
using BelviVo;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace Wj
{
    #region DbManager

    /// <summary>
    /// Manages all data stuff. In detail:
    /// - Creation access save close (onclose save and close async) of db
    /// - keep a db dictionary....
    /// </summary>
    public partial class Wwx : IDbOperations
    {
        #region Fields

        private IFileOperations _fileHandler;
        private ObjectCache<String, ViewModel> _knownDbs;
        private String _standardDbsLocation;
        private String _tileCachesLocation;
        private ViewModel _Proj;
        private Object _tileCachesTemp;

        #endregion Fields

        #region Methods

        private void _CreateAllStandardDbs()
        {
            foreach (DefaultDbs.DbType dbType in BelviVo.QvxApp.OemConfig.StandardDbs)
                StandardDb(dbType);
        }

        public ViewModel StandardDb(DefaultDbs.DbType dbType)
        {
            // If we already have such a db, return it
            // Note that we do not check against aliases here
            var vm = _knownDbs.Values.FirstOrDefault(db => db.DbType == dbType);
            if (vm != null) return vm;

            // We need some information as how to create the viewmodel, so build
            //  both a shortname (for lookups) and a filename, as well as a category (name, datatype) to work with
            eDatatypes datatype;
            List<Categorie> cats;
            List<string> aliases;

            var shortname = DefaultDbs.GetDbNameAndProperties(dbType, out datatype, out cats, out aliases);

            // Not yes there, so open
            string dbname = this._ShortnameToDbname(shortname, aliases, out bool isnew);
            var result = OpenDatabase(dbname, false, datatype, false);
            if (result == null) return null;

            // The type and standard flag are set after opening, which makes the lookup above
            // succeed on later calls.
            result.DbType = dbType;
            result.IsStandardDb = true;

            // Guarantees that every configured category exists, both in new databases and in old
            // ones that lack some.
            foreach (var cat in cats)
            {
                Boolean isnew2;
                result.GetOrCreateCategorie(cat.Name, cat.Datatype, out isnew2);
            }

            if (dbType == DefaultDbs.DbType.Online)
            {
                BelviVo.QvxApp.OemConfig.v1hO(result, isnew, out string notAddedTableName);
                if (!String.IsNullOrEmpty(notAddedTableName))
                    BelviVo.Helper.Message(String.Format(LanraVia.Localization.AppResources.OnlineMapsAdded, LanraVia.Localization.AppResources.DbOnlineMapsPois, notAddedTableName), Eto.Forms.MessageBoxType.Information);
            }

            // The connection manager is notified only when a new file was created.
            if (isnew)
            {
                var connectionManager = BelviVo.QvxApp.ConnectionManager;
                if (connectionManager != null)
                    connectionManager.InitConnections();
            }

            return result;
        }

        private string _ShortnameToDbname(string shortname, List<string> aliases, out bool isnew)
        {
            var full_path = Path.Combine(_standardDbsLocation, shortname + FileExtensions.Wj);
            if (File.Exists(full_path))
            {
                isnew = false;
                return full_path; // Better use this if we already have any file with the standard shortname
            }

            // try all aliases
            foreach (string alias in aliases)
            {
                var full_path2 = Path.Combine(_standardDbsLocation, alias + FileExtensions.Wj);
                // Empty aliases are skipped; without the check the path would be the folder plus
                // only the extension.
                if (!String.IsNullOrEmpty(alias) && File.Exists(full_path2))
                {
                    isnew = false;
                    return full_path2;
                }
            }

            // Return the preferred name
            isnew = true;
            return full_path;
        }

        public async Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table)
        {
            {
                markex.Viewmodel = StandardDb(dbtype);

                // A category created here first goes through the update-after-new step, awaited,
                // before the mark takes the category id.
                var cat = ((ViewModel)markex.Viewmodel).GetOrCreateCategorie(table.Name, table.Datatype, out bool isnew);
                if (isnew)
                {
                    var sel = new Selection((IMarkEx)new CatEx(cat, (ViewModel)markex.Viewmodel));
                    var task = BelviVo.QvxApp.CommandManager.UpdateAfterNew(sel, false);
                    await task;
                }
                markex.Mark.IdCat = cat.Id;
            }
        }

        /// <summary>
        /// close all known dbs inside a folder and move the folder to the trash bin
        /// </summary>
        /// <param name="folder">path of the folder</param>
        private void _DeleteFolder(string folder)
        {
            try
            {
                // The match is a case-insensitive test that the cache key lies inside the folder.
                // ToList takes a snapshot because closing removes entries from the cache during the
                // loop.
                foreach (KeyValuePair<string, ViewModel> known in _knownDbs.Where(x => x.Key.IsInFolder(folder)).ToList())
                    _CloseKnownDb(known.Key);

                BelviVo.QvxApp.FileOperations.DeleteToTrashbin(folder);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// close and dispose a known db and move its file to the trash bin
        /// </summary>
        /// <param name="shortname">shortname</param>
        private void _CloseKnownDb(string shortname)
        {
            try
            {
                if (_knownDbs.ContainsKey(shortname))
                {
                    _knownDbs[shortname].Dispose();
                    _knownDbs.RemoveItem(shortname);
                }

                // The file goes to the trash bin even when it was not in the cache.
                _fileHandler.DeleteToTrashbin(shortname);
            }
            catch (Exception)
            {
                throw;
            }
        }


        private ViewModel _OpenKnownDb(String shortname)
        {
            if (File.Exists(shortname))
                return OpenDatabase(shortname, false, eDatatypes.None, true);

            FileProperties fp;
            // The first file in the standard folder whose path contains the given name
            // case-insensitively is opened, so a short name can match a longer file name.
            fp = _fileHandler.GetFiles(_standardDbsLocation, "*" + FileExtensions.Wj, false, true).FirstOrDefault(f => f.LocalPathFile.ContainsCaseInvariant(shortname));

            if (fp == null)
                return null;

            return OpenDatabase(fp.LocalPathFile, false, eDatatypes.None, true);
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// filesystem manager
        /// </summary>
        public IFileOperations DER()
        {
            return _fileHandler;
        }

        /// <summary>
        /// open dbs
        /// </summary>
        public List<ViewModel> AllDbs => _knownDbs.Values.ToList();

        /// <summary>
        /// the central projection db
        /// </summary>
        public ViewModel ProjectionsDb
        {
            get
            {
                // Opened lazily on first access as a read-only projection database and cached from
                // then on.
                if (_Proj == null)
                    _Proj = OpenDatabase(ViewModel.Pjdb_Name, true, eDatatypes.Proj, true);
                return (ViewModel)_Proj;
            }
        }

        #endregion Properties

        #region - public -


        /// <summary>
        /// open a QVX db
        /// In the case of sqlite remember to close seperate connections to single dbs!
        /// </summary>
        /// <param name="shortname">path of file/identifier of the QVX db to open (wj9)</param>
        /// <param name="readonly">readonly flag</param>
        /// <param name="datatype">datatype as oneof eDatatypes</param>
        /// <param name="saveonclose">Indicates if the db should eb saved when closing</param>
        /// <returns>The databse</returns>
        public ViewModel OpenDatabase(string shortname, bool _readonly, eDatatypes datatype, bool saveonclose)
        {
            if (String.IsNullOrEmpty(shortname))
                return null;

            // A cached entry that was disposed elsewhere is dropped here, so the next check
            // reopens the file instead of returning a dead connection.
            if (_knownDbs.ContainsKey(shortname) && _knownDbs[shortname].IsDisposed)
                _knownDbs.RemoveItem(shortname);

            if (_knownDbs.ContainsKey(shortname))
                return _knownDbs[shortname];

            // The limit check allows five databases above the configured maximum before refusing,
            // while the message quotes only the configured maximum; at that point the caller gets
            // null, so every caller must handle a null result.
            if (_knownDbs.Count >= BelviVo.QvxApp.OemConfig.MaxCountDbs + 5)
            { BelviVo.Helper.Message(string.Format("Cannot open more than {0} databases simultaniously. Please deactivate a layer/database by pressing the minus sign in Layers manager", BelviVo.QvxApp.OemConfig.MaxCountDbs), Eto.Forms.MessageBoxType.Information); return null; }

            // Files whose content is not SQLite are refused with null before any connection is
            // attempted.
            if (!Filetypes.MatchContent(shortname, Subtype.Sqlite))
                return null;

            // A file marked read-only on disk always opens read-only, even when write access was
            // asked for.
            if (!_readonly && _fileHandler.GetFileProperties(shortname).ReadOnly)
                _readonly = true;

            try
            {
                SQLiteConnection conn = new SQLiteConnectionEx(shortname, _readonly, false);

                ((SQLiteConnectionEx)conn).AutoClose = saveonclose;


                // Add it to the known db list
                ViewModel result = new ViewModel((SQLiteConnectionEx)conn, shortname, Path.GetFileNameWithoutExtension(shortname), datatype);

                // The cache key is the exact string passed in, so the same file opened by two
                // different spellings of its path gets two separate entries and connections.
                _knownDbs.AddItem(shortname, result);
            }
            catch (Exception)
            {
                // Any failure while opening the connection or building the view model yields null
                // and leaves nothing in the cache.
                return null;
            }

            return _knownDbs[shortname];
        }


        /// <summary>
        /// get a tilecache from the tilecache dir as referenced by the tilecachename in the maplayerfile
        /// </summary>
        /// <param name="map">map as specified in the maplayerfile</param>
        /// <returns>the viewmodel of the cache or null if none</returns>
        public ViewModel GetTileCache(MapItem map)
        {
            string cachename = "";
            // Without cache use no name is built and null is returned.
            if (map.UseCache == true)
                cachename = GetTileCacheName(map);
            else return null;

            ViewModel result = OpenDatabase(cachename, false, ((map.IsPoiLayer) ? eDatatypes._SpecLatLonCacheLocal : eDatatypes._SpecXyCacheLocal), true);

            return result;
        }

        /// <summary>
        /// get the filename of a tilecache as referenced by the tilecachename in the maplayerfile
        /// </summary>
        /// <param name="map">map as specified in the maplayerfile</param>
        /// <returns>the full path of the cache file</returns>
        public string GetTileCacheName(MapItem map)
        {
            {
                // The cache file name is derived from the map name plus the version suffix, so a
                // change to either points to another cache file.
                string cachename = string.Concat(HelperX.StringAZ_09(map.Name, false), map.CacheFileVersionSuffix);

                return Path.Combine(_tileCachesLocation, (cachename + ".db"));
            }
        }


        /// <summary>
        /// save markexs into the named database and reopen it readonly as a temporary db
        /// </summary>
        /// <param name="filename">filename of the temporary db</param>
        /// <param name="temp">the markexs to save</param>
        /// <returns>the temporary db</returns>
        public ViewModel CreateSaveTempDb(string filename, List<IMarkEx> temp)
        {
            {
                // OpenDatabase can return null here, in which case null is returned.
                ViewModel viewModel = OpenDatabase(filename, false, eDatatypes.None, false);
                if (viewModel == null) return null;
                viewModel.IsTemp = true;

                foreach (IMarkEx x in temp)
                {
                    Categorie z;
                    bool y;

                    z = viewModel.GetOrCreateCategorie(x.GetCatName2(), x.Datatype, out y);
                    x.Mark.IdCat = z.Id;
                    x.Viewmodel = viewModel;
                    x.Save(true);
                }
                // The writable instance must be disposed before the reopen below; otherwise
                // OpenDatabase would find the live entry under the same key and hand back the
                // writable one.
                viewModel.Dispose();

                // Reopened read-only with save on close, and every saved markex is pointed at this
                // new instance so none keeps a reference to the disposed one.
                viewModel = OpenDatabase(filename, true, eDatatypes.None, true);
                viewModel.IsTemp = true;
                temp.ForEach(m => m.Viewmodel = viewModel);

                return (ViewModel)viewModel;
            }
        }

        /// <summary>
        /// create a markex from a uid
        /// </summary>
        /// <param name="uidex">The uid</param>
        /// <param name="resultString">error message if nothing was found</param>
        /// <returns>the markex or null</returns>
        public IMarkEx CreateFromUid(UID uidex, out String resultString)
        {
            resultString = string.Empty;

            if (uidex == null) { return null; }

            if (String.IsNullOrEmpty(uidex.Path))
                return null;

            String shortname = Rootfolder.ToRealPath(uidex.Path);

            // The result of the open is used directly, since it may be cached under another key.
            ViewModel v = _knownDbs.ContainsKey(shortname) ? _knownDbs[shortname] : _OpenKnownDb(shortname);

            if (v == null)
            {
                resultString = string.Format(LanraVia.Localization.AppResources.DbNotFoundError, uidex.Path);
                return null;
            }

            IMark m = (IMark)v.GetMark(uidex.Id, uidex.Datatype);

            if (m != null) return DbHelper.NewMarkEx(m, v, null, null);

            resultString = string.Format(LanraVia.Localization.AppResources.MarkNotFoundError, uidex.Datatype, uidex.Id, Path.GetFileNameWithoutExtension(uidex.Path));
            return null;
        }

        /// <summary>
        /// erase complete databases or folders of databases
        /// </summary>
        /// <param name="markexs">the markexs to erase</param>
        /// <returns>true if anything was erased</returns>
        public bool DeleteDbs(Selection markexs)
        {
            Boolean dirty = false;

            foreach (IMarkEx markex in markexs)
            {
                if (markex is FileEx)
                {
                    _CloseKnownDb(markex.Mark.Source);
                    dirty = true;
                }
                else
                if (markex is FolderEx)
                {
                    _DeleteFolder(markex.Mark.Source);
                    dirty = true;
                }
            }

            return dirty;
        }

        /// <summary>
        /// fileoperation: copy a db
        /// </summary>
        /// <param name="filenameold">sourc (full path)</param>
        /// <param name="filenamenew">destination (full path)</param>
        /// <param name="overwrite">overwrite if exist</param>
        /// <returns>success</returns>
        public bool CopyDb(string filenameold, string filenamenew, bool overwrite)
        {
            // An existing destination is always refused here, regardless of the overwrite flag.
            if (_fileHandler.FileExists(filenamenew))
            {
                BelviVo.Helper.Message(LanraVia.Localization.AppResources.MessageFileExists + ": " + filenamenew, Eto.Forms.MessageBoxType.Information);
                return (false);
            }

            ViewModel vm = _knownDbs.GetItem(filenameold);
            if (vm != null)
            {
                // The source is closed before copying so the file is not copied while a connection
                // holds it.
                vm.Close();
            }

            _fileHandler.CopyFile(filenameold, filenamenew, overwrite, false);

            // Without overwrite the copy is opened as a new database; with overwrite an already
            // open source is moved to the new key and reopened on the copied file, so the old path
            // stops being cached.
            if (!overwrite)
            {
                OpenDatabase(filenamenew, false, (eDatatypes.AnyMarker | eDatatypes.ImageLink | eDatatypes.SpecImageOverlay | eDatatypes.Download | eDatatypes.LogTrack), true);
            }
            else if (vm != null)
            {
                _knownDbs.RemoveItem(filenameold);
                _knownDbs.AddItem(filenamenew, vm);
                vm.ReOpen(filenamenew, false);
            }

            return true;
        }

        /// <summary>
        /// fileoperation: set to readonly
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="isreadonly">isreadonly</param>
        public void SetReadonly(string filename, bool isreadonly)
        {
            ViewModel vm;
            vm = _knownDbs.GetItem(filename);
            if (vm != null)
            {
                vm.Close();
            }

            _fileHandler.SetReadonly(filename, isreadonly);

            if (vm != null)
            {
                // Reopen with the new flag so the open connection matches the file attribute just
                // set.
                vm.ReOpen(filename, isreadonly);
            }
        }



        /// <summary>
        /// close the dbs of the selection and send it to a destination
        /// </summary>
        /// <param name="selection">selection to send</param>
        /// <param name="dest">destination</param>
        public async Task Send(Selection selection, IExternalDataProvider dest)
        {
            try
            {
                foreach (IMarkEx m in selection)
                {
                    if (m is FileEx)
                    {
                        // Open databases of the selected files are closed before sending so the
                        // destination reads their complete files.
                        if (_knownDbs.ContainsKey(m.Mark.Source))
                            _knownDbs[m.Mark.Source].Close();
                    }
                }
                await dest.Send(selection);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion - public -
    }

    #endregion DbManager
}
