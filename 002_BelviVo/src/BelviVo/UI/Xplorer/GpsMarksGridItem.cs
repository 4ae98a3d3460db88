/*
 * Shows marks stored on a GPS device as a browsable item that fetches them from the device on
 * demand when expanded or when its rows are requested. ReceiveMarks does the fetch, and
 * AddChildren and GetCursor call it before building anything. In tree mode the marks are saved
 * into a temporary database held on the device's provider, and its categories become child tables
 * or category rows. Otherwise each mark is wrapped directly as a grid row in _cursor. GetColumns
 * picks the columns to match the same mode.
 */
namespace BelviVo.UI.Xplorer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using static Database;
    using Icons;
    using Eto.Drawing;
    using Eto.Forms;
    using global::LanraVia;
    using LanraVia.Db;
    using LanraVia.Gps;

    public partial class GpsMarksGridItem : ListPresenterTreeItem
    {
        GpsDevice _device;
        List<Categorie> _cats;
        EnumsConsts.eDatatypes _dt;

        protected override Image Icon
        {
            get
            {
                return IconFactory.i16_SearchMarks;
            }
        }

        protected override async Task AddChildren()
        {
            try
            {
                // Skips while a fetch is running, so an expand during a receive does not start a
                // second one.
                if (Busy) return;

                await ReceiveMarks();

                // Children are rebuilt only after the fetch, from the categories it stored in
                // _cats.
                Children.Clear();

                foreach (var cat in _cats)
                {
                    Children.Add(new Table(new CatEx(cat, (ViewModel)((IGpsDataProvider)_device.Gps).DataAsTempViewmodel)));
                }
            }
            catch (Exception)
            {
            }
        }

        public async override Task<IEnumerable<object>> GetCursor(ReportProgressDelegate rp, CancellationToken ct)
        {
            if (Busy) return null;

            await ReceiveMarks();

            if (CanHaveTreeChildren)
            {
                // _cats stays null when no fetch has filled it, for example when the device
                // returned no marks.
                if (_cats == null) return null;

                _cursor = new ObservableCollection<object>(_cats.Select(CreateCatItem));
            }

            return _cursor;
        }

        async Task ReceiveMarks()
        {
            if (!QvxApp.AccountManager.IsAllowed(Wj.Qjd.GpsSendReceive))
                return;

            var provider = (IGpsDataProvider)_device.Gps;
            // Returns when data is already held, in the temp viewmodel or in _cursor, or when a
            // fetch is in progress.
            if (provider.DataAsTempViewmodel != null || Busy || _cursor != null)
                return;

            try
            {
                Busy = true;

                if (_cats != null)
                    _cats.Clear();

                var marks = await ((IExternalDataProvider)_device.Gps).Receive();

                if (marks != null && marks.Count > 0)
                {
                    if (CanHaveTreeChildren)
                    {
                        var source = ((FileItem)_device).Source;
                        // The temp viewmodel is stored on the provider so that CreateCatItem,
                        // AddChildren and later calls reuse it instead of fetching again.
                        provider.DataAsTempViewmodel = QvxApp.DatabaseFactory.CreateSaveTempDb(source, marks);
                        MarkEx.Viewmodel = (ViewModel)provider.DataAsTempViewmodel;
                        _cats = provider.DataAsTempViewmodel.GetCategories(false).ToList();
                    }
                    else
                    {
                        _cursor = new ObservableCollection<object>(marks.Select(mark => new ListPresenterGridItem((IMark)mark.Mark)));
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
            }

            // Reached after a successful receive and after a handled error alike, so the item can
            // be fetched again.
            Busy = false;
        }

        CatListItem CreateCatItem(Categorie cat)
        {
            return new CatListItem(cat, (ViewModel)((IGpsDataProvider)_device.Gps).DataAsTempViewmodel);
        }

        public override List<GridColumn> GetColumns()
        {
            _columns = new List<GridColumn>();

            if (this.CanHaveTreeChildren)
            {
                _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
                _columns.Add(PresenterExtensions.GetColumn(Localize.ccm.Tags_jk, Localize.tagsHeadLine.tags__, Format_tags));
                return _columns;
            }

            // In flat mode the columns come from the data type; with NONE the list stays empty.
            if (_dt != EnumsConsts.eDatatypes.NONE)
            {
                _columns = ListColumns.GetGridcolumns(this._dt);
            }
            return _columns;
        }

        /// <summary>
        /// The tags of a category, a list of them comma separated.
        /// </summary>
        static string Format_tags(object tags)
        {
            // A list such as ["a", "b"] becomes "a, b"; any other value uses ToString, and null
            // stays null.
            return tags is IEnumerable<string> list ? string.Join(", ", list) : tags?.ToString();
        }
    }
}
