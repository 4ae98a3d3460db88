using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The rows of the node as the list shows them, and what a row does when it is activated.
    /// </summary>
    public partial class ListPresenterTreeItem
    {
        /// <summary>
        /// The rows of the node; called off the UI thread, as the query may take a while.
        /// </summary>
        public IEnumerable<object> Rows()
        {
            return GetCursor(null, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A point, map or project entry is shown on the map; any other record is opened in the
        /// tree below this node.
        /// </summary>
        public virtual async Task ActivateRow(ListPresenterGridItem row)
        {
            if (row?.Mark == null)
                return;
            if (row.Mark is IMarkPoint || row.Mark is MapItem || row.Mark is ProjectItem)
            {
                QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);
                return;
            }
            var uid = UID.Create(GetSelectedAsMarkex(row.Mark));
            await QvxApp.XplorerManager.Active.TreeControl.RefreshTree(uid, null, false);
        }

        /// <summary>
        /// A node that groups records (by day...) rather than standing for one; the rows below it
        /// show its date.
        /// </summary>
        public virtual bool IsClusterNode => false;

        /// <summary>
        /// The local date of the record: the time alone for today, else date and time.
        /// </summary>
        public string DynamicDate
        {
            get
            {
                var date = LocalDate;
                if (date == null)
                    return "";
                return date.Value.Date == DateTime.Today ? date.Value.ToShortTimeString() : Units.ToStringDateTimeUser(date.Value);
            }
        }

        /// <summary>
        /// The local time of day of the record.
        /// </summary>
        public string TimeOfDay => LocalDate?.ToLongTimeString() ?? "";

        /// <summary>
        /// The record's date (its Datetime, stored in UTC) in local time; null for records without one.
        /// </summary>
        DateTime? LocalDate
        {
            get
            {
                var value = Mark?.GetType().GetProperty("Datetime")?.GetValue(Mark);
                if (value is DateTime date && date != default)
                    return date.ToLocalTime();
                return null;
            }
        }
    }
}
