using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// How the list follows changes made elsewhere, and how loaded rows reach the grid.
    /// </summary>
    public partial class ListControl
    {
        /// <summary>
        /// Shows the rows of the tree node again and selects the row; -1 selects none.
        /// </summary>
        public void ShowForward(int row)
        {
            ReloadData(() =>
            {
                if (row > -1 && row < (_list.DataStore?.Count() ?? 0))
                    mui(row);
            });
        }

        public async Task UpdateAfterDelete(Selection selection)
        {
            await fill(null, false);
        }

        /// <summary>
        /// Changed records of this list are shown again; a change made in the list itself needs
        /// no reload.
        /// </summary>
        public async Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatschanges)
        {
            if (!await fillPart(control, true, selection) && control != _list)
                await filltree(selection);
        }

        /// <summary>
        /// Builds the rows again, so their thumbnails follow the changed setting.
        /// </summary>
        public Task RecreateThumbnail(string settingname)
        {
            _treeItem?.CloseCursor();
            ReloadData();
            return Task.CompletedTask;
        }

        internal void OpenColumnMenu()
        {
            ShowColumnMenu();
        }

        /// <summary>
        /// Where the mouse is, in screen coordinates.
        /// </summary>
        private Task<(int, int)> MousePosition()
        {
            var p = Mouse.Position;
            return Task.FromResult(((int)p.X, (int)p.Y));
        }

        /// <summary>
        /// Puts the loaded rows in the grid on the UI thread and tells how many there are; a list
        /// of texts is a message instead of rows.
        /// </summary>
        private void ReloadData1(IEnumerable<object> rows, Action postloadaction)
        {
            RunOnUiThread(() =>
            {
                if (rows is List<string> message)
                {
                    _status.ReportProgress(message.FirstOrDefault(), eReportStatus.Warning);
                }
                else
                {
                    _noEvents = true;
                    _list.DataStore = rows;
                    _noEvents = false;
                    int count = (rows as IList)?.Count ?? 0;
                    var datatype = count > 0 ? DbHelper.Datatype((rows.First() as ListPresenterGridItem)?.Mark) : EnumsConsts.eDatatypes.Undefined;
                    _status.ReportProgress(DbHelper.CountRecords(datatype, count), eReportStatus.Warning);
                }
                postloadaction?.Invoke();
            });
        }
    }
}
