/*
 * Keeps one list of connection wrappers for the xplorer's folder, cloud and ftp connections,
 * builds tree nodes from them, and collects database view models for searches. The constructor
 * creates the menu commands and seeds the list with the two static connections, so those statics
 * must be assigned before any instance exists. BuildConnectionTree and SetConnection both go
 * through GetConnectionNode, which registers each connection in _allConnections and returns its
 * tree item. The add and remove handlers change both the visible trees and
 * QvxApp.SettingsUser.Connections. Database lookups read files from disk only for folder
 * connections and give empty lists for every other kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;

using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live.Cloud;
using LanraVia.Localization;
using LanraVia.Search;

using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using ZensaLix.Cloud;
using BelviVo.UI.Xplorer.Dialogs;

using LanraVia;
using Wj;

namespace BelviVo.Database
{
	/// <summary>
	/// Manages the folder, cloud and ftp connections of the xplorer.
	/// </summary>
	public class ConnectionManager
	{
	    /// <summary>
	    /// Static and read by the constructor, so it must be set before a ConnectionManager is
	    /// created.
	    /// </summary>
	    public static Connection RootConnection;
	    public static Connection DeviceListConnection;

	    /// <summary>
	    /// Source list for provider and database lookups: folder entries are unique by Source, but
	    /// cloud and ftp entries are appended on every GetConnectionNode call.
	    /// </summary>
	    List<ConnectionEx> _allConnections; // all available connections

	    /// <summary>
	    /// Stays null until GetConnectionNode builds the folder with the special name;
	    /// RootAsSelection and InitConnections use whatever value it holds at that moment.
	    /// </summary>
	    IMarkEx _rootFolder;

	    public StatusButtonEx AddFolderConnectionCommand;
	    public StatusButtonEx AddCloudConnectionCommand;
	    public StatusButtonEx AddFtpConnectionCommand;
	    public StatusButtonEx RemoveConnectionCommand;
	    public StatusButtonEx FtpServerCommand;

	    public Selection RootAsSelection => new Selection(_rootFolder);
	    /// <summary>
	    /// A new UID is built on every read, pointing at the database root path with the Connection
	    /// datatype.
	    /// </summary>
	    public UID RootNodeUid => new UID()
	    {
	        Path = QvxApp.DbRoot,
	        Datatype = EnumsConsts.eDatatypes.Connection
	    };

	    public ConnectionManager()
	    {
	        // Commands are created before anything else, so the public command fields are non-null
	        // once construction ends.
	        AddComandsForConnectionTreeMenu();
	        _allConnections = new List<ConnectionEx>
	        {
	            new ConnectionEx(RootConnection),
	            new ConnectionEx(DeviceListConnection)
	        };
	    }

	    public async Task InitConnections()
	    {
	        // Refreshes from the special root folder, so it depends on BuildConnectionTree having
	        // already set _rootFolder.
	        await QvxApp.CommandManager.UpdateAfterNew(new Selection(_rootFolder), true);
	    }

	    // build the tree for the xplorer
	    public void BuildConnectionTree(ListPresenter lp, TreeGridItemCollection items)
	    {
	        foreach (var connection in QvxApp.SettingsUser.Connections)
	        {
	            var node = GetConnectionNode(connection);
	            items.Add(node);
	        }
	        // The tree is sorted once, after all nodes are added.
	        CleanAndSortTree(items);
	    }

        public ListPresenterTreeItem GetConnectionNode(Connection connection)
        {
            if (connection.Connectiontype == ConnectionType.Folder)
            {
                // The duplicate check compares Source strings, so building the tree twice keeps
                // one wrapper per folder path; a new Folder node is still returned each time.
                if (_allConnections.FirstOrDefault(c => c.Mark.Source == connection.Source) == null) // add each folder only once
                {
                    _allConnections.Add(new ConnectionEx(connection));
                }
                var fi = new FolderItem()
                {
                    Name = connection.Name,
                    Source = connection.Source,
                    Connection = connection
                };
                var rootfolder = new Folder(fi); // creates mark
                // Only the folder whose name equals the special constant becomes the root mark.
                if (fi.Name == Consts.cSpecialQvdFolderName) _rootFolder = rootfolder.MarkEx;
                return rootfolder;
            }
            // Each call makes a new wrapper with its own data provider and appends it without any
            // duplicate check.
            if (connection.IsCloudOrFtp)
            {
                ConnectionEx ce = new ConnectionEx(connection);
                
	            ce.ExternalDataProvider =
	                    CloudTools.CreateCloudServices(connection.Cloudprovider, connection.Source); // createDataProvider

	            ce.ExternalDataProvider.Name = connection.Name;
	            _allConnections.Add(ce);
	            return new ConnectionTreeitem(ce);
	        }

	        // Connection types that are neither folder nor cloud/ftp get no node.
	        return null;
	    }

	    public List<IExternalDataProvider> GetDataProviders(Selection selection)
	    {
	        // Keeps only wrappers whose provider accepts an upload of the selection and returns
	        // those providers as the interface type.
	        return _allConnections.Where(c => c.ExternalDataProvider.CanUpload(selection))
	            .Select(c => (IExternalDataProvider) c.ExternalDataProvider).ToList();
	    }

	    public void TagNewConnectionAsSource(IMarkEx mark)
	    {
	        // Reset first, so every early return below leaves the remove command disabled with no
	        // target.
	        RemoveConnectionCommand.Enabled = false;
	        RemoveConnectionCommand.CommandParameter = null;

	        var connex = mark.Connection();
	        if (connex == null) return;
	        if (connex.Internal) return; // internal connections cannot be removed

	        // Searches only the top-level items of the active tree for the node whose mark yields
	        // the same connection.
	        var node = (QvxApp.XplorerManager.Active.TreeControl._tree.DataStore as TreeGridItemCollection)
	            .FirstOrDefault(n => (n as ListPresenterTreeItem).MarkEx.Connection() == connex);
	        if (node == null) return;

	        RemoveConnectionCommand.CommandParameter = node;
	        RemoveConnectionCommand.Enabled = true;
	    }

        // sort by the sort key. Folders first.
        void CleanAndSortTree(TreeGridItemCollection children)
        {
            // string.Compare here is culture-sensitive and case-sensitive, and a null key sorts
            // before any text.
            children.Sort((x, y) =>
            {
                Func<object, string> sortKey = xy => (xy as ListPresenterTreeItem).SortKey;
                return string.Compare(sortKey(x), sortKey(y));
            });
        }

	    // quick removal of the gps database items
        public void CleanupTree()
        {
            var lp = QvxApp.XplorerManager.ActiveInstance?.TreeControl._tree;
            if (lp == null) return;
            var children = (lp.DataStore as TreeGridItemCollection);
            // After a removal the index steps back so the item that slid into the freed slot is
            // checked too; for example, GPS items at 0 and 1 are both removed.
            for (var index = 0; index < children.Count; index++)
            {
                if (children[index] is GpsDbsGridItem)
                {
	                children.Remove(children[index]);
	                index--;
                }
            }

        }
	    // Add new connection: Add to list of connections and the xplorer tree.
	    void WoAddFolderConnection_Click(object sender, EventArgs e)
	    {
	        // selectFolderDialog
	        var fileDialog = new SelectFolderDialog
	        {
	            Title = AppResources.ConnSelectFolder
	        };
	        // Cancelling the dialog adds nothing.
	        if (fileDialog.ShowDialog(sender as Eto.Forms.Control) == DialogResult.Ok)
	        {
	            // The name is the last segment of the chosen path, so C:\data\maps becomes "maps".
	            var connection = new Connection
	            {
	                Connectiontype = ConnectionType.Folder,
	                Source = fileDialog.Directory,
	                Name = Path.GetFileName(fileDialog.Directory)
	            };
                // done.
	            SetConnection(connection);
	        }
	    }


        // Add new connection: Add to list of connections and the xplorer tree.
        async void AddCloudConnection_Click(object sender, EventArgs e)
	    {
	        // The dialog calls back with the new connection, which then takes the same path as a
	        // folder connection.
	        await NewConnection.Show(ConnectionType.Cloud, connection => SetConnection(connection));
	    }

	    // Add new connection: Add to list of connections and the xplorer tree.
        async void AddFtpConnection_Click(object sender, EventArgs e)
	    {
	        await NewConnection.Show(ConnectionType.Ftp, connection => SetConnection(connection));
	    }

	    // import from an ftp server into the root folder
	    async void AddFtpServer_Click(object sender, EventArgs e)
	    {
	        // Imports land in the database root folder; the callbacks refresh the view after new
	        // items or deletions.
	        Selection destselection = FolderEx.Create(QvxApp.DbRoot, QvxApp.DatabaseFactory);
	        await FtpImport.AllowImports(destselection,
	            async () => await QvxApp.CommandManager.UpdateAfterNew(destselection, true),
	            async s => await QvxApp.CommandManager.UpdateAfterDelete(s));
	    }

	    void SetConnection(Connection connection)
	    {
	        // Saved to user settings first; GetConnectionNode then registers it in
	        // _allConnections, and the node is put into the active tree.
	        QvxApp.SettingsUser.Connections.Add(connection);
	        var node = GetConnectionNode(connection); // create tree node
	        UpdateTreeNode(node);
	    }

	    public void UpdateTreeNode(ListPresenterTreeItem node)
	    {
            // add to XplorerTree
	        ListPresenter listpresenter = QvxApp.XplorerManager.Active.TreeControl._tree;
	        TreeGridItemCollection items = listpresenter.DataStore as TreeGridItemCollection;

	        // update data
	        if (items.Contains(node)) //exists already
	        {
	            // A node instance already in the tree is neither added again, re-sorted nor
	            // reloaded.
	            return;
	        }

	        items.Add(node);
            // needs re-sort due to new node
	        CleanAndSortTree(items);
	        // Reload after sorting, so the view shows the new order.
	        listpresenter.ReloadData();
	    }

        /// <summary>
        /// All five commands share the same Allowed value; the remove command has no image and is
        /// enabled later by TagNewConnectionAsSource.
        /// </summary>
        void AddComandsForConnectionTreeMenu()
	    {
	        //---add local filesystem connection
	        AddFolderConnectionCommand = new StatusButtonEx(WoAddFolderConnection_Click)
	        {
	            Text = AppResources.ConnNewFolder + "...",
	            Image = IconFactory.GetXplorerBitmap("ConnectionFolder32.png"),
	            Allowed = Qjd.Connections
	        };

	        //---add cloud connection
	        AddCloudConnectionCommand = new StatusButtonEx(AddCloudConnection_Click)
	        {
	            Text = AppResources.ConnNewCloud + "...",
	            Image = IconFactory.GetXplorerBitmap("cloud-add32.png"),
	            Allowed = Qjd.Connections
	        };

	        //---add ftp connection
	        AddFtpConnectionCommand = new StatusButtonEx(AddFtpConnection_Click)
            {
                Text = AppResources.ConnNewQvmFtp + "...",
                Image = IconFactory.GetXplorerBitmap("cloud-add32.png"),
                Allowed = Qjd.Connections
            };

            //---remove connection
            RemoveConnectionCommand = new StatusButtonEx(RemoveConnection_Click)
            {
                Text = AppResources.ConnRemove,
                Allowed = Qjd.Connections
            };

	        //---import from ftp server
	        FtpServerCommand = new StatusButtonEx(AddFtpServer_Click)
	        {
	            Text = AppResources.ConnNewQvmFtp,
	            Image = IconFactory.GetXplorerBitmap("qv32.png"),
	            Allowed = Qjd.Connections
	        };
        }

        // --- Remove connection ---
        void RemoveConnection_Click(object sender, EventArgs e)
        {
            // The target node is the one stored by TagNewConnectionAsSource.
            ListPresenterTreeItem node = RemoveConnectionCommand.CommandParameter as ListPresenterTreeItem;

            // If the user declines, nothing is changed.
            if (!Helper.MessageBoxShowYesNo(
                    string.Format(AppResources.ConnRemove, node.Mark.Name),
                    null, MessageBoxDefaultButton.OK)) return;

            // Every xplorer instance's tree loses the node; the removals from settings and from
            // the list repeat per instance but find nothing new after the first pass.
            foreach (var lp in QvxApp.XplorerManager.Select(n => n.TreeControl._tree))
            {
                TreeGridItemCollection items = lp.DataStore as TreeGridItemCollection;

                items.Remove(node); // from the tree
                lp.ReloadData();

                var connection = QvxApp.SettingsUser.Connections.FirstOrDefault(c => c.Source == node.Mark.Source);
                QvxApp.SettingsUser.Connections.Remove(connection);
                // Drops every non-internal wrapper with that Source, including repeated cloud or
                // ftp entries, while internal ones stay.
                _allConnections.RemoveAll(c => !c.Connection().Internal && c.Mark.Source == node.Mark.Source);
                // The first remaining top-level item becomes the selection.
                lp.SelectedItem =  items[0];
            }
        }

	    /// <summary>
	    /// gets list of all databases in the folder of the given database
	    /// </summary>
	    public async Task<List<ViewModel>> GetFolderDatabases(ViewModel db)
	    {
	        var newdbs = new List<ViewModel>();
	        if (db != null)
	            newdbs.AddRange(GetDatabasesInFolder(Path.GetDirectoryName(db.Path)));
	        return newdbs;
	    }

	    /// <summary>
	    /// gets list of all databases of all connections
	    /// </summary>
	    public async Task<List<ViewModel>> GetAllConnectionDatabases()
	    {
	        List<ViewModel> alldbs = new List<ViewModel>();

	        // The scan runs on the thread pool, filling one list in a single sequential loop.
	        await Task.Run(() =>
	        {
	            foreach (var cmEx in _allConnections)
	            {
	                alldbs.AddRange(GetConnectionDatabases(cmEx));
	            }
	        });

	        return alldbs;
	     }
	    /// <summary>
	    /// gets list of all databases from a root selection to allow direct search
	    /// </summary>
	    public List<ViewModel> GetConnectionDatabases(ConnectionEx cmEx)
	    {
	        // Only folder connections are scanned from disk.
	        if (cmEx.Connection().Connectiontype == ConnectionType.Folder)
	        {
                return GetDatabasesInFolder(cmEx.Mark.Source);
	        }

	        return new List<ViewModel>(); // no caching for other file locations
	    }

	    /// <summary>
	    /// gets list of all databases of the connection holding the given database
	    /// </summary>
	    public async Task<List<ViewModel>> GetRootDatabases(ViewModel db)
	    {
	        var alldbs = new List<ViewModel>();
	        if (db != null)
	        {
	            await Task.Run(() =>
	            {
	                // The first wrapper whose Source is found inside the database path wins, so
	                // list order decides, with the two static connections checked first.
	                var cm = _allConnections.Find(c => db.Path.ContainsCaseInvariant(c.Mark.Source));
	                if (cm != null)
	                    alldbs.AddRange(GetConnectionDatabases(cm));
	            });
	        }
	        return alldbs;
	    }

	    public async Task<List<ViewModel>> GetSearchDatabases(SearchParameter.eWhere where, ViewModel currdb)
	    {
	        // A null currdb searches everything; otherwise the first set flag in the order
	        // Selection, Database, Folder, Root, Connection decides. With Folder|Root, only the
	        // folder databases are used, and with no flag set the result is null.
	        var alldbs = currdb == null
	            ? await QvxApp.ConnectionManager.GetAllConnectionDatabases()
	            : where.HasFlag(SearchParameter.eWhere.Selection)
	                ? new List<ViewModel> {currdb}
	                : where.HasFlag(SearchParameter.eWhere.Database)
	                    ? new List<ViewModel> {currdb}
	                    : where.HasFlag(SearchParameter.eWhere.Folder)
	                        ? await GetFolderDatabases(currdb)
	                        : where.HasFlag(SearchParameter.eWhere.Root)
	                            ? await GetRootDatabases(currdb)
	                            : where.HasFlag(SearchParameter.eWhere.Connection)
	                                ? await GetAllConnectionDatabases()
	                                : null;

	        // nothing found: search all connections
	        if (alldbs != null && alldbs.Count == 0)
	        {
	            // An empty result falls back to all connections, while a null result is returned
	            // unchanged.
	            alldbs = await GetAllConnectionDatabases();
	        }
	        return alldbs;
	    }

	    /// <summary>
	    /// makes list of dbs from folder Source
	    /// </summary>
	    public List<ViewModel> GetDatabasesInFolder(string source)
	    {
	        var alldbs = new List<ViewModel>();
	        // A missing directory gives an empty list.
	        if (Directory.Exists(source))
	        {
	            var newselections = QvxApp.FileOperations.GetFiles(source, Consts.QvdExension);
	            foreach (FileProperties fp in newselections)
	            {
	                // Each matching file is opened through the database factory and added in the
	                // order GetFiles returns it.
	                var vm = QvxApp.DatabaseFactory.OpenDatabase(fp.LocalPathFile, false, EnumsConsts.eDatatypes.None, true);
	                alldbs.Add(vm);
	            }
	        }
            
	        return alldbs;
	    }
	}
}
