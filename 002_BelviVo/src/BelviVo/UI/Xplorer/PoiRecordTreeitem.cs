/*
 * Shows the points of one map mark as a flat grid list. The constructor builds a POI source from
 * the mark. GetColumns sets the POI datatype and its columns. GetCursor runs the source's query on
 * a background thread and keeps the finished cursor. Running queries are tracked in a shared
 * concurrent list, so a new request cancels older ones and CursorJobsBusy reports pending work.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Pois;
using LanraVia.Qmv;
using SQLite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public class PoiRecordTreeitem : ListPresenterTreeItem
    {
        public override ViewModel Viewmodel => _poiSource?.Viewmodel;

        IPoiSource _poiSource;

        ConcurrentList<QueryCursor> _jobs;

        public PoiRecordTreeitem(IMarkEx mark) : base(mark)
        {
            _jobs = new ConcurrentList<QueryCursor>();

            // Leaf item: its content is the list from the POI source, not child nodes.
            CanHaveTreeChildren = false;
            _poiSource = (IPoiSource)PoiManager.Create(mark.Mark as MapItem,null,null);
        }

        public override IMarkEx GetSelectedAsMarkex(IMark mark)
        {
            // The selected mark is converted through the source before the base builds its
            // IMarkEx.
            var m = _poiSource.ToWp(mark);
            return base.GetSelectedAsMarkex(m);
        }

        protected override Image Icon => GridImages.GetMarkTypeImage(DbItemState.Normal, MarkEx.Mark);

        public override List<GridColumn> GetColumns()
        {
            _columns = new List<GridColumn>();
            Datatype = eDatatypes.Poi;

            _columns.AddRange(ListColumns.GetGridcolumns(Datatype));

            return _columns;
        }

        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate reportprogress, CancellationToken ct)
        {
            if (_poiSource == null)
                return null;

            // Cancels and discards every running query so only the newest request can set _cursor.
            while (_jobs.TryTake(out var job))
                job.CancelLoading();

            await Task.Run(() =>
            {
                try
                {
                    // The passed ct is not used, so stopping depends on a later CancelLoading
                    // call.
                    QueryCursor c = new QueryCursor(reportprogress, CancellationToken.None);
                    _jobs.Add(c);

                    _poiSource.GetQueryParams(QueryFilter, out var sql, out var orderby, out var filter);
                    c.SetQuery<PoiMark>((SQLiteConnectionEx)_poiSource.Viewmodel.GetConenction(), sql, 0, filter, orderby, _sortColumn);

                    // A cursor cancelled while loading leaves the previous _cursor in place.
                    if (!c.Cancelled)
                        _cursor = c;

                    _jobs.Remove(c);
                }
                catch (Exception)
                {
                }
            });

            // If the query threw, the exception is ignored and the earlier cursor, possibly null,
            // is returned.
            return _cursor;
        }

        public override bool CursorJobsBusy => _jobs?.Count > 0;

        public override void CloseCursor()
        {
        }
    }
}
