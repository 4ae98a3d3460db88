/*
 * Handles the explorer's toolbar and its popup menus: it builds the Import, Add and panel-mode
 * context menus, refreshes command state from the current selection, and forwards button clicks to
 * handlers. Each menu is built anew on every click and shown at the clicked control. UpdateToolbar
 * is the refresh entry point: it does nothing when no explorer instance is active, and otherwise
 * runs UpdateToolbarButtons through Application.Instance.Invoke so the command changes happen on
 * the UI thread. ConnectSelectedItem links the tree's selection to the Connected check command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI;
using BelviVo.UI.Icons;
using System.Runtime.CompilerServices;
using BelviVo.UI.Xplorer;
using LanraVia.Localization;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar:TableLayout
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ConnectSelectedItem()
        {
            // The `as` cast gives null when nothing is selected or when the item is not a
            // ListPresenterTreeItem, so only that item type is passed on.
            var treeItem = this.TreeControl._tree.SelectedItem as ListPresenterTreeItem;

            // Wkgt receives the check state as it stands when this runs, so a click handler sees
            // the value after the toggle.
            if (treeItem != null)
                Wkgt(treeItem, ConnectedCheckCommand.Checked);

        }

        /// <summary>Click 'Imports' (hamburger) menu of the xplorer.</summary>
        /// <param name="sender">ETO-supplied callback argument. The mouse button object.</param>
        /// <param name="e">ETO-supplied callback argument. The mouse click event.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowImportMenu(object sender, EventArgs e)
        {
            var cm = new ContextMenuEx();

            // One entry per datatype, six in all; GetDefaultTableForMenu may return null for any
            // of them.
            var tables = new List<Tuple<string, IMarkEx>>
            {
                DefaultTables.GetDefaultTableForMenu(eDatatypes.VectorPoints),
                DefaultTables.GetDefaultTableForMenu(eDatatypes.VectorAreas),
                DefaultTables.GetDefaultTableForMenu(eDatatypes.VectorSegments),
                DefaultTables.GetDefaultTableForMenu(eDatatypes.VectorMultiSegments),
                DefaultTables.GetDefaultTableForMenu(eDatatypes.VectorTracks),
                DefaultTables.GetDefaultTableForMenu(eDatatypes.Tiles),
            };

            foreach (var kv in tables)
            {
                // Null entries are skipped, so the menu can hold fewer than six items.
                if (kv != null)
                {
                    // Since C# 5, each foreach iteration has its own kv, so every lambda imports
                    // into the table of its own menu entry, not the last one.
                    var menuItem = new ButtonMenuItem() { Text = kv.Item1, Command = new Command((s, ev) =>
                    {
                        // Wraps the chosen table in a new Selection as the import target.
                        BelviVo.Import.ImportDialogs.SelectAndImportVectorFiles(new Selection(kv.Item2));
                    }) };

                    cm.Items.Add(menuItem);
                }
            }

            // Anchored to the sender cast to Control; a sender of another type yields null.
            cm.Show(sender as Control);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateToolbar()
        {
            // Without an active instance nothing is scheduled, and the buttons keep their last
            // state.
            if (QvxApp.XplorerManager.ActiveInstance == null) return;

            Application.Instance.Invoke(new Action(UpdateToolbarButtons));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateToolbarButtons()
        {
            // These calls run on every refresh, whatever is selected. Each branch below therefore
            // starts AddCommand and ImportCommand from the same baseline instead of from the
            // previous selection's state.
            tkgn(QvxApp.ConnectionManager.RemoveConnectionCommand, false);
            KkCL(AddCommand, LkC6());
            tkgn(AddCommand, false);
            tkgn(ImportCommand, false);
            Buv();

            var selection = Selection;
            // With no selection, or when kkCw returns zero or less, only the tooltip step at the
            // end of the method runs.
            if (selection != null && kkCw(selection) > 0)
            {
                // Computed once and reused by whichever branch matches.
                var enabled = JkCA(Selection);

                if (Selection.IsConnection)
                    akC1(QvxApp.ConnectionManager, zkgf(Selection));

                // The branches are exclusive and tested in this order, so a selection that passes
                // pkCK never reaches the MkCJ or Fkgv checks.
                if (pkCK(Selection))
                {
                    tkgn(ImportCommand, enabled);
                    Tkgj(ImportCommand, string.Concat(Wj.SJ0.Q903(152380), AppResources.DatabaseText, Wj.SJ0.Q903(346)));
                    tkgn(AddCommand, true);
                    xkC7(AddCommand, rkCu(RkCh(eDatatypes.ProtoData), Wj.SJ0.Q903(346)));
                }
                else if (MkCJ(Selection))
                {
                    // Add is enabled only for a selection that is not cloud, FTP or file and when
                    // `enabled` is true. Example: a cloud selection gives false whatever `enabled`
                    // is.
                    var isLocal = !Selection.IsCloudOrFtpOrFile;
                    AddCommand.Enabled = isLocal & enabled;
                    xkC7(AddCommand, rkCu(RkCh(ekCD(Selection)), Wj.SJ0.Q903(346)));
                }
                else if (Fkgv(Selection))
                {
                    tkgn(AddCommand, enabled);
                    xkC7(AddCommand, rkCu(RkCh(Selection.CategorieDatatype), Wj.SJ0.Q903(346)));
                    // Here the tooltip is set on the property directly from three concatenated
                    // pieces. The Fkgv result of bkg4 goes through MkgM first.
                    ImportCommand.ToolTip = (string)ikCs(Wj.SJ0.Q903(152380), MkgM(bkg4(Selection)), Wj.SJ0.Q903(346));
                    ImportCommand.Enabled = enabled;
                }
                else
                {
                    // Fallback branch: only a VectorSegments selection changes Add, and it is
                    // labelled with the VectorLines datatype. Any other datatype keeps the
                    // baseline set above.
                    var datatype = ekCD(Selection);

                    if (datatype == eDatatypes.VectorSegments)
                    {
                        tkgn(AddCommand, enabled);
                        xkC7(AddCommand, rkCu(RkCh(eDatatypes.VectorLines), Wj.SJ0.Q903(346)));
                    }
                }
            }

            // Runs on every path, after the branches, so it sees AddCommand as they left it.
            Tkgj(AddCommand, JkCo(AddCommand));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDbWritableCommand_Click(object sender, EventArgs e)
        {
            // The writable and read-only handlers differ only in the string passed to pkC8.
            pkC8(Wj.SJ0.Q903(152086));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDbReadonlyCommand_Click(object sender, EventArgs e)
        {
            pkC8(Wj.SJ0.Q903(152142));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowAddMenu(object sender, EventArgs e)
        {
            // The menu is rebuilt on each open, so the collapse handler is attached to a new item
            // each time and never piles up on one item. Separators split adding connections, the
            // FTP server, removal and collapse.
            var cm = new ContextMenuEx();
            cm.Items.Add(QvxApp.ConnectionManager.AddFolderConnectionCommand.CreateMenuItem());
            cm.Items.Add(QvxApp.ConnectionManager.AddCloudConnectionCommand.CreateMenuItem());

            cm.Items.Add(QvxApp.ConnectionManager.AddFtpConnectionCommand.CreateMenuItem());
            cm.Items.Add(new SeparatorMenuItem());
            cm.Items.Add(QvxApp.ConnectionManager.FtpServerCommand.CreateMenuItem());

            cm.Items.Add(new SeparatorMenuItem());
            cm.Items.Add(QvxApp.ConnectionManager.RemoveConnectionCommand.CreateMenuItem());

            MenuItem menuItemCollapse = new ButtonMenuItem() { Text = AppResources.TextCollapseAll };
            menuItemCollapse.Click += MenuItemCollapse_Click;

            cm.Items.Add(new SeparatorMenuItem());
            cm.Items.Add(menuItemCollapse);

            // Unlike the import menu, this one is anchored to the sender cast to Button.
            cm.Show(sender as Button);
        }

        /// <summary>Click 'Add' button.</summary>
        /// <param name="sender">ETO-supplied callback argument. The mouse button object.</param>
        /// <param name="e">ETO-supplied callback argument. The mouse click event.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddCommand_Clicked(object sender, EventArgs e)
        {
            KuL(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuButtonPanelMode_Click(object sender, EventArgs e)
        {
            // Three panel-mode entries, each with the same allowed datatypes and explicitly
            // enabled. The first is set up with an object initializer, the others with the Set
            // methods.
            var m = new ContextMenuEx();

            var ic = new PopupMenuCommandEx(Normal_Click) { Text = Wj.SJ0.Q903(136820), Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(151904), 0, 2) };
            ic.SetAllowedDatatypes(Wj.Qjd.WriteableDbs);
            ic.Enabled = true;

            m.Items.Add(ic);

            var m2 = new PopupMenuCommandEx(DetailsOnly_Click);
            m2.SetText(Wj.SJ0.Q903(152198));
            m2.SetImage(IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(152236), 0, 2));
            m2.SetAllowedDatatypes(Wj.Qjd.WriteableDbs);
            m2.Enabled = true;
            m.Items.Add(m2);

            var ic2 = new PopupMenuCommandEx(ListDetails_Click);
            ic2.SetText(Wj.SJ0.Q903(152282));
            ic2.SetImage(IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(152326), 0, 2));
            ic2.SetAllowedDatatypes(Wj.Qjd.WriteableDbs);
            ic2.Enabled=true;
            m.Items.Add(ic2);


            // Anchored to the arrange-panels button, not to the sender.
            m.ShowItems(_arrangePanels.Button);

        }

        /// <summary>Click callback of 'display normal mode' command.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Normal_Click(object sender, EventArgs e)
        {
            
            ToPanelsMode(XplorerPanelsMode.Normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DetailsOnly_Click(object sender, EventArgs e)
        {
            // Each of the three panel-mode handlers maps one menu entry to one XplorerPanelsMode
            // value.
            ToPanelsMode(XplorerPanelsMode.DetailsOnly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ListDetails_Click(object sender, EventArgs e)
        {
            ToPanelsMode(XplorerPanelsMode.ListDetailsSideBySide);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ImportCommand_Clicked(object sender, EventArgs e)
        {
            // The Import button opens the import menu anchored at the same sender.
            ShowImportMenu(sender, e);
        } 

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsyncCommand2_Click(object sender, EventArgs en)
        {
            WuM(sender, en);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsyncCommand3_Click(object sender, EventArgs en)
        {
            Tut(sender, en);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ConnectedCheckCommand_Click(object sender, EventArgs en)
        {
            // Toggling the check command connects or disconnects the tree's selected item, using
            // the toggled state.
            ConnectSelectedItem();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsyncCommand1_Click(object sender, EventArgs en)
        {
            FuG(sender, en);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItemCollapse_Click(object sender, EventArgs e)
        {
            // Collapses the whole tree, not just the selected branch.
            this.TreeControl._tree.CollapseTree();
        }
    }
}
