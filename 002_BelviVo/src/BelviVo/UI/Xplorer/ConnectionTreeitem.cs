/*
 * Shows a cloud connection as a tree node whose grid lists the remote files. GetCursor builds and
 * caches the rows: it loads the file list once through LoadItemsAsync, connecting first if needed,
 * and keeps it in _cloudFiles. It then sorts and filters a copy of that list into an observable
 * collection of grid items. AddChildren reuses that cursor to add a Database child for each
 * FileItem row. CloseCursor drops both caches so the next call reloads from the service, while
 * RequestSortingFiltering drops only the view.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace BelviVo.UI.Xplorer
{
    public class ConnectionTreeitem: ListPresenterTreeItem
    {
        private LanraVia.Live.Cloud.ICloudServices _cloudService;
        private LanraVia.Db.Connection _conn;
        private List<IMark> _cloudFiles;

        public ConnectionTreeitem(ConnectionEx item) : base(item)
        {
            // A direct cast, so a provider that does not implement ICloudServices throws here
            // rather than leaving the field null.
            _cloudService = (LanraVia.Live.Cloud.ICloudServices)item.ExternalDataProvider;
            _conn = item.Mark as LanraVia.Db.Connection;
            CanHaveTreeChildren = false;
            ResetChildren();
        }

        public override string SortKey => "100000";

        protected override Eto.Drawing.Image Icon => GridImages.GetConnectionStateBitmap(Connected ? DbItemState.Connection : DbItemState.NotConnected, Mark);

        protected override async Task AddChildren()
        {
            // Passes no progress callback and no cancellation; a cached cursor is reused, and a
            // disconnected node yields an empty list, which leaves the node with no children.
            var files = await GetCursor(null, CancellationToken.None);
            this.Children.Clear();
            foreach (var item in files ?? Enumerable.Empty<object>())
            {
                var lpgi = (ListPresenterGridItem)item;
                if (lpgi.Mark as FileItem != null)
                {
                    this.Children.Add(new Database(lpgi.Mark as FileItem));
                }

            }
        }

        public override void CloseCursor()
        {
            _cursor = null;
            _cloudFiles = null;
        }

        public override void RequestSortingFiltering() => _cursor = null;

        public override async Task<IEnumerable<object>> GetCursor(LanraVia.ReportProgressDelegate requestProgress, System.Threading.CancellationToken cancellationToken)
        {
            // A cached view is returned as is, even if the connection has since dropped.
            if (null != _cursor)
                return _cursor;

            if (!Connected)
            {
                return new List<object>();
            }

            try
            {
                Busy = true;

                if (null == _cloudFiles)
                    _cloudFiles = await LoadItemsAsync();

                // Sorts and filters a copy, so the cached _cloudFiles keeps the service order for
                // later re-sorting.
                var marks = new List<IMark>(_cloudFiles);

                if (null != _sortColumn)
                {
                    marks = _sortColumn.OrderBySource(marks).ToList();
                }
                if (!string.IsNullOrEmpty(QueryFilter))
                    marks = marks.Where(m => m.Name.ContainsCaseInvariant(QueryFilter)).ToList();

                var view = marks.Select(m => new ConnectionTreeGridItem(m));
                // If anything above throws, _cursor is still null (a non-null one returned early),
                // so null is returned; AddChildren guards against that.
                _cursor = new ObservableCollection<object>(view);
                
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
            finally
            {
                Busy = false;
            }
            return _cursor;
        }

        async Task<List<IMark>> LoadItemsAsync()
        {
            var results = new List<IMark>();

            // Check and wait for connection
            bool connOk = _cloudService.Status == LanraVia.Live.Cloud.ConnectionStatus.Success;
            // Connect is only attempted when the service is not already in the Success state.
            if (!connOk)
                connOk = await _cloudService.Connect();

            if (!connOk)
            {
                // Show message
                Helper.Message(_cloudService.StatusText, MessageBoxType.Information);
            }
            else
            {
                // Get files form provider
                var files = await _cloudService.GetFiles(Subtype.Any);

                // Convert into browser item format
                foreach (var file in files)
                {
                    // Each file is tagged with this connection's name as its source.
                    results.Add(new FileItem(file, _cloudService) { Source = Mark.Name });
                }
            }

            // Any non-Success status after loading, such as a failed connect, marks the node
            // disconnected. The icon then shows NotConnected and later GetCursor calls return an
            // empty list.
            if (_cloudService.Status != LanraVia.Live.Cloud.ConnectionStatus.Success)
                Connected = false;

            return results;
        }

        public override List<GridColumn> GetColumns()
        {
            // The column list is rebuilt on every call instead of being reused.
            _columns = new List<GridColumn>();

            
            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
            _columns.Add(PresenterExtensions.ModifiedColumn);
            return _columns;
        }

        #region GridItem

        public class ConnectionTreeGridItem : ListPresenterGridItem
        {
            public ConnectionTreeGridItem(IMark item) : base(item)
            {
            }

            protected override Eto.Drawing.Image Icon
            {
                get
                {
                    // Rows come from LoadItemsAsync, which creates only FileItem marks, so the
                    // icon is chosen from the file's properties.
                    return GridImages.GetIcon((Mark as FileItem).Properties);
                }
            }

        }

        #endregion
    }

}
