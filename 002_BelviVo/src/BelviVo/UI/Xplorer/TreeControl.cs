/*
 * Hosts a tree of connections, folders and tables, plus a GPS device list, and drives the
 * explorer's list control from the tree selection. RefreshTree() rebuilds the whole data store,
 * while RefreshTree(uid,...) finds one node and either sends a list mark straight to the list or
 * stores it in _onceoffSelectInList. ProcessSelectionChanged then passes that stored mark to
 * SetTreeList and clears it. Nodes load their content on first expand, and ExpandChangedItem
 * reloads a node after its data changed while keeping the selection near its old position. The
 * class also builds context menus by selection kind and accepts dropped selections and files on
 * nodes.
 */
using Eto.Forms;
using Eto.Drawing;


using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Files;
using BelviVo.Database;
using BelviVo.Import;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;


using Wj;
using BelviVo.Settings;

namespace BelviVo.UI.Xplorer
{
	/// <summary>
	/// Tree of connections, folders and tables.
	/// 
	/// Can select or open a table to show in the list.
	/// </summary>
	public partial class TreeControl : Panel,IPresenterExtra,IDragDrop
	{

		 //The  treeview 
		internal ListPresenter _tree;

		/// <summary>
		/// Explorer whose ListControl shows the content of the selected tree node;
		/// RefreshTree(uid,...) and ProcessSelectionChanged dereference it.
		/// </summary>
		XplorerControlWithToolbar _xplorer;

		/// <summary>
		/// Constructor
		/// </summary>
		public TreeControl()
		{
			CreateTree();
		}

		/// <summary>
		/// Creates the treeview and its column
		/// </summary>
		void CreateTree()
		{
			_tree=new ListPresenter(SelectionCreator.RightTreeList,this,this,false,true,true);


			// The tree has a single column, so a header adds nothing.
			_tree.ShowHeader=false;

			_tree.Columns.Add(new PresenterExtensions.PresenterGridColumn
			{
				DataCell=new CheckboxActivityImageTextCell(),
				HeaderText= WjTexts.Texts.Database
			});

			// Content is loaded when a node expands, not when the tree is built.
			_tree.Expanding+=OpenTable;
			_tree.Collapsing+=Selector_Collapsing;

			// With text wrap on, column 0 fills the available width.
			if (QvxApp.Settings.XPlorer.ListTreeTextWrap)
				_tree.FillColumn=0;


			Content = _tree;
		}


		#region Public

		public override void Focus() => _tree.Focus();

		/// <summary>
		/// Adds the connection to the tree and selects it
		/// </summary>
		public async Task<bool> RefreshTree(UID uid,IMarkEx selectinlist=null, bool expand=false)
		{
			var found=await _tree.FindItemByUid(uid,false,false);

			if (found==null)
				return false;

			// The cast to object makes this a reference comparison. When the node is already
			// selected and a list exists, the mark goes straight to the list instead of through a
			// selection change.
			if ((object)_tree.SelectedItem==found&&_xplorer.ListControl._list!=null)
				_xplorer.ListControl.EuT(selectinlist); //Already selected, only select in the list
			else
			{
				// Must be stored before SelectedItem is set, because the selection change handler
				// reads and clears it.
				_onceoffSelectInList=selectinlist;
				_tree.SelectedItem=(ITreeGridItem)found;
			}

			if (expand)
				_tree.SetExpanded(found,expand);

			return true;
		}

		/// <summary>
		/// Redraws the tree
		/// </summary>
		internal void RefreshTree()
		{
			// Items are added in display order: the root connection, then all program and user
			// connections, then the device list last.
			var store=new TreeGridItemCollection() ;

			//Add the  item for connections
			store.Add(QvxApp.ConnectionManager.GetConnectionNode(ConnectionManager.RootConnection) as ListPresenterTreeItem);

			QvxApp.ConnectionManager.BuildConnectionTree(_tree,store); //Re-add all connections of programs and user

			//Extra item for added databases
			store.Add(new GpsDeviceList(new GpsDeviceListItem{Name= ConnectionManager.DeviceListConnection.Name,Source=ConnectionManager.DeviceListConnection.Source},_tree));

			// Assigning DataStore replaces the whole tree content at once.
			_tree.DataStore=store;

		}

		/// <summary>
		/// Selects the selection in the tree
		/// </summary>
		public async Task ShowInTree(Selection selection)
		{
			await _tree.ShowSelection(selection);
		}

