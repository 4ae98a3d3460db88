/*
 * Turns a map file path into a MapItem description, and turns a MapItem held by an IMarkEx into a
 * map source object for a map control. FromFile picks a reader by file extension. It falls back to
 * probing the content for SQLite databases and DEMs, then stores the path in Url and resets Id.
 * Activate checks module and package validity and, for local data, points Url at the file that
 * DataFile resolves. CreateMapSource handles online POI, http, internal and URL-folder maps first,
 * then dispatches on extension and calls Init on the result. FilesOfMap lists what a map occupies
 * on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Files;
using LanraVia.Localization;
using LanraVia.Qmv;
using BelviVo;
using SylaNor.Maps.Dems;
using SylaNor.Maps.Source.Cal;
using SylaNor.Maps.Source.Sqlite;
using SQLite;

namespace SylaNor.Maps.Source
{
    public class MapSourceFactory
    {
        /// <summary>
        /// Runs FromFile on a thread-pool thread. Any exception FromFile throws surfaces at the
        /// await, and reportprogress is invoked from that worker thread, not from the caller's.
        /// </summary>
        public static async Task<MapItem> FromFileAsync(string mapfile, ReportProgressDelegate reportprogress)
        {
            var task = Task.Run(() => { var newmap = FromFile(mapfile, reportprogress); return newmap; });
            var map = await task;
            return map;
        }

        /// <summary>
        /// Online maps yield only their tile cache file, if it exists. Local maps yield either
        /// their whole folder or every file sharing the data file's base name. For example,
        /// C:\maps\alps.tif yields alps.tif, alps.tfw and any other alps.* file in C:\maps.
        /// </summary>
        public static List<string> FilesOfMap(IMarkEx m)
        {
            var files = new List<string>();

            var fs = QvxApp.FileOperations;
            // The `as` cast gives null when Mark is not a MapItem, and the next line would then
            // throw a NullReferenceException.
            var map = m.Mark as MapItem;
            if (map.IsOnlineMap)
            {
                var f = QvxApp.DatabaseFactory.GetTileCacheName(map);
                if (fs.FileExists(f))
                    files.Add(f);
            }
            else
            {
                // A null or empty path skips everything below, so the result is an empty list. The
                // info file from the out parameter is not used here.
                var f = map.DataFile(out var infofile);

                if (!string.IsNullOrEmpty(f))
                {
                    var foldername = Path.GetDirectoryName(f);
                    var parentfoldername = Path.GetDirectoryName(foldername);
                    var ext = Path.GetExtension(f).ToLower();
                    var filename = Path.GetFileNameWithoutExtension(f);

                    // A missing folder or data file returns the empty list rather than throwing.
                    if (!fs.DirectoryExists(foldername))
                        return files;
                    if (!fs.FileExists(f))
                        return files;

                    // SVG maps and maps whose folder sits directly under PackageRoot are listed as
                    // the folder itself, not as individual files.
                    if (ext == ".svg")
                        files.Add(foldername);
                    else if (parentfoldername.EqualCaseInvariant(QvxApp.PackageRoot))
                        files.Add(foldername);
                    else
                    {
                        // The pattern filename + ".*" matches every extension of the same base
                        // name, the data file included.
                        var folderfiles = fs.GetFiles(foldername, filename + ".*", false, false).Select(fp => fp.LocalPathFile);
                        files.AddRange(folderfiles);
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Extensions are lowercased first, so ".TIF" and ".tif" take the same case. Raster formats
        /// start from CalConverter.Convert and let their format reader fill in details. Raster,
        /// SQLite and DEM maps get Layer 10, while .map, .qmz and .qmv keep whatever layer their
        /// importer set.
        /// </summary>
        public static MapItem FromFile(string mapfile, ReportProgressDelegate reportprogress)
        {
            MapItem newmap = null;
            var name = Path.GetExtension(mapfile).ToLower();

            reportprogress("Opening " + mapfile, eReportStatus.Info, 0);

            switch (name)
            {
                case ".map":
                    newmap = MapsforgeHelpers.Import(mapfile);
                    break;

                case ".tif":
                case ".tiff":
                    newmap = CalConverter.Convert(mapfile);
                    var rd = new TiffMapReader(mapfile);
                    try
                    {
                        // The finally block disposes the reader even when Create throws, so the
                        // file handle is released before the exception leaves FromFile.
                        rd.Create(newmap);
                    }
                    finally
                    {
                        rd?.Dispose();
                    }

                    newmap.Layer = 10;
                    break;

                case ".svg":
                case ".png":
                case ".jpg":
                case ".bmp":
                    newmap = CalConverter.Convert(mapfile);
                    new StandardRasterMapReader(mapfile, 0).ReadMapInfoFile(newmap);
                    newmap.Layer = 10;
                    break;

                case ".ecw":
                    newmap = CalConverter.Convert(mapfile);
                    new EcwMapReader(mapfile).LoadEcwMapItem(newmap);
                    newmap.Layer = 10;
                    break;

                case ".qmz":
                    newmap = new QmzReader().Import(mapfile, reportprogress);
                    break;

                case ".qmv":
                    // The using block closes the database connection once the Map object has been
                    // taken from it.
                    using (var vectormap = new VectorMap(new SQLiteConnectionEx(mapfile, true, false)))
                    {
                        vectormap.OpenForRead(null, null);
                        newmap = vectormap.Map;
                        newmap.Id = 0;
                    }

                    break;

                case ".qbr":
                    newmap = CalConverter.Convert(mapfile);
                    new QbrMapReader().FileGetInfo(mapfile, newmap);
                    newmap.Layer = 10;
                    break;

                default:
                    // Unknown extensions are probed by content: SQLite first, then DEM. If neither
                    // matches, the exception names the extension. A file without an extension
                    // gives "Unknown map type ''".
                    if (SqliteMapManager.IsSqliteDb(mapfile))
                        newmap = SqliteMapManager.GetMapInfo(mapfile, reportprogress);
                    else if (DemTools.IsDem(mapfile))
                        newmap = DemManager.GetDemMapInfo(mapfile, reportprogress);

                    if (newmap == null)
                        throw new Exception("Unknown map type '" + name + "'");

                    newmap.Layer = 10;
                    break;
            }

            // Every result leaves with its Url in ToQvmPath form and Id 0. The value GetModuleId
            // returns is discarded here.
            newmap.Url = Rootfolder.ToQvmPath(mapfile);
            newmap.Id = 0;

            if (newmap.NeedOnlineActivation)
                newmap.GetModuleId();

            return newmap;
        }

        /// <summary>
        /// Only MapEx entries are activated. The loop stops at the first failure and reports that
        /// map's errorInfo, while earlier maps keep their changed Url. An empty list returns true.
        /// </summary>
        public static bool Activate(List<IMarkEx> maps, out string errorInfo)
        {
            errorInfo = string.Empty;
            foreach (var m in maps)
            {
                if (m is MapEx)
                {
                    if (!Activate(m.Mark as MapItem, out errorInfo))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order. The module check applies only when a module id exists and
        /// AccountManager is set, and its failure returns false with an empty errorInfo. URL
        /// folders, online POI layers, http URLs and internal maps then succeed without needing a
        /// local file.
        /// </summary>
        public static bool Activate(MapItem map, out string errorInfo)
        {
            errorInfo = string.Empty;

            var modname = map.GetModuleId();
            if (!string.IsNullOrEmpty(modname))
            {
                if (QvxApp.AccountManager != null)
                {
                    var modulegueltig = QvxApp.AccountManager.IsPackageValid(modname, map.Name);

                    if (!modulegueltig)
                    {
                        return false;
                    }
                }
            }

            if (map.IsUrlFolder)
            {
                return true;
            }

            if (map.IsOnlinePoiLayer)
            {
                return true;
            }

            // The "http" prefix also matches "https", compared ignoring case.
            if (map.Url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                return true;

            if (StandardMaps.IsInternal(map))
                return true;

            if (map.IsDem)
            {
                if (!QvxApp.AccountManager.IsShaderValid(Wj.Qjd.DemShader))
                    return false;
            }

            // A resolved data file replaces Url. Otherwise the error text DataFile produced
            // becomes errorInfo.
            var copyfile = map.DataFile(out var datafileerror);

            if (!string.IsNullOrEmpty(copyfile))
            {
                map.Url = copyfile;

                return true;
            }

            errorInfo = datafileerror;
            return false;
        }

        public static Wj.FbB CreateMapSource(IMarkEx m, IMapControlQvx1 ctrl)
        {
            // The casts sit outside the try block, so an IMarkEx that is not a MapEx throws an
            // InvalidCastException to the caller instead of showing the error dialog.
            var map = (MapItem)((MapEx)m).Mark;

            try
            {
                Wj.FbB newmapsource = null;

                var reportprogress = ctrl.ReportProgress;

                var url = map.Url;
                if (url == null)
                    throw new Exception("Map has no url");

                if (map.IsOnlinePoiLayer)
                {
                    newmapsource = new OnlinePoisLayer();
                    newmapsource.Init(m, ctrl, null);
                    return newmapsource;
                }

                if (url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A URL containing "mvt" anywhere, not just in its path, selects the
                    // vector-tile reader.
                    if (url.Contains("mvt"))
                        newmapsource = new MapboxVectorTileReader();
                    else
                        newmapsource = new WebTileReader();

                    newmapsource.Init(m, ctrl, reportprogress);
                    return newmapsource;
                }

                if (StandardMaps.IsInternal(map))
                {
                    if (StandardMaps.IsEmptyWorld(map))
                        newmapsource = new EmptyWorld();

                    newmapsource.Init(m, ctrl, null);
                    return newmapsource;
                }

                if (map.IsUrlFolder)
                {
                    // A missing folder shows an information message and returns null rather than
                    // throwing.
                    if (!map.UrlFolderExists(out _))
                    {
                        Helper.Message(AppResources.MessageFileNotFound + " " + url, MessageBoxType.Information);
                        return null;
                    }

                    newmapsource = new LocalWebTileReader();
                    newmapsource.Init(m, ctrl, reportprogress);
                    return newmapsource;
                }

                if (!File.Exists(url))
                {
                    Helper.Message(AppResources.MessageFileNotFound + " " + url, MessageBoxType.Information);
                    return null;
                }

                var ext = Path.GetExtension(url).ToLower();

                // These cases only construct the source. Its Init call happens once, after the
                // switch.
                switch (ext)
                {
                    case ".map":
                        newmapsource = new MapsforgeMapVectorMapSource();
                        break;
                    case ".poi":
                        newmapsource = new MapsforgePoisVectorMapSource();
                        break;
                    case ".qbr":
                        newmapsource = new QbrMapReader();
                        break;
                    case ".ecw":
                        newmapsource = new EcwMapReader(url);
                        break;
                    case ".tif":
                    case ".tiff":
                        newmapsource = TiffMapReader.Create(url);
                        break;
                    case ".bmp":
                    case ".png":
                    case ".jpg":
                        newmapsource = new StandardRasterMapReader(url, 0);
                        break;
                    case ".qmz":
                        newmapsource = new QmzReader();
                        break;
                    case ".qmv":
                        {
                            // All .qmv maps share one QmvReaderMultiSkia layer in the control, and
                            // each map becomes a child of it. When a map has Layer 0, any existing
                            // multi reader is removed from the view and a fresh one is created.
                            var vectormap = new VectorMap(new SQLiteConnectionEx(url, true, false));
                            vectormap.OpenForRead(map, reportprogress);

                            var qmvreader = ctrl.Layer.Find(x => x is IQmvReader);
                            if (qmvreader != null && map.Layer == 0)
                            {
                                ctrl.RemoveLayersFromView(new[] { qmvreader });
                                qmvreader = null;
                            }

                            var child = new QmvReaderChild(vectormap, m, ctrl);
                            child.Init(m, ctrl, reportprogress);

                            // With a new multi reader, that reader is returned, initialised with a
                            // null mark. Otherwise only the child is returned. In both cases the
                            // child is added to the multi reader, and the early return skips the
                            // shared Init below because both objects are already initialised.
                            if (qmvreader == null)
                            {
                                qmvreader = new QmvReaderMultiSkia();
                                qmvreader.Init(null, ctrl, reportprogress);
                                newmapsource = qmvreader;
                            }
                            else
                                newmapsource = child;

                            ((QmvReaderMultiSkia)qmvreader).Add(child);
                            return newmapsource;
                        }
                    default:
                        // Unknown extensions are probed by content as in FromFile. An unsupported
                        // file shows a warning naming the URL and returns null.
                        if (SqliteMapManager.IsSqliteDb(url))
                            newmapsource = SqliteMapManager.GetTilefromMap(map);
                        else if (DemTools.IsDem(url))
                            newmapsource = new DemShadingLayer();

                        if (newmapsource == null)
                        {
                            Helper.Message(string.Format(AppResources.MapNotSupported, url), MessageBoxType.Warning);
                            return null;
                        }

                        break;
                }

                // Every source built by the switch is initialised here with the mark, the control
                // and the progress callback.
                newmapsource.Init(m, ctrl, reportprogress);

                return newmapsource;
            }
            catch (Exception e)
            {
                // Any failure inside the try, including a missing URL, ends in an error dialog and
                // a null result, so callers only need to check for null.
                Helper.ShowErrorMessage(e, false, "Error creating map object: " + map?.Url);
                return null;
            }
        }

        /// <summary>
        /// Values start at 1, so default(Capabilities), which is 0, matches no named member.
        /// </summary>
        public enum Capabilities
        {
            GlobeMainMap = 1,
        }
    }
}
