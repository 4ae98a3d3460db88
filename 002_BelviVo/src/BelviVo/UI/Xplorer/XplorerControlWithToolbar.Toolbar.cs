using System;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The small forwarding helpers the toolbar code calls.
    /// </summary>
    public partial class XplorerControlWithToolbar
    {
        private static void Wkgt(ListPresenterTreeItem item, bool? connected) => item.Connected = connected == true;

        private static void tkgn(StatusButtonEx command, bool enabled) => command.Enabled = enabled;

        private static void tkgn(Command command, bool enabled) => command.Enabled = enabled;

        private static void KkCL(StatusButtonEx command, string text) => command.Text = text;

        /// <summary>
        /// The add button's text when nothing is selected.
        /// </summary>
        private static string LkC6() => LanraVia.Localization.AppResources.AppBarNewText;

        private void Buv() => UpdateButtonText();

        private static int kkCw(Selection selection) => selection.Count;

        private static bool JkCA(Selection selection) => selection.IsWritable;

        private static void akC1(BelviVo.Database.ConnectionManager manager, bool removable) => manager.RemoveConnectionCommand.Enabled = removable;

        private static bool zkgf(Selection selection) => selection.IsConnection && !selection.IsInternalLayer;

        private static bool pkCK(Selection selection) => selection.IsFolders;

        private static void Tkgj(StatusButtonEx command, string toolTip) => command.ToolTip = toolTip;

        private static void xkC7(StatusButtonEx command, string text) => command.Text = text;

        private static string rkCu(string a, string b) => a + b;

        private static string RkCh(eDatatypes datatype) => DbHelper.DatatypeToString(datatype);

        private static bool MkCJ(Selection selection) => selection.IsDbs;

        private static eDatatypes ekCD(Selection selection) => selection.Datatype;

        private static bool Fkgv(Selection selection) => selection.IsCategories;

        private static object ikCs(string a, string b, string c) => string.Concat(a, b, c);

        private static string MkgM(eDatatypes datatype) => DbHelper.DatatypeToString(datatype);

        private static eDatatypes bkg4(Selection selection) => selection.CategorieDatatype;

        private static string JkCo(StatusButtonEx command) => command.Text;

        /// <summary>
        /// Makes the selected database files writable or read-only; mode is the text of the
        /// command that asked for it.
        /// </summary>
        private void pkC8(string mode)
        {
            foreach (var m in Selection)
                (m as FileEx)?.SetReadonly(mode != Wj.SJ0.Q903(152086));
            UpdateToolbar();
        }

        private void KuL(object sender, EventArgs e) => AddNewMark();

        private void FuG(object sender, EventArgs e) => SetDefaultTableAsync();

        private async void WuM(object sender, EventArgs e) => await RefreshListAsync();

        private async void Tut(object sender, EventArgs e) => await SelectParentInTreeAndListAsync(Selection);
    }
}
