using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// The records the user works on (in the explorer, a map, the details): their kind, their
    /// parent, summaries of them, and saving, deleting and restoring them.
    /// </summary>
    public partial class Selection : List<IMarkEx>
    {
        private Selection _parent;

        public Selection()
        {
        }

        public Selection(IMarkEx a_markex)
        {
            if (a_markex != null)
                Add(a_markex);
        }

        public Selection(IEnumerable<IMarkEx> a_markexs)
        {
            if (a_markexs != null)
                AddRange(a_markexs.Where(m => m != null));
        }

        /// <summary>
        /// An empty selection.
        /// </summary>
        public static Selection Empty => new Selection();

        public static bool IsNullOrEmpty(Selection a_selection)
        {
            return a_selection == null || a_selection.Count == 0;
        }

        #region State

        /// <summary>
        /// Where the selection was made.
        /// </summary>
        public SelectionCreator Creator { get; set; }
        /// <summary>
        /// The form the selection is shown in.
        /// </summary>
        public SelectableForm Form { get; private set; }
        /// <summary>
        /// The records were changed and not saved yet.
        /// </summary>
        public bool Dirty { get; set; }
        /// <summary>
        /// The state before the change is kept for undo.
        /// </summary>
        public bool HasUndoPoint { get; set; }
        /// <summary>
        /// Read-only databases are treated as writable (to change the read-only flag itself).
        /// </summary>
        public bool ForceWritable { get; set; }
        /// <summary>
        /// The records were sent to a device or storage.
        /// </summary>
        public bool SentOk { get; set; }
        /// <summary>
        /// The selection was toggled (the item clicked again).
        /// </summary>
        public bool Toggled { get; set; }

        public Selection DefaultForm(SelectableForm a_form)
        {
            Form = a_form;
            return this;
        }

        /// <summary>
        /// A new selection of the same records.
        /// </summary>
        public Selection Clone => new Selection(this) { Creator = Creator, Form = Form, Dirty = Dirty, _parent = _parent };

        #endregion

        #region Items

        public IMarkEx MarkExFirstItem => Count > 0 ? this[0] : null;
        public IMark MarkFirstItem => MarkExFirstItem?.Mark;
        public IMark FirstMark => MarkFirstItem;
        public IMark Mark => MarkFirstItem;
        /// <summary>
        /// The records of the selection.
        /// </summary>
        public List<IMarkEx> MarkEx => this;
        public UID UidFirstItem => UID.Create(MarkExFirstItem);
        public UID Uid => UidFirstItem;

        /// <summary>
        /// The selection of what the first record belongs to (its table, route, track...).
        /// </summary>
        public Selection Parent
        {
            get
            {
                if (_parent != null)
                    return _parent;
                var parent = MarkExFirstItem?.Parent();
                return parent == null ? null : new Selection(parent);
            }
            set => _parent = value;
        }

        public bool HasParent => Parent != null;

        public Selection GetParentSelection()
        {
            return Parent;
        }

        /// <summary>
        /// Both selections hold a same record.
        /// </summary>
        public bool Intersects(Selection a_other)
        {
            return a_other != null && this.Any(m => a_other.Any(o => o.IsSame(m)));
        }

        public bool IsSame(Selection a_other)
        {
            return DbExtensions.IsSame(this, a_other);
        }

        /// <summary>
        /// A selection for each datatype of the records.
        /// </summary>
        public List<Selection> GroupByDatatype()
        {
            return this.GroupBy(m => m.Datatype).Select(g => new Selection(g) { Creator = Creator }).ToList();
        }

        /// <summary>
        /// The files of the records (database files, files of devices).
        /// </summary>
        public List<string> Filenames => this.Select(m => m.Mark).OfType<FileItem>().Select(f => f.Source).Where(f => !string.IsNullOrEmpty(f)).ToList();

        public List<ViewModel> DistinctViewmodels => this.Select(m => m.Viewmodel).Where(v => v != null).Distinct().ToList();

        /// <summary>
        /// The records of the items of projects: the records they show.
        /// </summary>
        public Selection ToOriginalIfProject()
        {
            if (!this.Any(m => m.Mark is ProjectItem) || DefaultTables.DbOperations == null)
                return this;
            var originals = this.Select(m => m.Mark is ProjectItem item
                ? DefaultTables.DbOperations.CreateFromUid(UID.Create(item.RelativeUid, DefaultTables.DbOperations), out _)
                : m);
            return new Selection(originals) { Creator = Creator };
        }

        #endregion

        #region Kind

        /// <summary>
        /// The datatype of the records; None when they differ.
        /// </summary>
        public eDatatypes Datatype => IsAllSameDatatype && Count > 0 ? this[0].Datatype : eDatatypes.None;

        /// <summary>
        /// The datatype of the records the selection holds or receives: that of a table, or of
        /// the records.
        /// </summary>
        public eDatatypes CategorieDatatype => MarkExFirstItem?.Datatype ?? eDatatypes.None;

        public bool IsEmpty => Count == 0;
        public bool IsSingle => Count == 1;
        public bool IsAllSameDatatype => this.Select(m => m.Datatype).Distinct().Count() <= 1;
        public bool IsMixed => !IsAllSameDatatype;

        private bool All<T>() => Count > 0 && this.All(m => m is T);

        public bool IsWaypoints => Count > 0 && this.All(m => m is WaypointEx && m.Datatype == eDatatypes.Waypoint);
        public bool IsRoutes => All<RouteEx>();
        public bool IsTracks => All<TrackEx>();
        public bool IsPhotos => All<PhotoEx>();
        public bool IsProjects => All<ProjectEx>();
        public bool IsDbs => All<FileEx>();
        public bool IsFolders => All<FolderEx>();
        public bool IsConnection => All<ConnectionEx>();
        public bool IsCategories => All<CatEx>();
        public bool IsDrawingEntities => All<DrawingEntityEx>();
        public bool IsTrackpointOrRouteWp => Count > 0 && this.All(m => m is TrackpointEx || m is RouteWaypointEx);
        public bool IsMarkpoints => IsTrackpointOrRouteWp;
        public bool IsIMarkPoints => Count > 0 && this.All(m => m.Mark is IMarkPoint);
        public bool HasTracksOrRoutesOrWps => this.Any(m => m is TrackEx || m is RouteEx || m is WaypointEx);

        public bool IsSingleRoute => IsSingle && IsRoutes;
        public bool IsSingleMap => IsSingle && this[0] is MapEx;
        /// <summary>
        /// Calibration points of a map.
        /// </summary>
        public bool IsCalpoint => Count > 0 && this.All(m => m is CalpointEx);
        public bool IsSingleTrack => IsSingle && IsTracks;
        public bool IsSingleWp => IsSingle && IsWaypoints;
        public bool IsSingleDrawing => IsSingle && this[0] is DrawingEx;
        public bool IsSingleProject => IsSingle && IsProjects;
        public bool IsSingleDatabase => IsSingle && IsDbs;
        public bool IsSingleFolder => IsSingle && IsFolders;
        public bool IsSingleCategorie => IsSingle && IsCategories;

        /// <summary>
        /// Records a user keeps in a database (waypoints, routes, tracks, maps, photos,
        /// drawings, projects).
        /// </summary>
        public bool IsBasicDatabaseMark => Count > 0 && this.All(IsRecord);

        private static bool IsRecord(IMarkEx a_markex)
        {
            return !(a_markex is CatEx) && ((eDatatypes.AllMarks & a_markex.Datatype) != 0 || a_markex.Datatype == eDatatypes.SharedLocations);
        }

        /// <summary>
        /// Such records, not saved yet.
        /// </summary>
        public bool IsBasicDatabaseMarkNew => IsBasicDatabaseMark && IsNewMark;

        /// <summary>
        /// Tables of such records.
        /// </summary>
        public bool IsBasicDatabaseMarkCategories => IsCategories && this.All(m => (eDatatypes.AllMarks & m.Datatype) != 0);

        /// <summary>
        /// The first record is not saved yet.
        /// </summary>
        public bool IsNewMark => MarkExFirstItem != null && MarkFirstItem.Id == 0 && IsRecord(MarkExFirstItem);

        /// <summary>
        /// Files and folders of a device or storage, not of this computer.
        /// </summary>
        private IExternalDataProvider Provider => MarkExFirstItem?.ExternalDataProvider();

        public bool IsCloudOrFtp => Provider != null && Provider.Capabilities.HasFlag(Capabilities.Cloud)
            || (MarkExFirstItem.Connection()?.IsCloudOrFtp ?? false);
        public bool IsCloudOrFtpOrFile => IsCloudOrFtp || IsDbs;
        public bool IsGpsDevice => Provider != null && !Provider.Capabilities.HasFlag(Capabilities.Cloud) && !(MarkExFirstItem is ConnectionEx);
        public bool IsGpsDeviceList => IsGpsDevice && IsFolders;
        /// <summary>
        /// Files of the app on a phone.
        /// </summary>
        public bool IsQVMA => Provider != null && Provider.Capabilities.HasFlag(Capabilities.QvxFileBrowser);
        public bool CanDownload => Provider != null && Provider.Capabilities.HasFlag(Capabilities.CanDownload);

        /// <summary>
        /// Layers the program draws itself (grid, day and night...), not records.
        /// </summary>
        public bool IsInternalLayer => Count > 0 && this.All(m => m.Mark is MapItem map && map.IsInternalMap);

        /// <summary>
        /// The records are edited by a planner.
        /// </summary>
        public bool IsTourPlanning => this.Any(m => (m as IMarkWithPointsEx)?.TourPlanner != null || (m as WaypointEx)?.TourPlanner != null);

        /// <summary>
        /// The route is the active route of the navigation.
        /// </summary>
        public bool IsActiveNavi => Count > 0 && this.All(m => m is RouteEx r && r.Viewmodel?.DbType == DefaultDbs.DbType.Navi);

        public bool IsToursNeedFullDownload => this.Any(m => m.IsTourNeedFullDownload());

        /// <summary>
        /// Folders the program keeps for itself (trash bin...), which have no properties.
        /// </summary>
        public bool IsSpecialFolderSelection => IsFolders && this.Any(m => m.Mark.Name == Consts.cSpecialQvdFolderName);

        public bool IsValid => Count > 0 && this.All(m => m?.Mark != null);

        /// <summary>
        /// The databases of the records can be written.
        /// </summary>
        public bool IsWritable => Count > 0 && (ForceWritable || this.All(m => m.IsEditable()));
        public bool IsWriteable => IsWritable;

        /// <summary>
        /// The database of the first record, when it can be written.
        /// </summary>
        public ViewModel WriteableDbAppData => IsWritable ? DestViewmodel : null;

        public bool HasTable => MarkExFirstItem?.Viewmodel != null && (MarkExFirstItem is CatEx || MarkFirstItem.IdCat != 0);
        public bool HasProperViewmodel => Count > 0 && this.All(m => m.Viewmodel != null && !m.Viewmodel.IsDisposed);

        /// <summary>
        /// Records can be moved to another table of their datatype.
        /// </summary>
        public bool HasClassification()
        {
            return IsBasicDatabaseMark && !IsNewMark && HasTable;
        }

        /// <summary>
        /// The first record has the flag (its details pages: 16 info, 32 diagram, 64 legend).
        /// </summary>
        public bool HasFlag(int a_flag)
        {
            return MarkFirstItem != null && (MarkFirstItem.Flags & a_flag) == a_flag;
        }

        public bool HasAnyDetailsFlag()
        {
            return HasFlag(16) || HasFlag(32) || HasFlag(64);
        }

        public bool CanShowInfo => Count > 0 && !IsConnection;
        public bool CanDelete => IsWritable && !IsNewMark && (IsBasicDatabaseMark || IsTrackpointOrRouteWp || IsDrawingEntities || IsCategories);
        public bool CanSave => IsBasicDatabaseMark;
        public bool CanExportSend => IsBasicDatabaseMark && !IsNewMark;
        public bool CanHaveLinks => Count > 0 && this.All(m => m.Mark is Waypoint || m.Mark is Route || m.Mark is Track || m.Mark is MapItem || m.Mark is Photo || m.Mark is Drawing || m.Mark is Project);
        public bool CanNavigate => IsSingle && (this[0] is RouteEx || this[0] is WaypointEx);
        public bool HasJpgLinks => this.Any(m => m.Mark.Links?.Any(l => l.IsJpg) == true);

        #endregion

        #region Destination

        /// <summary>
        /// The database records go to when pasted or imported here.
        /// </summary>
        public ViewModel DestViewmodel => MarkExFirstItem?.Viewmodel;

        /// <summary>
        /// The table records go to: the table itself or the table of the first record.
        /// </summary>
        public Categorie DestCategorie => MarkExFirstItem is CatEx cat ? cat.Mark : DestViewmodel?.GetCategorie(MarkFirstItem.IdCat);

        /// <summary>
        /// Gives new records the default database and table of their datatype.
        /// </summary>
        public void AssignDefaultViewmodelAndCat()
        {
            DefaultTables.AssignDefaultViewmodelAndCat(this);
        }

        #endregion

        #region Summaries

        /// <summary>
        /// The summaries of the records, one a line.
        /// </summary>
        public string JoinedSummary()
        {
            return string.Join(Environment.NewLine, this.Select(m => m.Mark.Summary).Where(s => !string.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// The name of a single record, or the count of records and their datatype.
        /// </summary>
        public override string ToString()
        {
            if (IsSingle)
                return this[0].Mark?.Name ?? "";
            return DbHelper.CountRecords(Datatype, Count);
        }

        /// <summary>
        /// The info texts of the records, once LoadInfo has read them.
        /// </summary>
        public string Info { get; private set; }

        public void LoadInfo()
        {
            Info = string.Join(Environment.NewLine, this.Select(m => m.Mark?.Info).Where(i => !string.IsNullOrEmpty(i)));
        }

        /// <summary>
        /// Copies the files of a device or storage into the temp folder and hands their paths to
        /// a_done.
        /// </summary>
        public async void Download(Func<List<string>, Task> a_done)
        {
            var files = new List<string>();
            foreach (var m in this)
            {
                var provider = m.ExternalDataProvider();
                if (provider == null || !(m.Mark is FileItem item))
                    continue;
                string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(item.Name ?? item.Source));
                if (await provider.Download(item.Properties, path))
                    files.Add(path);
            }
            if (a_done != null)
                await a_done(files);
        }

        #endregion

        #region Save, delete

        /// <summary>
        /// Writes the records; a full save writes their points too.
        /// </summary>
        public async Task Save(bool a_full = true)
        {
            foreach (var m in this.ToList())
                await m.Save(a_full);
            Dirty = false;
        }

        /// <summary>
        /// Writes the changed records with their points.
        /// </summary>
        public Task Save2()
        {
            return Save(true);
        }

        /// <summary>
        /// Reads the records again from their databases, dropping changes.
        /// </summary>
        public void Reload()
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Viewmodel != null && this[i].Mark.Id != 0 && IsRecord(this[i]))
                    this[i] = this[i].FullCloneFromDb();
            Dirty = false;
        }

        /// <summary>
        /// Deletes the records from their databases (a_toTrash: moves them to the trash bin, they
        /// get the date of deletion); points are removed from their route, track or drawing. The
        /// selection keeps them, so Restore can write them again.
        /// </summary>
        public bool Delete(bool a_toTrash = false)
        {
            foreach (var group in this.Where(m => m.Parent() is IMarkWithPointsEx).GroupBy(m => m.Parent() as IMarkWithPointsEx))
                DeletePoints(group.Key, group.ToList());
            foreach (var m in this.Where(m => !(m is TrackpointEx || m is RouteWaypointEx || m is DrawingEntityEx)))
            {
                if (m.Viewmodel == null || m.Mark.Id == 0 || m is FileEx || m is FolderEx || m is ConnectionEx)
                    continue;
                if (a_toTrash && IsRecord(m))
                {
                    m.Mark.DateDeleted = DateTime.UtcNow;
                    m.Viewmodel.SaveMark(m.Mark);
                    continue;
                }
                (m as IMarkWithPointsEx)?.CountPoints();
                (m as ProjectEx)?.Items.Count();
                m.Viewmodel.DeleteMark(m.Mark);
            }
            return true;
        }

        /// <summary>
        /// Writes deleted records again, with their ids and points.
        /// </summary>
        public void Restore()
        {
            foreach (var m in this)
            {
                if (m is TrackpointEx || m is RouteWaypointEx || m is DrawingEntityEx)
                    RestorePoint(m);
                else if (m.Viewmodel != null)
                {
                    m.Mark.DateDeleted = null;
                    m.Save(true).Wait();
                }
            }
        }

        private static void DeletePoints(IMarkWithPointsEx a_parent, List<IMarkEx> a_points)
        {
            switch (a_parent)
            {
                case TrackEx track:
                    track.CountPoints();
                    track.Points.RemoveAll(p => a_points.Any(x => ReferenceEquals(x.Mark, p)));
                    track.ClearSegments();
                    break;
                case RouteEx route:
                    route.RWPs = route.RWPs.Where(p => !a_points.Any(x => ReferenceEquals(x.Mark, p))).ToList();
                    route.NeedRecalc = true;
                    break;
                case DrawingEx drawing:
                    drawing.DREs.RemoveAll(p => a_points.Any(x => ReferenceEquals(x.Mark, p)));
                    break;
            }
            if (a_parent.Viewmodel != null && a_parent.Mark.Id != 0)
                a_parent.Save(true).Wait();
        }

        private static void RestorePoint(IMarkEx a_point)
        {
            var parent = a_point.Parent() as IMarkWithPointsEx;
            if (parent == null)
                return;
            switch (a_point)
            {
                case TrackpointEx trp when !((TrackEx)parent).Points.Contains(trp.Mark):
                    ((TrackEx)parent).InsertPoint(trp.Mark, trp.Mark.Pos - 1);
                    break;
                case RouteWaypointEx rwp when !((RouteEx)parent).RWPs.Contains(rwp.Mark):
                    ((RouteEx)parent).InsertRouteWp(rwp.Mark, rwp.Mark.Pos - 1, true);
                    break;
                case DrawingEntityEx dre when !((DrawingEx)parent).DREs.Contains(dre.Mark):
                    ((DrawingEx)parent).DREs.Insert(Math.Min(Math.Max(dre.Mark.Pos - 1, 0), ((DrawingEx)parent).DREs.Count), dre.Mark);
                    break;
            }
            if (parent.Viewmodel != null && parent.Mark.Id != 0)
                parent.Save(true).Wait();
        }

        #endregion

        #region Json

        /// <summary>
        /// The selection written in a selection file: a list of records, each an object with
        /// "Datatype" (the number of its eDatatypes) and "Mark" (its fields), and for routes,
        /// tracks and drawings "Points" (their points or entities).
        /// </summary>
        public static Selection FromJson(string a_json)
        {
            var result = new Selection();
            foreach (JObject item in JArray.Parse(a_json))
            {
                var datatype = (eDatatypes)item.Value<long>("Datatype");
                Type type = ViewModel.TableTypeOf(datatype);
                if (type == null || item["Mark"] == null)
                    continue;
                var mark = (IMark)item["Mark"].ToObject(type);
                mark.Id = 0;
                var markex = DbHelper.NewMarkEx(mark, null, null, null);
                var points = item["Points"] as JArray;
                if (points != null)
                {
                    switch (markex)
                    {
                        case TrackEx track:
                            track.Points.AddRange(points.ToObject<List<Trackpoint>>());
                            break;
                        case RouteEx route:
                            route.RWPs = points.ToObject<List<RouteWaypoint>>();
                            break;
                        case DrawingEx drawing:
                            drawing.DREs = points.ToObject<List<DrawingEntity>>();
                            break;
                    }
                }
                result.Add(markex);
            }
            return result;
        }

        /// <summary>
        /// The records as FromJson reads them (only their table columns).
        /// </summary>
        public string ToJson()
        {
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new ColumnsOnly() });
            var result = new JArray();
            foreach (var m in this.Where(m => ViewModel.TableTypeOf(m.Datatype) != null))
            {
                var item = new JObject { ["Datatype"] = (long)m.Datatype, ["Mark"] = JObject.FromObject(m.Mark, serializer) };
                object points = (m as TrackEx)?.Points ?? (object)(m as RouteEx)?.RWPs ?? (m as DrawingEx)?.DREs;
                if (points != null)
                    item["Points"] = JArray.FromObject(points, serializer);
                result.Add(item);
            }
            return result.ToString(Formatting.None);
        }

        /// <summary>
        /// Writes the properties that are columns of a table: no [Ignore], no read-only ones.
        /// </summary>
        private class ColumnsOnly : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(System.Reflection.MemberInfo a_member, MemberSerialization a_serialization)
            {
                var property = base.CreateProperty(a_member, a_serialization);
                property.ShouldSerialize = _ => property.Writable && !a_member.IsDefined(typeof(SQLite.IgnoreAttribute), true);
                return property;
            }
        }

        #endregion
    }
}
