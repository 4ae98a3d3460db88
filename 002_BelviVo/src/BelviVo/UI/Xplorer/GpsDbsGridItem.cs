/*
 * Shows a GPS device as a tree node whose rows come from the device itself: received marks are
 * sorted, filtered by name and wrapped as grid items, then cached until a sort or filter change
 * clears the cache. Child nodes are rebuilt from that cached cursor, one database node per mark
 * that is a file item.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using BelviVo.UI.Icons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public partial class GpsDbsGridItem : ListPresenterTreeItem
    {
        private GpsDevice _device;

        public override string SortKey => "!" + _device.GetType().Name;

        protected override Eto.Drawing.Image Icon => IconFactory.push;

        protected override async Task AddChildren()
        {
            IEnumerable<object> cursor = await GetCursor();

            // Clearing after the await means a repeated call replaces the children instead of
            // appending to them; a null cursor leaves the node empty.
            Children.Clear();

            if (cursor != null)
                foreach (ListPresenterGridItem m in cursor)
                {
                    // Marks that are not file items get no child node.
                    if (m.Mark is FileItem f)
                        Children.Add(new Database(f));
                }
        }

        public override void RequestSortingFiltering()
        {
            // Dropping the cache makes the next GetCursor call query the device again with the
            // current sort column and filter.
            _cursor = null;
        }

        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate p = null, CancellationToken c = default)
        {
            if (_cursor != null)
                return _cursor;

            try
            {
                // Show to the user that we are doing some work
                Busy = true;

                // Get the results from the device
                IEnumerable<IMarkEx> markexes = await ((IExternalDataProvider)_device.Gps).Receive();
                IEnumerable<IMark> marks = markexes.Select(m => m.Mark);

                if (_sortColumn != null)
                    marks = _sortColumn.OrderBySource(marks).ToList();

                // Apply the quickfilter
                if (!string.IsNullOrEmpty(QueryFilter))
                {
                    marks = marks.Where(MatchesQueryFilter).ToList();
                }

                IEnumerable<ListPresenterGridItem> newdata = marks.Select(m => new ListPresenterGridItem(m));

                _cursor = new ObservableCollection<object>(newdata);
            }
            catch (Exception e)
            {
                // After a failure _cursor is still null, so callers get null, which AddChildren
                // treats as no children.
                Helper.ShowErrorMessage(e);
            }

            // Hide the work in progress indicator
            Busy = false;

            return _cursor;
        }


        public override List<GridColumn> GetColumns()
        {
            // The list is built fresh on each call and holds three columns: icon with name, size
            // in bytes, and modified.
            _columns = new List<GridColumn>();

            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
            _columns.Add(PresenterExtensions.ModifiedColumn);

            return _columns;
        }

        /// <summary>
        /// The match ignores case and succeeds when the filter appears anywhere in the mark name.
        /// </summary>
        bool MatchesQueryFilter(IMark a) => a.Name.ContainsCaseInvariant(QueryFilter);
    }
}
