using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Search;
using BelviVo.UI;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Search
{
    /// <summary>
    /// Runs a search of the search dialog: the user's marks in the databases, the table or the
    /// map where the parameter says, or places and tours on the portal. Marks of the user are
    /// found by their name or info; with a centre (the map's, else the own location) they are
    /// sorted by distance and get their vector.
    /// </summary>
    public class Worker
    {
        private const int cMaxResults = 500;

        private readonly IMapControlQvm3 _map;
        private readonly ReportProgressControl _status;
        private readonly List<ViewModel> _dbs;
        private readonly ViewModel _currDb;
        private readonly int _currCatId;
        private readonly Coordinate _location;

        public Worker(IMapControlQvm3 a_map, ReportProgressControl a_status, List<ViewModel> a_dbs, ViewModel a_currDb, int a_currCatId, string a_currDbName, string a_currTableName, Coordinate a_location, bool a_isInTour)
        {
            _map = a_map;
            _status = a_status;
            _dbs = a_dbs ?? new List<ViewModel>();
            _currDb = a_currDb;
            _currCatId = a_currCatId;
            _location = a_location;
        }

        public SearchResults Results { get; private set; } = new SearchResults();

        private Coordinate Centre => _map?.Center ?? _location;

        public async Task<SearchParameter.eSearchResult> Run(SearchParameter a_parameter, bool a_secondTry)
        {
            _status?.ReportProgress(a_parameter.TextToSearch ?? "", eReportStatus.Busy);
            if (a_parameter.IsLocalMarks || a_parameter.Where == SearchParameter.eWhere.CurrentMap)
                Results = new SearchResults { Marks = await Task.Run(() => SearchLocal(a_parameter)) };
            else
            {
                var search = new MultiSearch();
                search.AddPortalSearch(eSearchWhere.World, a_parameter.TextToSearch);
                Results = await search.Search(cMaxResults, a_parameter, CancellationToken.None);
            }
            Filter(a_parameter);
            _status?.ReportProgress(Results.HasError ? Results.ErrorMessage : "", Results.HasError ? eReportStatus.Error : eReportStatus.Finished);
            if (Results.HasResult)
                return SearchParameter.eSearchResult.Found;
            if (!a_secondTry && a_parameter.SecondTry != null)
                return await Run(a_parameter.SecondTry, true);
            return SearchParameter.eSearchResult.NotFound;
        }

        private List<IMarkEx> SearchLocal(SearchParameter a_parameter)
        {
            string text = a_parameter.TextToSearch ?? "";
            bool Match(IMark m) => text.Length == 0 || (m.Name ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || (m.Info ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

            if (a_parameter.Where == SearchParameter.eWhere.CurrentMap)
                return _map == null ? new List<IMarkEx>() : new[] { eDatatypes.Waypoint, eDatatypes.Route, eDatatypes.Track, eDatatypes.Photo, eDatatypes.Drawing, eDatatypes.Map, eDatatypes.Project }
                    .SelectMany(d => _map.GetLoadedMarks(d)).Where(m => Match(m.Mark)).ToList();

            var dbs = a_parameter.Where == SearchParameter.eWhere.CurrentDatabase || a_parameter.Where == SearchParameter.eWhere.CurrentTable ? new List<ViewModel> { _currDb } : _dbs;
            var found = new List<IMarkEx>();
            foreach (var db in dbs.Where(d => d != null && !d.IsDisposed))
            {
                var cats = db.GetCategories(eDatatypes.AllMarks).Where(c => a_parameter.Where != SearchParameter.eWhere.CurrentTable || c.Id == _currCatId);
                foreach (var cat in cats)
                    found.AddRange(db.GetMarks(cat, a_parameter.Filter.HasFlag(SearchParameter.eFilter.Deleted)).Where(Match).Select(m => DbHelper.NewMarkEx(m, db, null, null)));
                if (found.Count >= cMaxResults)
                    break;
            }
            return found.Take(cMaxResults).ToList();
        }

        /// <summary>
        /// Keeps the marks in the map's view (BestPlacesInView), the maps at the centre (without a
        /// text) and the marks within the radius; sorts them by their distance from the centre.
        /// </summary>
        private void Filter(SearchParameter a_parameter)
        {
            var marks = Results.Marks ?? new List<IMarkEx>();
            var view = _map?.CurrentVisibleMapDetail;
            if (a_parameter.Filter.HasFlag(SearchParameter.eFilter.BestPlacesInView) && view != null)
                marks = marks.Where(m => view.IsPointIn(m.Coordinate(), 0)).ToList();
            var centre = Centre;
            if (Coordinate.IsCoordinateOk(centre))
            {
                // Without a text the maps at the position are searched: those whose area holds it.
                if (string.IsNullOrEmpty(a_parameter.TextToSearch))
                    marks = marks.Where(m => !(m.Mark is MapItem) || m.BoundingBox.IsPointIn(centre, 0)).ToList();
                foreach (var m in marks.Where(m => m.Coordinate() != null))
                    m.Vector = new MarkVector(centre, m.Coordinate());
                if (a_parameter.RadiusMeter > 0)
                    marks = marks.Where(m => m.Vector != null && m.Vector.Distance <= a_parameter.RadiusMeter).ToList();
                marks = marks.OrderBy(m => m.Vector?.Distance ?? double.MaxValue).ToList();
                Results.OrderByDist = true;
            }
            Results.Marks = marks;
        }
    }
}
