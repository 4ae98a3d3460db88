/*
 * Presents one stored record as a leaf in the explorer tree whose grid lists the record's child
 * rows. The kind of list the record came from decides both the grid columns and which child table
 * is queried, with the record's Id as the parent key. GetCursor builds a QueryCursor on a
 * background thread and keeps it in _cursor, and CloseCursor later cancels loading on that same
 * cursor before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using SQLite;
using LanraVia;


namespace BelviVo.UI.Xplorer
{
    public class Record : ListPresenterTreeItem
    {
        /// <summary>
        /// The record's Id becomes markid, the parent key that every child query filters on.
        /// </summary>
        IMark _record;

        /// <summary>
        /// Kind of list the record was taken from; both GetColumns and GetCursor branch on it.
        /// </summary>
        EnumsConsts.eDatatypes _parentDatatype;               

        public Record(IMarkEx record) : base(record)
        {
            // The record never expands in the tree; its children appear only as grid rows.
            CanHaveTreeChildren = false;

            _record = record.Mark;
            _parentDatatype = record.Datatype;
        }


        protected override global::Eto.Drawing.Image Icon => GridImages.GetMarkTypeImage(DbItemState.Normal, MarkEx.Mark);

        public override List<GridColumn> GetColumns()
        {
            // The column list is rebuilt from scratch on each call rather than appended to.
            _columns = new List<GridColumn>();

            // Each parent list kind maps to its child kind, for example PROJECTLIST to PROJECTS,
            // and Datatype is set to that child kind as a side effect before its columns are
            // loaded.
            if (_parentDatatype == EnumsConsts.eDatatypes.PROJECTLIST)
            {
                Datatype = EnumsConsts.eDatatypes.PROJECTS;
                _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
            }

            else if(_parentDatatype == EnumsConsts.eDatatypes.ROUTELIST)
            {
                Datatype = EnumsConsts.eDatatypes.ROUTES;
                _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
            }
            else if (_parentDatatype == EnumsConsts.eDatatypes.TRACKList)
            {
                Datatype = EnumsConsts.eDatatypes.TRACKS;
                _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
            }
            else if (_parentDatatype == EnumsConsts.eDatatypes.DRAWINGLIST)
            {
                Datatype = EnumsConsts.eDatatypes.DRAWINGS;
                _columns.AddRange(ListColumns.GetGridcolumns(Datatype));
            }
            else
                _columns.Add(PresenterExtensions.PDe("Failure"));

            return _columns;
        }


        public async override Task<IEnumerable<object>> GetCursor(ReportProgressDelegate reportprogress, System.Threading.CancellationToken ct)
        {
            // Awaiting the task ensures _cursor has been assigned before it is returned below.
            await Task.Run(() =>
            {
                QueryCursor qc = new QueryCursor(reportprogress, System.Threading.CancellationToken.None);

                _cursor = qc;

                string query, order, filter;
                int markid = _record.Id;

                // A chosen sort column's clause is used when it yields one; otherwise the default
                // order applies.
                order = _sortColumn?.OrderByClause();
                if (string.IsNullOrEmpty(order))
                    order = "ORDER BY Itemtype|OrderNr";

                // Each branch passes markid as @v1; if no branch matches, the cursor is returned
                // without a query set.
                if (_parentDatatype == EnumsConsts.eDatatypes.PROJECTLIST)
                {
                    filter = string.Format(LanraVia.Db.ProjectItem.CursorWhere, markid);
                    // For project lists the item's own order replaces whatever order was chosen
                    // above.
                    order = LanraVia.Db.ProjectItem.CursorOrder;
                    query = "where (ProjectItem.ItemType & @v1) = @v2 ORDER BY (ProjectItem.ItemType | Id | Active DESC)";

                    qc.SetQuery<LanraVia.Db.ProjectItem>(Viewmodel.GetConenction(), query, markid, filter, order);
                }

                else if (_parentDatatype == EnumsConsts.eDatatypes.ROUTELIST)
                {
                    filter = string.Format("and (Itemtype = 0)", 262144, markid);
                    query = "where ParentId = @v1 ORDER BY (ParentId | OrderNr)";
                    qc.SetQuery<LanraVia.Db.RouteWaypoint>(Viewmodel.GetConenction(), query, markid, filter, order);
                }
                else if (_parentDatatype == EnumsConsts.eDatatypes.TRACKList)
                {
                    string filterextra = "";
                    // A QueryFilter beginning with "Active" narrows the rows, so markid 7 gives
                    // "and ParentId = 7 and (Active = 1)".
                    if (!string.IsNullOrEmpty(QueryFilter) && LanraVia.Extensions.StartsWithCaseInvariant(QueryFilter, "Active"))
                        filterextra = " and (Active = 1)";

                    filter = "and ParentId = " + markid.ToString() + filterextra;
                    query = "where ParentId = @v1 ORDER BY (ParentId | OrderNr)";
                    qc.SetQuery<LanraVia.Db.Trackpoint>(Viewmodel.GetConenction(), query, markid, filter, order);                                               
                }

                else if (_parentDatatype == EnumsConsts.eDatatypes.DRAWINGLIST)
                {
                    filter = "and ParentId = " + markid.ToString();
                    query = "where ParentId = @v1 ORDER BY (ParentId | DrawingNr)";
                    qc.SetQuery<LanraVia.Db.DrawingEntity>(this.Viewmodel.GetConenction(), query, markid, filter, order);
                }
            });

            // The cursor itself is the enumerable handed back to the grid.
            return _cursor;
        }


        public override void CloseCursor()
        {
            // Loading is cancelled only when the stored cursor is a QueryCursor; base cleanup runs
            // either way.
            if (_cursor is QueryCursor qc)
                qc.CancelLoading();

            base.CloseCursor();
        }
    }
}
