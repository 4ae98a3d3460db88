/*
 * Shows the links stored on the first selected mark as a list inside a lazily built tab page, and
 * writes edits back to that mark. The list is created on first use by CreateContentFunc, after
 * which LazyLoad and Refresh fill it through LoadLinks, wrapping each Link in a LinkTreeGridItem.
 * The context menu, the Delete key and file drops all change the rows in the list's item
 * collection, reload the list and call the details control's Save. SaveChanges rebuilds a Links
 * value from the current rows and assigns it to the first selected mark only when it differs from
 * the mark's links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer.Dialogs;
using Wj;

namespace BelviVo.UI.Xplorer;

public class LinksControl : LazyTabPage, IDetails, IPresenterExtra, IDragDrop
{
    ListPresenter _list;
    DetailsControl _details;
    Links _links;

    public LinksControl(DetailsControl details)
    {
        Text = AppResources.Links;
        _details = details;
        _isScrollable = false;

        // Nothing below exists until this function runs, so _list stays null before the first
        // load; Refresh and SaveChanges both check for that state.
        CreateContentFunc = () =>
        {
            _list = new ListPresenter(SelectionCreator.None, this, this, false, false, true, LoadLinks, null);

            _list.Columns.Add(PresenterExtensions.ImageColumn);
            // The image column is added first, so this Name column sits at index 1, the column
            // Refresh sorts by.
            _list.Columns.Add(PresenterExtensions.MarkStatusColumn(("Name"), AppResources.Name, "Name", TextAlignment.Left));
            _list.Columns.Add(PresenterExtensions.MarkStatusColumn(("Address"), AppResources.Address, "Address", TextAlignment.Left));

            _list.KeyDown += ListKeyDown;

            var layout = new TableLayout();
            layout.Padding = 6;
            layout.Spacing = new Eto.Drawing.Size(3, 3);
            layout.Rows.Add(_list);
            return layout;
        };
    }

    /// <summary>
    /// Delete removes the selected row through DeleteItem and marks the key handled.
    /// </summary>
    private void ListKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Keys.Delete)
        {
            DeleteItem(_list.SelectedItem as ListPresenterItem);
            e.Handled = true;
        }
    }

    List<Command> IDetails.ToolbarCommands
    {
        get
        {
            return new List<Command>();
        }
    }

    private void OnTextChanged(TextControl control)
    {
        _details.Save(true, true);
    }

    internal override void LazyLoad()
    {
        base.LazyLoad();
        Refresh();
    }

    public void Refresh()
    {
        if (NeedLazyLoad)
            return;
        // Refresh always orders the rows by the Name column, at index 1.
        LoadLinks((_list.Columns[1] as PresenterExtensions.PresenterGridColumn));
    }

    void LoadLinks(PresenterExtensions.PresenterGridColumn? column = null)
    {
        // Only the first selected item is shown. An empty selection or a mark without links clears
        // the list.
        var cs = _details._selection.FirstOrDefault()?.Mark.Links;
        _links = cs;

        if (_links == null)
        {
            _list.Clear();
            return;
        }

        // With a column the rows follow that column's ordering; without one they keep the stored
        // order of the links.
        IEnumerable<Link> lstLinks = column != null ? column.OrderBySource<Link>(_links) : _links;
        _list.DataStore = new TreeGridItemCollection(lstLinks.Select(m => new LinkTreeGridItem(m)));
        return;
    }

    public void SaveChanges(ref WhatsChanging whatsChanging)
    {
        if (_list == null)
            return;

        Links newValue = null;
        // An empty or missing collection leaves newValue null, so removing every row stores null
        // rather than an empty Links.
        if (_list.DataStore is TreeGridItemCollection xd && xd.Count > 0)
        {
            newValue = Links.Create(xd.Select(x => (x as LinkTreeGridItem).Link));
        }

        // When the rows match the mark's links, nothing is assigned and the tab is not refreshed.
        if (Links.IsSame(newValue,
                this._details._selection.MarkExFirstItem.Mark.Links))
            return;
        this._details._selection.MarkExFirstItem.Mark.Links = newValue;
        _details._lazyTabControl.RefreshTabPage(typeof(LinksControl));

        return;
    }

    async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
    {
        return false;
    }
    void IPresenterExtra.GotFocus()
    {
    }

    bool IPresenterExtra.ProcessDoubleClick()
    {
        // Returns false when the selected row is not a link row; otherwise it opens that link's
        // address.
        if (!(_list.SelectedItem is LinkTreeGridItem item))
            return false;
        Helper.OpenUrl(item.Link.Address);


        return true;
    }

    private void DeleteItem(ListPresenterItem? items)
    {
        if (items == null || !(_list.DataStore is TreeGridItemCollection x))
            return;
        // The undo entry is recorded before the row is removed, so the entry is taken while the
        // link is still present.
        QvxApp.UndoManager.Add(_details._selection, WhatsChanging.Links, null);
        x.Remove(items);
        _list.ReloadData();
        _details.Save(true, true);
        return;
    }

    void IPresenterExtra.ContextmenuOpening(MenuItemCollection menu, ListPresenterItem item)
    {
        var currentlistitem = item;

        // Asks for an address and stores it with an empty name. An empty or null answer adds
        // nothing and does not save.
        async void AddLink(object s, EventArgs e)
        {
            string? clip = await Ask.AskForName(AppResources.LinkEnterAsk, "");
            if (!string.IsNullOrEmpty(clip))
            {
                var link = Link.Create("", clip);
                (_list.DataStore as TreeGridItemCollection)?.Add(new LinkTreeGridItem(link));
                _list.ReloadData();
                _details.Save(true, true);
            }
        }

        void OpenLink(object s, EventArgs e)
        {
            if (currentlistitem is LinkTreeGridItem l)
            {
                Helper.OpenUrl(l.Link.Address);
            }
        }


        void ShowOnDisc(object s, EventArgs e)
        {
            if (currentlistitem is LinkTreeGridItem l && l.Link != null)
                QvxApp.CommandManager.ShowOnDisc(l.Link.Address);
        }

        void Delete(object s, EventArgs e)
        {
            DeleteItem(currentlistitem);
        }

        // Like a single delete, clearing all rows records the undo state first.
        void DeleteAll(object s, EventArgs e)
        {
            // If the data store is not an item collection, no undo entry is made, but the list is
            // still reloaded and saved.
            if (_list.DataStore is TreeGridItemCollection ct)
            {
                QvxApp.UndoManager.Add(_details._selection, WhatsChanging.Links, null);
                ct.Clear();
            }
            _list.ReloadData();
            _details.Save(true, true);
        }

        PopupMenuCommandEx addCommand = new(AddLink)
        {
            MenuText = AppResources.LinkEnter
        };
        PopupMenuCommandEx openCommand = new(OpenLink)
        {
            MenuText = AppResources.TextOpen,
            Enabled = currentlistitem != null,
        };
        PopupMenuCommandEx showOnDiscCommand = new(ShowOnDisc)
        {
            MenuText = AppResources.TextShowOnDisc,
        };
        // Show on disc is offered only for a link row whose link reports IsLocal.
        showOnDiscCommand.Enabled = currentlistitem is LinkTreeGridItem l && l.Link != null && l.Link.IsLocal;

        PopupMenuCommandEx deleteCommand = new(Delete)
        {
            MenuText = AppResources.TextDelete,
            Shortcut = Keys.Delete,
            Image = IconFactory.GetToolbarDynamicIcon((146192), 0),
            Enabled = currentlistitem != null,
            AllowedInitially = Qjd.WriteableDbs,
        };
        PopupMenuCommandEx deleteAllCommand = new(DeleteAll)
        {
            MenuText = AppResources.TextDeleteAll,
            Image = IconFactory.GetToolbarDynamicIcon(146192, 0),
            Enabled = (_list.DataStore as TreeGridItemCollection)?.Count > 0,
            AllowedInitially = Qjd.WriteableDbs,
        };

        menu.Clear();
        menu.Add(addCommand.CreateMenuItem());
        menu.Add(new SeparatorMenuItem());
        menu.Add(openCommand.CreateMenuItem());
        menu.Add(showOnDiscCommand.CreateMenuItem());
        menu.Add(new SeparatorMenuItem());
        menu.Add(deleteCommand.CreateMenuItem());
        menu.Add(deleteAllCommand.CreateMenuItem());
    }


    bool IDragDrop.AllowInsert => false;

    DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx? im, DropAction action)
    {
        // Dropping a selection is always refused.
        return DropAction.Failed;
    }

    /// <summary>
    /// Drops are reported as Skip only for a non-empty file list; a null or empty list fails.
    /// </summary>
    DropAction IDragDrop.DropAllowFiles(string[]? files, IMarkEx? im)
    {
        if (files == null)
            return DropAction.Failed;
        return files.Length == (0) ? DropAction.Failed : DropAction.Skip;
    }

    async Task IDragDrop.DropSelection(Selection selection, IMarkEx? im, DropAction action, int progressId)
    {
        Helper.Todo("DropSelection");
    }

    /// <summary>
    /// Each dropped string becomes one link added to the rows, followed by a single reload and
    /// save.
    /// </summary>
    async Task IDragDrop.DropFiles(string[]? files, IMarkEx? im)
    {
        foreach (var file in files)
        {
            Link link = null;

            // A string without a newline goes into the same argument slot that AddLink uses for
            // the typed address.
            if (!file.Contains('\n'))
                link = Link.Create("", file);
            else
            {
                // With a newline the text is split: "a\nb" becomes Link.Create("b", "a"), so the
                // part before the newline takes the address slot. Only the first two parts are
                // used, and a trailing newline leaves the first argument empty.
                string[] split = file.Split('\n');
                link = Link.Create(split[1], split[0]);
            }

            (_list.DataStore as TreeGridItemCollection)?.Add(new LinkTreeGridItem(link));
        }

        _list.ReloadData();
        _details.Save(true, true);
    }

}