		/// <summary>
		/// Expands and selects the items of the selection after their data changed
		/// </summary>
		public async Task ExpandAndSelect(Selection selection,bool selectionisparentofnewdata)
		{
			foreach (var mark in selection)
			{
				var item=await _tree.FindItem(mark,true);

				// Invoke runs the refresh on the UI thread, since it changes tree items and the
				// selection.
				if (item!=null)
					await Application.Instance.Invoke<Task>(()=>ExpandChangedItem(item,selectionisparentofnewdata));
			}
		}


		#endregion Public


		#region Support
		/// <summary>
		/// Loads the content of a node when it is expanded for the first time
		/// </summary>
		async void OpenTable(object _,TreeGridViewItemCancelEventArgs e)
		{ 
			var node=e.Item as ListPresenterTreeItem;

			// Only nodes whose content is still unknown load; later expands keep the loaded
			// children.
			if (node.ContentUnknown)
			{
				await node.ExpandAsync();

				// Reselects the expanded node after loading so it stays the current item.
				EtoHelper.SelectTreeItem(_tree,e.Item,true);
			}

		}

		void Selector_Collapsing(object _,TreeGridViewItemCancelEventArgs e)
		{
		}

		/// <summary>
		/// Refreshes the node that holds the changed item and keeps the selection in place
		/// </summary>
		async Task ExpandChangedItem(ListPresenterItem item,bool selectionisparentofnewdata)
		{
			// Example: if the new data was created inside the selected folder, that folder is
			// refreshed; otherwise the parent of the changed item is refreshed.
			var node=selectionisparentofnewdata?
				item as ListPresenterTreeItem:
				item.Parent as ListPresenterTreeItem;

			if (node==null)
				return;

			// The selected item's position is captured before the refresh. An index of -1 means
			// the selection is not a child of this node, and the selection is then left alone.
			int index=_tree.SelectedItem!=null?node.Children.IndexOf(_tree.SelectedItem):-1;

			await node.RefreshAsync(_tree);

			// Example: index 4 with 3 children after the refresh selects child 2; with 0 children
			// the node itself is selected.
			if (index>-1)
			{
				int count=node.Children.Count;

				if (index<count)
					_tree.SelectedItem=node.Children[index];
				else if (count>0)
					_tree.SelectedItem=node.Children[count-1];
				else
					_tree.SelectedItem=node;
			}

			// A node left empty is collapsed and its children are reset, then selected so focus
			// does not point at a removed item.
			if (node.Children.Count==0)
			{
				node.Expanded=false;
				node.ResetChildren();
				EtoHelper.SelectTreeItem(_tree,node,true);
			}
		}
		#endregion Support





		#region Interface



		internal Selection _selection
		{
			get => _selectionValue;
			set => _selectionValue=value;
		}

		Selection _selectionValue;

		IMarkEx _onceoffSelectInList;

		/// <summary>
		/// Called by ListPresenter when the selection in the list changes
		/// </summary>
		/// <param name="selection"></param>
		/// <returns></returns>
		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
		{
			// The tree's own selection is kept instead of the argument, and ContextmenuOpening
			// uses it.
			_selection=_tree.Selection as Selection;

			await _xplorer.ListControl.SetTreeList(_tree.SelectedItem as ListPresenterTreeItem,_onceoffSelectInList);
			// Cleared so the list mark applies to one selection change only.
			_onceoffSelectInList=null;

			return false;
		}

		/// <summary>
		/// Nothing special to do when doubleclick
		/// </summary>
		/// <returns></returns>
		bool IPresenterExtra.ProcessDoubleClick() => false;


		void IPresenterExtra.GotFocus()
		{ }

