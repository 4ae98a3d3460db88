/*
 * Loads the tree item's records off the UI thread, then binds them to the grid and reports a
 * record count on the UI thread. It also restores a row selection after the cursor closes. A
 * failed load reaches the UI step as a one-element List<string>, which is told apart from real
 * data by its type. _noEvents stays true while the DataStore is replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Eto.Forms;

using System.Threading;
using System.Threading.Tasks;

using LanraVia.DragDrop;
using LanraVia;
using LanraVia.Db;
using BelviVo.Search;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        async private void _updateallaction(CancellationToken canceltoken, Action postloadaction)
        {
            Task<IEnumerable<object>> task = Task.Run(async () =>
            {
                _status.ReportProgress("loading, please wait...", eReportStatus.ExecutionStatus);

                IEnumerable<object> result;

                try
                {
                    result = await _treeItem.GetCursor(_status.ReportProgress, canceltoken);
                    // If the cursor is lazy, reading the first element makes enumeration errors
                    // land in the catch below instead of on the UI thread.
                    result.FirstOrDefault();
                }
                catch (Exception)
                {
                    // A successful result must not itself be a List<string>, or it would be
                    // reported as a warning instead of bound.
                    result = new List<string>() { "" };
                }

                return result;
            });
            await Task.Run(() => task.Wait());

            RunOnUiThread(() =>
            {
                IEnumerable<object> data = task.Result;

                if (data is List<string> data2)
                {
                    _status.ReportProgress(data2.FirstOrDefault(), eReportStatus.Warning);
                }
                else
                {
                    _noEvents = true;

                    string es = "";

                    try
                    {
                        _list.DataStore = data;

                        int count = 0;

                        if (data != null && data.FirstOrDefault() != null)
                        {
                            // A non-empty result must implement IList; otherwise the cast yields
                            // null and the exception message is reported.
                            count = (data as IList).Count;
                        }

                        LanraVia.Db.EnumsConsts.eDatatypes dt = LanraVia.Db.EnumsConsts.eDatatypes.Undefined;

                        if (count > 0)
                        {
                            // Only the first row's Mark sets the datatype; an empty result keeps
                            // Undefined with count 0.
                            dt = LanraVia.Db.DbHelper.Datatype((data.First() as ListPresenterGridItem).Mark);
                        }

                        es = LanraVia.Db.DbHelper.CountRecords(dt, count);
                    }
                    catch (Exception ex)
                    {
                        es = ex.Message;
                    }

                    _noEvents = false;

                    _status.ReportProgress(es, eReportStatus.Warning);
                }

                // Runs on both the failure and success paths.
                postloadaction?.Invoke();

                MultiSearchControl.SetCurrentSelection(_treeSelection);
            });
        }

        async private void keepselection(bool keepselecteditems)
        {
            async Task Task_1()
            {
                // The smallest selected index wins, so rows 4 and 7 restore row 4; -1 means
                // nothing to restore.
                int i = -1;

                if (_list.SelectedRows != null && _list.SelectedRows.Count() > 0)
                {
                    i = _list.SelectedRows.Min();
                }

                if (i == -1 && _xplorer.DetailsControl._selection != null)
                {
                    i = Pub(_xplorer.DetailsControl._selection.MarkFirstItem);
                }

                _treeItem.CloseCursor();

                RunOnUiThread(async () =>
                {
                    if (keepselecteditems && i > -1)
                    {
                        int? rows = _list.DataStore?.Count();
                        int count = rows.Value;

                        // With 5 rows, a saved index 8 selects row 4; with no rows, details show
                        // the tree item itself.
                        if (i < count)
                        {
                            _list.SelectedRows = new List<int>() { i };
                        }
                        else if (count > 0)
                        {
                            _list.SelectedRows = new List<int>() { count - 1 };
                        }
                        else
                        {
                            await _xplorer.DetailsControl.ShowDetails(new Selection(_treeItem.MarkEx));
                        }
                    }
                });
            }

            await Task_1();
        }

        
    }
}
