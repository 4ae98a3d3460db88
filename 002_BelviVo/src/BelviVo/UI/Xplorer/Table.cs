/*
 * Shows one category (the Categorie held in MarkEx.Mark) as a tree item that lists the records of
 * its datatype. SetAllowed must run first: it sets the access flag, and until then the flag is
 * false, so GetCursor returns only a one-line message. GetCursor builds a QueryCursor on a worker
 * thread from the category id, the current filter text and the sort column, and stores it in
 * _cursor. AddChildren reads that cursor to build child tree items, sorted by name. GetColumns
 * picks the grid columns and, for maps and photos, colors cells from file and calibration checks,
 * using colors shared by every Table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using LanraVia.Pois;
using BelviVo.UI.Controls;
using SylaNor.Maps.Source;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.UI.Xplorer;

public partial class Table : ListPresenterTreeItem, ITreeItemsSort, Wj.tjC
{
    /// <summary>
    /// Static, so every Table shares them: the first cell formatted while _backColor is still
    /// default supplies the normal colors that the handlers below put back.
    /// </summary>
    static Color _backColor, _foreColor;

    /// <summary>
    /// Null when the mark is not a Categorie; NameStatus, the sort name and the query all read it.
    /// </summary>
    Categorie _cat => MarkEx.Mark as Categorie;

    /// <summary>
    /// Set only by SetAllowed; it is false until that call, which makes GetCursor return the
    /// message list.
    /// </summary>
    bool _allowed;

    public Wj.Qjd Allowed { get; set; }
    public Wj.Qjd AllowedInitially { get; set; }

    public void SetAllowed(Wj.SjY _)
    {
        // Only tracks, routes, projects, drawings and maps can expand in the tree; the access
        // check below can still turn this off.
        CanHaveTreeChildren = Datatype is eDatatypes.Tracks or eDatatypes.Route or eDatatypes.Project or eDatatypes.Drawing or eDatatypes.Map;
        // An Allowed of 0 needs no check; otherwise the argument's y1hd decides on the Allowed
        // value.
        _allowed = Allowed == 0 || _.y1hd(Allowed);
        if (!_allowed)
        {
            CanHaveTreeChildren = false;
            // Drops any cursor already built, so rows fetched before access was refused are
            // released.
            CloseCursor();
        }
    }

    protected override Image Icon => GridImages.GetDefinitionIcons(DbItemState.Normal, Datatype);

    public override string NameStatus
    {
        get
        {
            // Active categories get the active mark plus a separator string ahead of the name;
            // inactive ones get nothing.
            var level_final = (_cat.IsActive ? (string)LanraVia.Localization.AppResources.ActiveTableActiveMark + Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.6") : "");

            // TogglePrefix gets !_allowed as its flag, so the extra prefix on the shown name
            // depends on access.
            return (level_final + _cat.Name).TogglePrefix(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.5"), !_allowed);
        }
    }

    string ITreeItemsSort.InternalSortName => _cat.Name;

    protected override async Task AddChildren()
    {
        try
        {
            // Rebuilt from scratch each call, so no child stays from an earlier cursor.
            Children.Clear();
            // Builds the cursor on demand without progress reporting or cancellation.
            if (_cursor == null)
            {
                await GetCursor(null, CancellationToken.None);
            }
            var list = _cursor as IList;
            // If the cursor is not an IList, list?.Count is null, the comparison is false, and no
            // children are added.
            for (var i = 0; i < list?.Count; i++)
            {
                var mark = (list[i] as ListPresenterGridItem).Mark as IMark;
                if (mark == null)
                {
                    continue;
                }
                if (Datatype == eDatatypes.Map)
                {
                    // Only map items that PoiManager treats as POIs and that are not IsQmv become
                    // children.
                    if (!PoiManager.IsPoi(mark) || (mark as MapItem).IsQmv)
                    {
                        continue;
                    }
                    var map = new MapEx(mark as MapItem, MarkEx.Viewmodel);
                    Children.Add(new PoiRecordTreeitem(map));
                }
                else
                {
                    // Other datatypes wrap each mark through DbHelper so that Record gets an
                    // IMarkEx tied to this tree's viewmodel.
                    var pack = DbHelper.NewMarkEx(mark, MarkEx.Viewmodel, QvxApp.DatabaseFactory, null) as IMarkEx;
                    Children.Add(new Record(pack));
                }
            }
            // Children are ordered by mark name with current-culture, case-insensitive comparison,
            // so "alps" and "Alps" sort together.
            Children.Sort((x, y) => string.Compare(((IMark)((ListPresenterTreeItem)x).Mark).Name, ((IMark)((ListPresenterTreeItem)y).Mark).Name, StringComparison.CurrentCultureIgnoreCase));
        }
        catch (Exception)
        {
        }
    }

    public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate reportprogress, CancellationToken canceltoken)
    {
        if (!_allowed)
        {
            // The message names the datatype and the first entry from Wj.jjm.DQF() that matches
            // Allowed; this list is returned but not kept in _cursor.
            var license = Wj.jjm.DQF().FirstOrDefault(l => l.y1hd(Allowed));
            var message = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.15"), Datatype, license.Name);
            return new List<string>() { message };
        }

        // The query is set up on a thread-pool thread; _cursor is assigned inside and returned
        // once the task completes.
        await Task.Run(() =>
        {
            var qc = new QueryCursor(reportprogress, canceltoken);

            var name = "";
            string query_filter = "";
            string order_by = string.Empty;
            PresenterExtensions.PresenterGridColumn sort_col = null;

            // A sort column whose name contains the marker string is passed on as a column object;
            // any other gets turned into an ORDER BY clause.
            if (_sortColumn?.SortColumn != null)
            {
                if (_sortColumn.SortColumn.Contains(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.16")))
                {
                    // Only the Tracks query receives sort_col, so for other datatypes this case
                    // leaves both sort inputs empty and adds no ordering.
                    sort_col = _sortColumn;
                }
                else
                {
                    order_by = _sortColumn.OrderByClause();
                }
            }

            // Every query starts from this fixed text plus the category id; the filter clause is
            // appended to it.
            var qry = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.17") + _cat.Id.ToString();

            // With an empty filter, query_filter stays "" and the query is the category clause
            // alone.
            if (!string.IsNullOrEmpty(QueryFilter))
            {
                // Photos add an extra search clause built from Photo.SqlExtraSearch; for other
                // datatypes extra is empty.
                var extra = Datatype == eDatatypes.Photos
                    ? Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.18") + string.Format((string)Photo.SqlExtraSearch, QueryFilter)
                    : "";

                // A rating filter is checked first and uses only the operator and value parsed
                // from it, without the extra clause.
                if (Ratings.IsRatingFilter(QueryFilter, out var rating, out var rating_op))
                {
                    query_filter = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.19"), (object)rating_op, (object)rating);
                }
                else if (QueryFilter.Contains(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.20")))
                {
                    query_filter = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.21"), QueryFilter, extra);
                }
                else if (QueryFilter.StartsWith(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.22")))
                {
                    // Prefixed filters have their prefix removed before being formatted into their
                    // own template.
                    query_filter = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.23"), QueryFilter.Replace(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.22"), ""), extra);
                }
                else if (QueryFilter.StartsWith(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.24")))
                {
                    query_filter = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.25"), QueryFilter.Replace(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.24"), ""), extra);
                }
                else
                {
                    query_filter = string.Format(Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.26"), QueryFilter, extra);
                }
            }

            // A datatype not listed here leaves the cursor without a query, but _cursor is still
            // set to it.
            switch (Datatype)
            {
                case eDatatypes.Waypoint:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.27");
                    qc.SetQuery<Waypoint>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.Route:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.28");
                    qc.SetQuery<Route>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.Tracks:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.29");
                    qc.SetQuery<Track>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, sort_col);
                    break;
                case eDatatypes.Map:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.30");
                    qc.SetQuery<MapItem>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.Drawing:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.31");
                    qc.SetQuery<LanraVia.Db.Drawing>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.Project:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.32");
                    qc.SetQuery<Project>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.ProjParams:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.33");
                    qc.SetQuery<ProjParams>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
                case eDatatypes.Photos:
                    name = Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.34");
                    qc.SetQuery<Photo>(Viewmodel.GetConenction(), name, _cat.Id, qry + query_filter, order_by, null);
                    break;
            }
            _cursor = qc;
        });

        return _cursor;
    }

    public override List<GridColumn> GetColumns()
    {
        // A new list each call, so columns from an earlier datatype are not kept.
        _columns = new List<GridColumn>();

        // Clearing first keeps repeated calls from stacking a second handler on the one added
        // below.
        CellFormattingHandler = null;

        switch (Datatype)
        {
            case eDatatypes.Map:
                {
                    _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
                    CellFormattingHandler += (s, e) =>
                    {
                        // In the map handler this capture sits outside the try, unlike in the
                        // photo handler.
                        if (_backColor == default(Color))
                        {
                            _backColor = e.BackgroundColor;
                            _foreColor = e.ForegroundColor;
                        }
                        try
                        {
                            if (e.Column.ID == Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.11"))
                            {
                                var marc = (e.Item as ListPresenterGridItem).Mark as MapItem;
                                // A missing calibration file turns this cell red; otherwise the
                                // captured normal colors are set.
                                if (!marc.ExistingCalibrationFile(out _))
                                {
                                    e.BackgroundColor = Colors.Red;
                                }
                                else
                                {
                                    e.BackgroundColor = _backColor;
                                    e.ForegroundColor = _foreColor;
                                }
                            }
                            else if (e.Column.ID == Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.12"))
                            {
                                var m = (e.Item as ListPresenterGridItem).Mark as MapItem;
                                // Needing re-import (yellow) takes priority over being
                                // uncalibrated (orange); a map that is neither keeps the normal
                                // colors.
                                if (m.Calibration.Qv7NeedReimport)
                                {
                                    e.BackgroundColor = Colors.Yellow;
                                }
                                else if (!m.Calibration.IsCalibrated)
                                {
                                    e.BackgroundColor = Colors.Orange;
                                }
                                else
                                {
                                    e.BackgroundColor = _backColor;
                                    e.ForegroundColor = _foreColor;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    };
                    break;
                }
            case eDatatypes.Waypoint:
            case eDatatypes.Route:
            case eDatatypes.Tracks:
            case eDatatypes.ProjParams:
                // These datatypes get their standard columns with no cell coloring.
                _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
                break;
            case eDatatypes.Photos:
                {
                    _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
                    CellFormattingHandler += (s, e) =>
                        {
                            try
                            {
                                if (_backColor == default(Color))
                                {
                                    _backColor = e.BackgroundColor;
                                    _foreColor = e.ForegroundColor;
                                }

                                if (e.Column.ID == Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.13"))
                                {
                                    var pho = (e.Item as ListPresenterGridItem).Mark as Photo;

                                    // This column checks that the photo's Path folder exists; the
                                    // next one checks that the PathFile file exists, and either
                                    // cell turns red when its target is missing.
                                    if (Directory.Exists(pho.Path))
                                    {
                                        e.BackgroundColor = _backColor;
                                        e.ForegroundColor = _foreColor;
                                    }
                                    else
                                    {
                                        e.BackgroundColor = Colors.Red;
                                    }
                                }
                                else if (e.Column.ID == Xlator.xJ0("WinProjX/Qv2/UI/Xplorer/Table.cs.14"))
                                {
                                    var pho = (e.Item as ListPresenterGridItem).Mark as Photo;

                                    if (!File.Exists(pho.PathFile))
                                    {
                                        e.BackgroundColor = Colors.Red;
                                    }
                                    else
                                    {
                                        e.BackgroundColor = _backColor;
                                        e.ForegroundColor = _foreColor;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        };
                    break;
                }
            default:
                // Any other datatype gets a single image-and-name column.
                _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
                break;
        }
        return _columns;
    }
}
