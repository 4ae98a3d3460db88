using System;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The handlers of the panel's commands and the small forwarding helpers its code calls.
    /// </summary>
    public partial class DetailsControl
    {
        #region handlers

        private void OnGotFocus(object sender, EventArgs e)
        {
            _activeDetails = this;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            (_lazyTabControl.SelectedPage as LazyTabPage)?.CheckSelectionAfterMouseDown();
        }

        private void TxtName_EnterPressed(TextControl sender)
        {
            Save(true, true);
        }

        private void TxtName_EscapePressed(TextControl sender)
        {
            RefreshDetails();
        }

        private void NextCommand_Click(object sender, EventArgs e)
        {
            _xplorer?.ListControl.MoveSelectedRow(1);
        }

        private void PreviousCommand_Click(object sender, EventArgs e)
        {
            _xplorer?.ListControl.MoveSelectedRow(-1);
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            await SaveChanges();
        }

        private async void ShowInXplorerCommand_Executed(object sender, EventArgs e)
        {
            await QvxApp.XplorerManager.ShowMark(_selection.MarkExFirstItem);
        }

        private void ChangeTableCommand_Executed(object sender, EventArgs e)
        {
            ButtonSelect_onClick(sender, e);
        }

        private async void CloseCommand_Executed(object sender, EventArgs e)
        {
            await CloseAsync();
        }

        #endregion

        /// <summary>
        /// Closes the window that shows the panel.
        /// </summary>
        private void _close(object sender, EventArgs e)
        {
            (Parent as Window)?.Close();
        }

        public Task CloseDetails()
        {
            return CloseAsync();
        }

        /// <summary>
        /// Empties the panel: no pages, no name, nothing to save.
        /// </summary>
        public Task ClearDetails()
        {
            UnloadPages();
            _lazyTabControl.Pages.Clear();
            _txtName?.SetValue("");
            _selection = null;
            SetDirty(false);
            return Task.CompletedTask;
        }

        private void UnloadPages()
        {
            foreach (var page in _lazyTabControl.Pages.OfType<LazyTabPage>())
                page.LazyUnLoad();
        }

        private static void PerformEnterForTextBox(LabelTextbox textbox)
        {
            textbox.Focus();
        }

        /// <summary>
        /// Brings the save button and the commands up to date without changing the dirty state.
        /// </summary>
        public void CheckSaveButtonState()
        {
            UpdateDirty(_selection?.Dirty == true);
        }

        /// <summary>
        /// Closes the details that were opened from this one.
        /// </summary>
        public void CloseAllChildForms()
        {
            foreach (var window in Application.Instance.Windows.ToList())
            {
                if (window.Content is DetailsControl child && child.ParentDetailsControl == this)
                    window.Close();
            }
        }

        public async Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatschanging)
        {
            if (control != this && _selection != null)
                UpdateSelection(selection);
        }

        public async Task UpdateAfterUnitsChange()
        {
            RefreshDetails();
        }

        private Task DetailsAreaChangedEvent(bool dirty, bool bubble = true)
        {
            Save(dirty, bubble);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Drops the edits: the marks are read again and the pages show them.
        /// </summary>
        private void ResetAll(bool reload, bool bubble)
        {
            if (reload)
                _selection.Reload();
            RefreshDetails();
            UpdateDirty(false);
        }

        private Task pUu()
        {
            return SaveChanges();
        }

        private void jUV()
        {
            RefreshDetails();
        }

        #region forwarding helpers

        private void lDd(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer = null;
            _saveTimer_Elapsed();
        }

        private static void kk05(UITimer timer, double seconds) => timer.Interval = seconds;

        private static void Fk00(UITimer timer) => timer.Start();

        private static void Kk0p(ListControl list, int index) => list.EnsureSelection(index);

        private static void kk0R(LazyTabPage page) => page.NeedRefresh = true;

        private static bool dk0F(Selection a, Selection b) => ReferenceEquals(a, b) || (a != null && a.Equals(b));

        private static object Ik0d(object selection) => selection;

        private static object gk0A() => Application.Instance;

        private static TabPage hk0r(TabControl tabs) => tabs.SelectedPage;

        /// <summary>
        /// A page that has not been loaded has nothing to apply.
        /// </summary>
        private static bool kk0q(LazyTabPage page) => page.NeedLazyLoad;

        private static bool hk0k(Selection selection) => selection.IsNewMark;

        private static void Mk0U(CommandManager manager, Selection selection, Control control, SelectionCreator creator) => manager.UpdateCommands(selection, control, creator);

        private static CommandManager rk0S() => QvxApp.CommandManager;

        private static bool lk0X(Command command) => command.Enabled;

        private static MenuItemCollection Ik0W(ContextMenu menu) => menu.Items;

        private static void Lk0g(MenuItemCollection items, MenuItem item) => items.Add(item);

        private static MenuItem Kk0C(Command command) => command.CreateMenuItem();

        private static bool tk0I(Selection selection) => !selection.IsEmpty && selection.IsWritable;

        /// <summary>
        /// The explorer's add command creates the new item.
        /// </summary>
        private void RD7(object sender, EventArgs e)
        {
            _xplorer?.AddCommand.Execute();
        }

        private static void Pk08(Command command, string text) => command.MenuText = text;

        private static string hk0G(EnumsConsts.eDatatypes datatype) => DbHelper.DatatypeToString(datatype);

        private static int Qk0N(MenuItemCollection items) => items.Count;

        private static void Qk0l(ContextMenuEx menu, Control control) => menu.ShowItems(control);

        private static Type ik0n(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle);

        private static bool lk0f(Selection selection) => selection.MarkFirstItem is MapItem;

        private static bool ck0x(MapItem map) => map != null && !map.IsQmv;

        private static object Fk04(Selection selection) => selection.MarkFirstItem;

        private static object wk0M(MapItem map) => map?.Vecmapsettings;

        private static bool Yk03(object settings) => settings == null;

        private static bool Tk0j(MapItem map) => map == null || map.IsInternalMap;

        private static EnumsConsts.eDatatypes ak0Y(Selection selection) => selection.Datatype;

        private static void Ck0c(LazyTabControl tabs, Type page, bool visible) => tabs.SetTabVisible(page, visible);

        private static bool qk0y(Selection selection) => selection.IsSingle;

        private static void Ak0V(LabelTextbox textbox, bool writable) => textbox.Writable = writable;

        private static bool qk0H(Selection selection) => selection.IsMixed;

        private static bool Yk0i(Selection selection) => selection.IsTourPlanning;

        private static void Jk0m(IDetails page) => page?.Refresh();

        #endregion
    }
}
