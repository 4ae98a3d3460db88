/*
 * Shows a file-system folder as a tree node and as a grid listing of its subdirectories and files.
 * LoadItems scans the folder on a worker thread, wraps each entry in a ListPresenterGridItem and
 * caches the result in _cursor. GetCursor loads that cache on the first call and returns it
 * unchanged while it stays non-null. AddChildren reads the cursor back to build Database or Folder
 * child nodes. LoadItems also sets _folderFound, which the Icon getter reads, so the icon shows
 * Missing until a load has found the directory.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using GridColumn = Eto.Forms.GridColumn;

namespace BelviVo.UI.Xplorer
{
    public partial class Folder : ListPresenterTreeItem, ITreeItemsSort
    {
        private LanraVia.Db.FolderItem _folderItem;
        /// <summary>
        /// Stays false until LoadItems finds the directory on disk.
        /// </summary>
        private bool _folderFound;
        protected override Eto.Drawing.Image Icon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get {
                DbItemState dbState;
                // Missing takes precedence, so a folder that is absent on disk never shows as
                // collapsed or expanded.
                if (!_folderFound)
                {
                    dbState = DbItemState.Missing;
                }
                else if (!Expanded)
                {
                    dbState = DbItemState.Unloaded;
                }
                else
                {
                    dbState = DbItemState.Loaded;
                }

                // Folders tied to a connection get a connection-state bitmap instead of the file
                // image.
                return (_folderItem.Connection != null)
                    ? GridImages.GetConnectionStateBitmap(dbState, _folderItem.Connection)
                    : GridImages.GetFileItemImage(dbState, _folderItem, null);
            }
    }

        public override string SortKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get
            {
                // The root connection's folder reduces to "1", so it sorts before any named
                // folder. For example, a folder named Docs gives "1Docs".
                return
                    ("1" +
                    ((((LanraVia.Db.FileItem)_folderItem).Name == ((LanraVia.Db.Connection)BelviVo.Database.ConnectionManager.RootConnection).Name) ? "" : (((LanraVia.Db.FileItem)_folderItem).Name)));
            }
        }

        string ITreeItemsSort.InternalSortName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get { return "zDir_" + ((LanraVia.Db.FileItem)_folderItem).Name; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
protected override async Task AddChildren()
        {
            try
            {
                // Children are cleared only after the await, so existing children stay in place if
                // loading throws.
                var cursor = await GetCursor(null, CancellationToken.None);

                Children.Clear();
                foreach (var item in cursor)
                {
                    var cursorItem = (ListPresenterGridItem)item;
                    // The source suffix decides the node type: matching items become Database
                    // nodes, and every other item is cast to FolderItem.
                    if (cursorItem.Mark.Source.EndsWith(Wj.SJ0.Q903(330)))
                        Children.Add(new Database((LanraVia.Db.FileItem)cursorItem.Mark));
                    else
                        Children.Add(new Folder((LanraVia.Db.FolderItem)cursorItem.Mark));
                }

                // Sorting happens after all children are added, so the final order follows
                // InternalSortName and not the order of the cursor.
                Children.Sort((x, y) => String.Compare(((ITreeItemsSort)(x as ITreeItemsSort)).InternalSortName, ((ITreeItemsSort)(y as ITreeItemsSort)).InternalSortName, StringComparison.CurrentCultureIgnoreCase));
            }
            catch (Exception)
            {
                throw;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate progress, CancellationToken cancel)
        {
            // The progress and cancel arguments are not used, and a second call returns the cached
            // items without rescanning.
            if (_cursor == null)
            {
                // Runs on the thread pool so disk access stays off the UI thread, and _cursor is
                // assigned on that thread.
                await Task.Run(() => LoadItems());
            }

            return _cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override List<GridColumn> GetColumns()
        {
            // Replaces _columns on every call with name, size and source columns.
            _columns = new List<GridColumn>();
            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
            _columns.Add(PresenterExtensions.SourceColumn);
            return _columns;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadItems()
        {
            List<IMark> items = new List<IMark>();
            _folderFound = System.IO.Directory.Exists(((LanraVia.Db.FileItem)_folderItem).Source);
            if (_folderFound) //Add directories
            {
                // Directories are given a size of 0 in their FileProperties.
                var dirs = System.IO.Directory.GetDirectories(((LanraVia.Db.FileItem)_folderItem).Source, Wj.SJ0.Q903(1619),
                    SearchOption.TopDirectoryOnly);
                foreach (string d in dirs)
                {
                    var dirInfo = new DirectoryInfo(d);
                    FolderItem dirItem = new FolderItem();
                    dirItem.Source = d;
                    dirItem.Name = System.IO.Path.GetFileName(d);
                    dirItem.Properties = new FileProperties(d, dirInfo.LastWriteTimeUtc, 0L,
                        dirInfo.Attributes.HasFlag(FileAttributes.ReadOnly));
                    items.Add(dirItem);
                }
            }

            // Files are listed even when _folderFound is false.
            foreach (var fileinfo in (QvxApp.FileOperations).GetFiles(((LanraVia.Db.FileItem)_folderItem).Source, Wj.SJ0.Q903(2864), true, false))
            {
                FileItem dbItem = new FileItem();
                dbItem.Source = fileinfo.LocalPathFile;
                dbItem.Name = System.IO.Path.GetFileNameWithoutExtension(fileinfo.Name);
                dbItem.Properties = fileinfo;
                // A file counts as a standard database when a registered database with the same
                // path is flagged as standard.
                dbItem.IsStandardDb = QvxApp.DatabaseFactory.AllDbs.FirstOrDefault(d => d.Path == fileinfo.LocalPathFile && d.IsStandardDb) != null;
                items.Add(dbItem);
            }

            // Sorting comes before filtering, and Where keeps that order.
            if (_sortColumn != null)
            {
                items = _sortColumn.OrderBySource(items).ToList();
            }

            if (!string.IsNullOrEmpty(QueryFilter))
            {
                items = items.Where(MatchesQueryFilter).ToList();
            }

            IEnumerable<ListPresenterGridItem> model = items.Select(m => new ListPresenterGridItem(m));
            // Each mark is wrapped so that AddChildren can read it back through Mark.
            _cursor = new ObservableCollection<object>(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MatchesQueryFilter(IMark mark)
        {
            // Case-insensitive substring match of the item name against QueryFilter.
            return mark.Name.ContainsCaseInvariant(QueryFilter);
        }
    }
}