		void IPresenterExtra.ContextmenuOpening(MenuItemCollection menu,ListPresenterItem item)
		{
			menu.Add(QvxApp.CommandManager.InfoCommand);

			// Right-clicking an item outside the current selection makes the menu act on that item
			// alone.
			Selection selection=_selection.Contains(item.MarkEx)?
				_selection:
				new Selection(item.MarkEx);

			if (selection.IsCloudOrFtp||selection.IsQVMA)
			{
				// Assumes the item here is a tree item.
				bool connected=(item as ListPresenterTreeItem).Connected;
				QvxApp.XplorerManager.Active.ConnectedCheckCommand.Checked=connected;

				bool canpaste=QvxApp.CommandManager.PasteCommand.Enabled;
				// Paste stays enabled only if it already was and the node is connected; & on bools
				// evaluates both operands.
				QvxApp.CommandManager.PasteCommand.Enabled=canpaste&connected;

				menu.AddRange(new MenuItem[]
				{
					  (MenuItem)(Command)QvxApp.XplorerManager.Active.ConnectedCheckCommand
					 ,new SeparatorMenuItem()
					 ,(Command)QvxApp.CommandManager.PasteCommand
					 ,new SeparatorMenuItem()
					 ,(Command)QvxApp.XplorerManager.Active.ImportCommand
					});
			}
			else if (selection.IsConnection||selection.IsSingleFolder)
			{
				menu.AddRange(	 new MenuItem[]
				{(Command)QvxApp.XplorerManager.Active.RefreshCommand
				,new SeparatorMenuItem()
				 ,(Command)QvxApp.CommandManager.PasteCommand,
				new SeparatorMenuItem(),

				(Command)QvxApp.XplorerManager.Active.AddCommand
				,(Command)QvxApp.XplorerManager.Active.ImportCommand
				 });
			}
			else if (selection.IsGpsDeviceList)
			{
				menu.Add(QvxApp.XplorerManager.Active.RefreshCommand);
			}
			else if (selection.IsGpsDevice)
			{
				menu.Add(QvxApp.XplorerManager.Active.RefreshCommand);
				menu.Add(QvxApp.CommandManager.CopyCommand);
				menu.Add(new SeparatorMenuItem());
				menu.Add(QvxApp.CommandManager.BackupGpsCommand);
			}
			else
			{
				menu.AddRange(new MenuItem[]{
					new SeparatorMenuItem(),
					(Command)QvxApp.CommandManager.ShowInMapCommand,
					(Command)QvxApp.CommandManager.RemoveFromMapCommand,
					new SeparatorMenuItem(),
					(Command)QvxApp.MyLocationManager.GotoSelectionCommand,
					new SeparatorMenuItem(),
					(Command)QvxApp.CommandManager.CutCommand,
					(Command)QvxApp.CommandManager.CopyCommand,
					(Command)QvxApp.CommandManager.PasteCommand,
					(Command)QvxApp.CommandManager.DuplicateCommand,
					new SeparatorMenuItem(),
					(Command)QvxApp.CommandManager.DeleteCommand,
					(Command)QvxApp.CommandManager.RenameCommand,
					new SeparatorMenuItem(),
					(Command)QvxApp.XplorerManager.Active.AddCommand,
					(Command)QvxApp.XplorerManager.Active.ActiveTableCommand,
					(Command)QvxApp.XplorerManager.Active.ImportCommand,
					new SeparatorMenuItem(),
					(Command)QvxApp.CommandManager.PrintListCommand,
					(Command)QvxApp.CommandManager.ExportCommand,
					(Command)QvxApp.CommandManager.SendCommand
				});
			}

			// Disk and backup entries are added after any branch whenever either command is
			// enabled.
			if (QvxApp.CommandManager.ShowOnDiskCommand.Enabled||QvxApp.CommandManager.BackupDbCommand.Enabled)
			{
				menu.AddRange(	 new MenuItem[]{
				new SeparatorMenuItem(),
				(Command)QvxApp.CommandManager.ShowOnDiskCommand,
				(Command)QvxApp.CommandManager.BackupDbCommand
				});
			}
		}


		#endregion Interface


		#region IDragDrop

		bool IDragDrop.AllowInsert => false;


		/// <summary>
		/// A drop is judged by the same rules as paste, with the destination wrapped as a one-item
		/// selection.
		/// </summary>
		DropAction IDragDrop.DropAllowSelection(Selection selection,IMarkEx destination,DropAction proposedaction) => CopyPasteSelections.CanPaste(selection,new Selection(destination),proposedaction);

		async Task IDragDrop.DropSelection(Selection sourceselection,IMarkEx destination,DropAction pasteaction,int index)
		{
			//Dragdrop destination is always a single folder, including connections
			var selection=new Selection(destination);
			await QvxApp.CommandManager.PasteSelectionsAsync(sourceselection,selection,pasteaction);
		}

		DropAction IDragDrop.DropAllowFiles(string[] paths,IMarkEx destination)
		{
		var s=new Selection(destination);

		// Files are accepted, as a link, only when their content matches the destination's
		// category datatype.
		return Filetypes.MatchContent(paths,new List<EnumsConsts.eDatatypes>{s.CategorieDatatype})?
				 DropAction.Link:
				DropAction.None;
		}

		async Task IDragDrop.DropFiles(string[] files,IMarkEx destination)
		{
			var s=new Selection(destination);
			// Imports the files as that datatype into the destination.
			await ImportDialogs.ImportFiles(files,[s.CategorieDatatype],s);
		}

		#endregion IDragDrop
	}
}
