/*
 * Shows one database file as a tree node whose children and grid rows are its categories.
 * Viewmodel opens the database on first use and keeps it on MarkEx. GetCursor runs MjH on a
 * background task once to build the category rows, filtered by QueryFilter, ordered by the sort
 * column and limited to three datatypes on versions without DatatypesEx. AddChildren turns those
 * rows into Table children and sorts them by InternalSortName.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;

namespace BelviVo.UI.Xplorer
{
    public partial class Database : ListPresenterTreeItem, ITreeItemsSort
    {

        protected override Image Icon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Access denied wins when an opened viewmodel reports CantUse; otherwise the state
                // follows Expanded. Only standard databases pass a non-empty third argument.
                return GridImages.GetFileItemImage(((MarkEx.Viewmodel != null && MarkEx.Viewmodel.CantUse) ? DbItemState.AccessDenied : (this.Expanded ? DbItemState.Open : DbItemState.Close)),
                                              _fileItem,
                                              _fileItem.IsStandardDb ? Wj.SJ0.Q903(149274) : "");
            }
        }

        private FileItem _fileItem;
        string ITreeItemsSort.InternalSortName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Standard databases get a shared prefix, so they group together when names are
                // compared.
                return (_fileItem.IsStandardDb ? Wj.SJ0.Q903(151644) : "") + _fileItem.Name;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async Task AddChildren()
        {
            try
            {
                // Clearing first stops a repeated expansion from adding the same children twice.
                Children.Clear();
                // Rows come from the cached cursor, and each child gets a new CatEx bound to this
                // database's Viewmodel.
                foreach (ListPresenterGridItem item in await GetCursor(null, System.Threading.CancellationToken.None))
                    Children.Add(new Table(new CatEx(item.Mark as Categorie, Viewmodel)));
                // The comparison uses the current culture and ignores case, so "orders" and
                // "Orders" sort as equal.
                Children.Sort((x, y) => string.Compare((x as ITreeItemsSort).InternalSortName, (y as ITreeItemsSort).InternalSortName, StringComparison.CurrentCultureIgnoreCase));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// get or creates a MarkEx
        /// lazy
        /// </summary>
        public override ViewModel Viewmodel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The database is reopened when it was never opened or has been disposed, and the
                // file's ReadOnly property carries over.
                if (MarkEx.Viewmodel == null || MarkEx.Viewmodel.IsDisposed )
                    MarkEx.Viewmodel = QvxApp.DatabaseFactory.OpenDatabase(_fileItem.Source, _fileItem.Properties.ReadOnly, EnumsConsts.eDatatypes.Default, true);
 
                return MarkEx.Viewmodel;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate progress, System.Threading.CancellationToken ct)
        {
            // The cursor is built only once. Later filter or sort changes show up only after
            // _cursor is reset, and a failed build leaves it null so the next call tries again.
            if (_cursor == null)
                await Task.Run(() => MjH());
            return _cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<GridColumn> GetColumns()
        {
            // Each call replaces _columns with a new list holding the icon-and-name column and one
            // text column.
            _columns = new List<GridColumn>();

            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(new GridColumn { HeaderText = Wj.SJ0.Q903(147578), DataCell = new TextBoxCell(Wj.SJ0.Q903(147606)), HeaderToolTip = Wj.SJ0.Q903(147628) });

            return _columns;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MjH()
        {

            try
            {

                IEnumerable<Categorie> cats = (Viewmodel as ViewModel)?.GetCategories(true);
                if ((!String.IsNullOrEmpty(QueryFilter)))
                {

                    // This is a case-insensitive substring match, so the filter "inv" keeps
                    // "Invoices".
                    cats = cats.Where(co => co.Name.ContainsCaseInvariant(QueryFilter));
                }

                if ((_sortColumn != null))
                    cats = _sortColumn.OrderBySource(cats);

                if (!QvxApp.ActualVersion.DatatypesEx())
                {
                    // When DatatypesEx is false, only DbFile, Excel and Pdf categories are listed.
                    List<EnumsConsts.eDatatypes> allowedDatatypes = (new List<EnumsConsts.eDatatypes>() { EnumsConsts.eDatatypes.DbFile, EnumsConsts.eDatatypes.Excel, EnumsConsts.eDatatypes.Pdf });
                    bool isAllowed(Categorie m) => allowedDatatypes.Contains(m.Datatype);
                    cats = cats.Where(isAllowed);
                }

                var items = cats.Select(a => new CatListItem(a, Viewmodel));
                // Any exception above leaves _cursor unassigned.
                _cursor = new ObservableCollection<object>(items);
            }
            catch (Exception)
            {
            }

        }
    }
}
