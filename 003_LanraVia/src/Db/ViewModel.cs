using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// An open database: a SQLite file with a table of categories (Categorie) and a table for each
    /// kind of record (Waypoint, Route and its RouteWaypoint points, Track and its Trackpoint
    /// points, MapItem, Photo, Drawing and its DrawingEntity entities, Project and its
    /// ProjectItem items, ProjParams), made when the first record of the kind is written. Tile
    /// caches hold MapTile and PoiMark records, and Meta keeps values by key.
    /// </summary>
    public partial class ViewModel : IDisposable
    {
        private static readonly Dictionary<eDatatypes, Type> _tableTypes = new Dictionary<eDatatypes, Type>
        {
            { eDatatypes.Waypoint, typeof(Waypoint) },
            { eDatatypes.Route, typeof(Route) },
            { eDatatypes.Track, typeof(Track) },
            { eDatatypes.Map, typeof(MapItem) },
            { eDatatypes.Photo, typeof(Photo) },
            { eDatatypes.Drawing, typeof(Drawing) },
            { eDatatypes.Project, typeof(Project) },
            { eDatatypes.ProjParams, typeof(ProjParams) },
            { eDatatypes.Poi, typeof(PoiMark) },
            { eDatatypes.RoutePoint, typeof(RouteWaypoint) },
            { eDatatypes.TrackPoint, typeof(Trackpoint) }
        };

        private SQLiteConnectionEx _conn;
        private static ViewModel _lastWritten;

        /// <summary>
        /// The datatype has a table of its own.
        /// </summary>
        internal static bool HasTableFor(eDatatypes a_datatype)
        {
            return _tableTypes.ContainsKey(a_datatype);
        }

        /// <summary>
        /// The record class of the datatype, null if it has no table.
        /// </summary>
        internal static Type TableTypeOf(eDatatypes a_datatype)
        {
            return _tableTypes.TryGetValue(a_datatype, out Type type) ? type : null;
        }

        private readonly HashSet<Type> _tables = new HashSet<Type>();
        private Track _onlineTrack;

        public ViewModel(SQLiteConnectionEx a_conn)
            : this(a_conn, a_conn.DatabasePath, System.IO.Path.GetFileNameWithoutExtension(a_conn.DatabasePath), eDatatypes.None)
        {
        }

        public ViewModel(SQLiteConnectionEx a_conn, string a_path, string a_name, eDatatypes a_datatype)
        {
            _conn = a_conn;
            Path = a_path;
            Name = a_name;
            Datatype = a_datatype;
            IsReadOnly = a_conn.IsReadOnly;
            if (!IsReadOnly)
                CreateTable<Categorie>();
        }

        /// <summary>
        /// The file name of the projections database, beside the program.
        /// </summary>
        public static string Pjdb_Name => System.IO.Path.Combine(AppContext.BaseDirectory, "Pjdb" + FileExtensions.Wj);

        /// <summary>
        /// A database of a vector map (qmv), which holds no records of the user.
        /// </summary>
        public static bool IsQmv(ViewModel a_db)
        {
            return a_db?.Path != null && a_db.Path.EndsWith(".qmv", StringComparison.OrdinalIgnoreCase);
        }

        public string Path { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// The kinds of records the database was opened for.
        /// </summary>
        public eDatatypes Datatype { get; }
        public DefaultDbs.DbType DbType { get; set; }
        public bool IsStandardDb { get; set; }
        /// <summary>
        /// Made for a job and not kept in projects.
        /// </summary>
        public bool IsTemp { get; set; }
        public bool IsDisposed => _conn == null;
        /// <summary>
        /// The open database written last (as the one a paste went into).
        /// </summary>
        public bool Active => ReferenceEquals(_lastWritten, this) && !IsDisposed;
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The database cannot be used (not readable, or not a database of the program).
        /// </summary>
        public bool CantUse => CantUseReason != null;

        public string CantUseReason
        {
            get
            {
                if (_conn == null)
                    return nameof(IsDisposed);
                try
                {
                    _conn.ExecuteScalar<int>("select count(*) from sqlite_master");
                    return null;
                }
                catch (SQLiteException e)
                {
                    return e.Message;
                }
            }
        }

        /// <summary>
        /// A text about the database (where it came from), kept in the database.
        /// </summary>
        public string Info
        {
            get => Meta.GetValue(this, nameof(Info));
            set => Meta.SetValue(this, nameof(Info), value);
        }

        public SQLiteConnectionEx GetConenction()
        {
            return _conn;
        }

        public void CreateTable<T>()
        {
            CreateTable(typeof(T));
        }

        private void CreateTable(Type a_type)
        {
            if (_tables.Contains(a_type))
                return;
            _conn.CreateTable(a_type);
            _tables.Add(a_type);
        }

        private bool HasTable(Type a_type)
        {
            if (_tables.Contains(a_type))
                return true;
            return _conn.GetTableInfo(_conn.GetMapping(a_type).TableName).Count > 0;
        }

        #region Categories

        public IEnumerable<Categorie> GetCategories(bool a_all)
        {
            if (!HasTable(typeof(Categorie)))
                return new List<Categorie>();
            var cats = _conn.Table<Categorie>().ToList();
            return a_all ? cats : cats.Where(c => _tableTypes.ContainsKey(c.Datatype)).ToList();
        }

        /// <summary>
        /// The categories of the datatypes.
        /// </summary>
        public IEnumerable<Categorie> GetCategories(eDatatypes a_datatypes)
        {
            return GetCategories(true).Where(c => c.Datatype != eDatatypes.None && a_datatypes.HasFlag(c.Datatype)).ToList();
        }

        /// <summary>
        /// The category of the name and datatype; made when there is none.
        /// </summary>
        public Categorie GetOrCreateCategorie(string a_name, eDatatypes a_datatype, out bool a_isNew)
        {
            if (string.IsNullOrEmpty(a_name))
                a_name = EnumsConsts.DatatypeToString(a_datatype, true);
            a_isNew = false;
            var cat = GetCategories(true).FirstOrDefault(c => c.Datatype == a_datatype && string.Equals(c.Name, a_name, StringComparison.OrdinalIgnoreCase));
            if (cat != null)
                return cat;
            CreateTable<Categorie>();
            bool first = !GetCategories(a_datatype).Any();
            cat = new Categorie { Name = a_name, Datatype = a_datatype, IsActive = first };
            _conn.Insert(cat);
            a_isNew = true;
            return cat;
        }

        /// <summary>
        /// The active category of the datatype (the first one when none is active); made, with
        /// the name of the datatype, when there is none.
        /// </summary>
        public Categorie GetOrCreateCategorie(eDatatypes a_datatype)
        {
            var cats = GetCategories(a_datatype).Where(c => c.Datatype == a_datatype).ToList();
            var cat = cats.FirstOrDefault(c => c.IsActive) ?? cats.FirstOrDefault();
            return cat ?? GetOrCreateCategorie(null, a_datatype, out _);
        }

        /// <summary>
        /// The category with the id, null if there is none.
        /// </summary>
        public Categorie GetCategorie(int a_id)
        {
            if (a_id == 0 || !HasTable(typeof(Categorie)))
                return null;
            return _conn.Find<Categorie>(a_id);
        }

        public int GetOrCreateCategorieId(string a_name, eDatatypes a_datatype)
        {
            return GetOrCreateCategorie(a_name, a_datatype, out _).Id;
        }

        /// <summary>
        /// Makes the category the active one of its datatype.
        /// </summary>
        public void SetActiveCategorie(Categorie a_cat)
        {
            foreach (var cat in GetCategories(a_cat.Datatype).Where(c => c.Datatype == a_cat.Datatype))
            {
                cat.IsActive = cat.Id == a_cat.Id;
                _conn.Update(cat);
            }
            a_cat.IsActive = true;
        }

        /// <summary>
        /// The number of records of the category; those in the trash bin are left out.
        /// </summary>
        public int GetCategorieRecordsCount(eDatatypes a_datatype, int a_catId)
        {
            if (!_tableTypes.TryGetValue(a_datatype, out Type type) || !HasTable(type))
                return 0;
            var mapping = _conn.GetMapping(type);
            string catColumn = mapping.FindColumnWithPropertyName(nameof(IMark.IdCat)).Name;
            var deletedColumn = mapping.FindColumnWithPropertyName(nameof(IMark.DateDeleted));
            return _conn.ExecuteScalar<int>("select count(*) from \"" + mapping.TableName + "\" where \"" + catColumn + "\" = ?" + (deletedColumn == null ? "" : " and \"" + deletedColumn.Name + "\" is null"), a_catId);
        }

        #endregion

        #region Records

        /// <summary>
        /// The record of the datatype with the id, null if there is none.
        /// </summary>
        public IMark GetMark(int a_id, eDatatypes a_datatype)
        {
            if (a_datatype == eDatatypes.None)
                return _tableTypes.Values.Where(HasTable).Select(t => GetMark(a_id, t)).FirstOrDefault(m => m != null);
            if (!_tableTypes.TryGetValue(a_datatype, out Type type))
                return null;
            return GetMark(a_id, type);
        }

        private IMark GetMark(int a_id, Type a_type)
        {
            if (!HasTable(a_type))
                return null;
            return (IMark)_conn.Find(a_id, _conn.GetMapping(a_type));
        }

        /// <summary>
        /// The records of a category; those in the trash bin are left out.
        /// </summary>
        public List<IMark> GetMarks(Categorie a_cat)
        {
            return GetMarks(a_cat, false);
        }

        /// <summary>
        /// The records of a category that are in the trash bin (a_deleted) or not.
        /// </summary>
        public List<IMark> GetMarks(Categorie a_cat, bool a_deleted)
        {
            return AllMarks(a_cat).Where(m => (m.DateDeleted != null) == a_deleted).ToList();
        }

        /// <summary>
        /// The records of a category, those in the trash bin too.
        /// </summary>
        private IEnumerable<IMark> AllMarks(Categorie a_cat)
        {
            if (!_tableTypes.TryGetValue(a_cat.Datatype, out Type type) || !HasTable(type))
                return new List<IMark>();
            var mapping = _conn.GetMapping(type);
            string catColumn = mapping.FindColumnWithPropertyName(nameof(IMark.IdCat)).Name;
            return _conn.Query(mapping, "select * from \"" + mapping.TableName + "\" where \"" + catColumn + "\" = ?", a_cat.Id).Cast<IMark>();
        }

        /// <summary>
        /// The first record of the datatype with the name; a_catId 0 looks in every category.
        /// </summary>
        public IMark FindFirstMark(string a_name, eDatatypes a_datatype, int a_catId)
        {
            if (!_tableTypes.TryGetValue(a_datatype, out Type type) || !HasTable(type))
                return null;
            var mapping = _conn.GetMapping(type);
            string nameColumn = mapping.FindColumnWithPropertyName(nameof(IMark.Name)).Name;
            string catColumn = mapping.FindColumnWithPropertyName(nameof(IMark.IdCat)).Name;
            string sql = "select * from \"" + mapping.TableName + "\" where \"" + nameColumn + "\" = ? and (? = 0 or \"" + catColumn + "\" = ?) limit 1";
            return (IMark)_conn.Query(mapping, sql, a_name, a_catId, a_catId).FirstOrDefault();
        }

        /// <summary>
        /// Writes the record: a new one (id 0) is added and gets its id; a deleted one is added
        /// again with its id.
        /// </summary>
        public void SaveMark(IMark a_mark)
        {
            CreateTable(a_mark.GetType());
            _lastWritten = this;
            if (a_mark.Id == 0)
                _conn.Insert(a_mark);
            else if (_conn.Update(a_mark) == 0)
                _conn.InsertOrReplace(a_mark);
        }

        public void SaveMap(MapItem a_map)
        {
            SaveMark(a_map);
        }

        /// <summary>
        /// Deletes the record, with its points.
        /// </summary>
        public void DeleteMark(IMark a_mark)
        {
            if (a_mark is Categorie cat)
            {
                foreach (var m in AllMarks(cat))
                    DeleteMark(m);
            }
            if (!HasTable(a_mark.GetType()))
                return;
            _conn.RunInTransaction(() =>
            {
                if (a_mark is Track)
                    DeleteChildren<Trackpoint>(a_mark.Id);
                else if (a_mark is Route)
                    DeleteChildren<RouteWaypoint>(a_mark.Id);
                else if (a_mark is Drawing)
                    DeleteChildren<DrawingEntity>(a_mark.Id);
                else if (a_mark is Project)
                    DeleteChildren<ProjectItem>(a_mark.Id);
                _conn.Delete(a_mark);
            });
        }

        #endregion

        #region Points

        /// <summary>
        /// The points (or entities, items) of the record with the id, in their order.
        /// </summary>
        public List<T> GetChildren<T>(int a_parentId) where T : new()
        {
            if (!HasTable(typeof(T)))
                return new List<T>();
            var mapping = _conn.GetMapping(typeof(T));
            string parent = mapping.FindColumnWithPropertyName("IdParent").Name;
            string pos = mapping.FindColumnWithPropertyName("Pos").Name;
            return _conn.Query<T>("select * from \"" + mapping.TableName + "\" where \"" + parent + "\" = ? order by \"" + pos + "\"", a_parentId);
        }

        /// <summary>
        /// Replaces the points of the record with the id; they are numbered from 1 in their order.
        /// </summary>
        public void SaveChildren<T>(int a_parentId, IEnumerable<T> a_children) where T : new()
        {
            CreateTable<T>();
            var mapping = _conn.GetMapping(typeof(T));
            var parent = mapping.FindColumnWithPropertyName("IdParent");
            var pos = mapping.FindColumnWithPropertyName("Pos");
            var id = mapping.FindColumnWithPropertyName("Id");
            _conn.RunInTransaction(() =>
            {
                DeleteChildren<T>(a_parentId);
                int n = 0;
                foreach (T child in a_children)
                {
                    parent.SetValue(child, a_parentId);
                    pos.SetValue(child, ++n);
                    id.SetValue(child, 0);
                    _conn.Insert(child);
                }
            });
        }

        private void DeleteChildren<T>(int a_parentId)
        {
            if (!HasTable(typeof(T)))
                return;
            var mapping = _conn.GetMapping(typeof(T));
            string parent = mapping.FindColumnWithPropertyName("IdParent").Name;
            _conn.Execute("delete from \"" + mapping.TableName + "\" where \"" + parent + "\" = ?", a_parentId);
        }

        #endregion

        #region Tracklog

        /// <summary>
        /// The track the GPS positions are logged into: the newest track whose name starts with
        /// the prefix, or (a_create) a new one named by the prefix and the date.
        /// </summary>
        public Track GetOnlineTrack(string a_prefix, bool a_create)
        {
            CreateTable<Track>();
            var cat = GetOrCreateCategorie(eDatatypes.Track);
            _onlineTrack = _conn.Table<Track>().Where(t => t.Name.StartsWith(a_prefix)).OrderByDescending(t => t.Datetime).FirstOrDefault();
            if (_onlineTrack == null && a_create)
            {
                _onlineTrack = new Track { Name = a_prefix + DateTime.Now.ToString("yyyy-MM-dd"), IdCat = cat.Id, Datetime = DateTime.UtcNow };
                SaveMark(_onlineTrack);
            }
            return _onlineTrack;
        }

        /// <summary>
        /// With a track each day, the track log of an earlier day is not continued.
        /// </summary>
        public bool NeedNewOnlineTrack(bool a_eachDay)
        {
            return a_eachDay && _onlineTrack != null && _onlineTrack.Datetime.ToLocalTime().Date != DateTime.Now.Date;
        }

        #endregion

        #region Tile cache

        public int CountTiles => HasTable(typeof(MapTile)) ? _conn.Table<MapTile>().Count() : 0;

        public int CountPois => HasTable(typeof(PoiMark)) ? _conn.Table<PoiMark>().Count() : 0;

        public MapTile GetMapTile(int a_zoom, int a_x, int a_y)
        {
            if (!HasTable(typeof(MapTile)))
                return null;
            return _conn.Table<MapTile>().FirstOrDefault(t => t.Zoom == a_zoom && t.X == a_x && t.Y == a_y);
        }

        public void SaveMapTile(int a_zoom, int a_x, int a_y, byte[] a_tile)
        {
            CreateTable<MapTile>();
            var tile = GetMapTile(a_zoom, a_x, a_y) ?? new MapTile { Zoom = a_zoom, X = a_x, Y = a_y };
            tile.Tile = a_tile;
            if (tile.Id == 0)
                _conn.Insert(tile);
            else
                _conn.Update(tile);
        }

        /// <summary>
        /// Adds the POIs not yet in the cache (by their id at the source); they get their id.
        /// Returns how many were added.
        /// </summary>
        public int SavePoiMarks(IEnumerable<PoiMark> a_pois)
        {
            CreateTable<PoiMark>();
            int count = 0;
            _conn.RunInTransaction(() =>
            {
                foreach (var poi in a_pois)
                {
                    if (_conn.Table<PoiMark>().Where(p => p.OriginalId == poi.OriginalId).Count() > 0)
                        continue;
                    poi.Id = 0;
                    _conn.Insert(poi);
                    count++;
                }
            });
            return count;
        }

        /// <summary>
        /// The POIs cached for the tile key.
        /// </summary>
        public IEnumerable<PoiMark> GetPoiMarks(string a_tileKey)
        {
            if (!HasTable(typeof(PoiMark)))
                return new List<PoiMark>();
            return _conn.Table<PoiMark>().Where(p => p.TileKey == a_tileKey).ToList();
        }

        #endregion

        /// <summary>
        /// Closes the file; ReOpen opens it again.
        /// </summary>
        public void Close()
        {
            _conn?.Close();
        }

        /// <summary>
        /// Opens the database again, from another file when it was moved or copied.
        /// </summary>
        public void ReOpen(string a_path, bool a_readOnly)
        {
            bool autoClose = _conn?.AutoClose ?? true;
            _conn?.Dispose();
            _tables.Clear();
            _conn = new SQLiteConnectionEx(a_path, a_readOnly) { AutoClose = autoClose };
            IsReadOnly = a_readOnly;
            Path = a_path;
            Name = System.IO.Path.GetFileNameWithoutExtension(a_path);
        }

        public void Dispose()
        {
            _conn?.Dispose();
            _conn = null;
        }
    }
}
