/*
 * Provides a horizontal control with a label, a button showing the chosen symbol's image, and the
 * symbol's full name; clicking the button opens a modal dialog for choosing a symbol from a symbol
 * set. The dialog holds a symbol-set picker, a filter box and a list. Changing the set loads its
 * items on a background task and then fills the list on the UI thread; filtering or sorting
 * refills the list from those cached items. Confirming the dialog stores the selected item's icon
 * path in Value and raises OnNewValue. A "(multiple)" marker value stands for differing inputs
 * given to SetMultiValue.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI
{
    public class SymbolPicker : StackLayout
    {
        private Label label;

        private Button _symbolButton;
        private Label _symbolName;
        private string _symbol;
        private int _symbolHeight;
        /// <summary>
        /// Static, so every picker instance shares the last loaded set; LoadGridItems reads it, and
        /// the dialog falls back to it when Value's own set cannot be found.
        /// </summary>
        private static SymbolSet _currentSymbolSet;
        private ListPresenter _list;
        private LabelTextbox _filter;
        /// <summary>
        /// Cache from the last LoadGridItems run; FillList only filters, sorts and wraps these, so
        /// it depends on a load having completed first.
        /// </summary>
        private IEnumerable<SymbolGridItem> _symbolGridItems;
        private ReportProgressControl progress2;
        private OptionPicker<SymbolSet> picker;
        private IconButton symbolsetoptions;
        private DialogEx dialog;
        private string _multi;
        public event ValueChangedDelegate OnNewValue;
        public delegate void ValueChangedDelegate(Control sender);

        public SymbolPicker(int labelWidth = 0, int symbolHeight = 24)
        {
            // Marker for mixed values, compared against Value in the setter and in HasValue.
            _multi = "(multiple)";
            _symbolHeight = symbolHeight;
            label = new Label { Text = AppResources.Sign };
            if (labelWidth > 0)
            {
                label.Width = labelWidth;
            }

            _symbolButton = new IconButton { Width = _symbolHeight, Height = _symbolHeight };
            _symbolButton.Click += SymbolButton_Clicked;
            _symbolName = new Label();

            Padding = 0;
            Spacing = 6;
            this.Orientation = Orientation.Horizontal;
            this.VerticalContentAlignment = VerticalAlignment.Center;

            Items.Add(label);
            Items.Add(_symbolButton);
            Items.Add(_symbolName);
        }

        public string Value
        {
            get
            {
                return _symbol;
            }

            set
            {
                var val = value;
                string text = "";

                // The marker and empty values get no image; any other value is rendered as a
                // MarkStyle with a hidden flag.
                _symbolButton.Image = val == _multi || string.IsNullOrEmpty(val)
                    ? null
                    : QvxApp.StyleFactory.GetBitmap(new MarkStyle { Symbol = val, Flagstyle = MarkStyle.FlagStyle.Hidden });

                if (_symbolButton.Image != null)
                {
                    var aspect = (float)_symbolButton.Image.Width / _symbolButton.Image.Height;

                    // Width follows the image's aspect ratio at a fixed height, e.g. a 48x24 image
                    // with height 24 gives aspect 2 and a 48x24 button.
                    _symbolButton.Size = new Size((int)(_symbolHeight * aspect), _symbolHeight);
                }

                _symbol = val;
                // Placeholder shown until the background lookup below returns the full name.
                _symbolName.Text = "...";

                // The name lookup runs off the UI thread; values of 100 or more characters skip
                // the lookup and keep "...".
                Task.Run(() =>
                {
                    if (val == _multi)
                        text = _multi;
                    else if (val.Length < 100)
                        text = QvxApp.StyleFactory.FindSymbolFullName(val);
                    else
                        text = "...";
                }).ContinueWith(t =>
                {
                    // The label is written through Application.Instance.Invoke because Eto
                    // controls must be changed on the UI thread.
                    return Application.Instance.Invoke(() =>
                    {
                        _symbolName.Text = text;
                        return text;
                    });
                });
            }
        }

        public bool HasValue
        {
            // True for an empty or null value as well; only the marker counts as no value.
            get { return Value != _multi; }
        }

        private void FillList(GridColumn column = null)
        {
            // With no column given, sorting uses column 1, the Name column added second in
            // SymbolButton_Clicked.
            if (column == null)
                column = _list.GetColumn(1);

            // Get symbol list from current symbolset
            var symbols = _symbolGridItems.Select(s => s.Symbol);
            // An empty filter shows all symbols; otherwise the trimmed text is matched
            // case-insensitively against each symbol name.
            if (!string.IsNullOrEmpty(_filter.Text)) symbols = symbols.Where(s =>
                                                        s.Name.ContainsCaseInvariant(_filter.Text.Trim()) );

            if (column != null)
                symbols = (column as PresenterExtensions.PresenterGridColumn).OrderBySource<Symbol>(symbols);

            if (symbols != null)
                _list.DataStore = new TreeGridItemCollection(symbols.Select(ToGridItem));
            SelectCurrentSymbol();
        }
        /// <summary>
        /// Selects and scrolls to the first row whose symbol matches Value under the picker's
        /// current set, then refreshes the buttons whether or not a row matched.
        /// </summary>
        private void SelectCurrentSymbol()
        {
            // Mark up currently used symbol
            var symbolset = picker.SelectedItem;
            for (int n = 0; n < _list.DataStore.Count; ++n)
            {
                var didx = _list.DataStore[n] as SymbolGridItem;
                if (symbolset.MatchWithSymbol(didx.Symbol, Value))
                {
                    _list.Focus();
                    _list.SelectRow(n);
                    _list.ScrollToRow(n);
                    break;
                }
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var symbolset = picker.SelectedItem;

            symbolsetoptions.Enabled = symbolset!= null && symbolset.HasOptions;

            // The dialog's confirm button needs both a chosen set and a selected row.
            dialog.DefaultButton.Enabled = symbolset != null && _list.SelectedItem != null;
        }

        /// <summary>
        /// Stores the picker's choice in the shared static field, shows the file column only for
        /// folder-based sets, then loads items in the background behind a progress indicator.
        /// </summary>
        private void LoadSymbolSet()
        {
            _currentSymbolSet = picker.SelectedItem;
            symbolsetoptions.Enabled = _currentSymbolSet.HasOptions;

            (_list.Columns)[2].Visible = _currentSymbolSet is FolderSymbolSet;
            _list.Clear();
            progress2.ReportProgress("", eReportStatus.Show, 0);

            Task.Run(LoadGridItems).ContinueWith(a =>
            {
                Application.Instance.Invoke(() =>
                {
                    FillList(null);
                    progress2.ReportProgress("", eReportStatus.Hide, 0);
                });
            });
        }
        /// <summary>
        /// Copies each chosen file into QvxApp.SymbolsDir under its own file name, then refreshes
        /// the selected set and reloads it so the new symbols appear.
        /// </summary>
        private void ImportSymbols()
        {
            var files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportIcons, AppResources.SelectFileTitle, null, this);
            if (files != null)
            {
                foreach (var source in files)
                {
                    var dest = Path.Combine(QvxApp.SymbolsDir, Path.GetFileName(source));
                    QvxApp.FileOperations.CopyFile(source, dest, false, false);
                }

                picker.SelectedItem.Refresh();
                LoadSymbolSet();
            }
        }
        /// <summary>
        /// Builds the whole dialog anew on every click, replacing _list, _filter, picker and the
        /// other dialog fields that the helper methods use.
        /// </summary>
        private async void SymbolButton_Clicked(object sender, EventArgs e)
        {
            // The sort callback passes the clicked column into FillList.
            _list = new ListPresenter(SelectionCreator.None, null, null, false, false, false, column => FillList(column), null);
            _list.Columns.Add(PresenterExtensions.IconColumn);
            _list.Columns.Add(PresenterExtensions.MarkStatusColumn("Name", "Name", "Name", TextAlignment.Left, false, 0, false));
            _list.Columns.Add(PresenterExtensions.MarkStatusColumn("0", AppResources.MenuFile, AppResources.Localfile, TextAlignment.Left, false, 0, false));
            _list.SelectedItemChanged += (s5, e5) => UpdateButtons();

            // One shared label width keeps the filter and picker rows aligned.
            int labelWidth = 90;
            _filter = new LabelTextbox(AppResources.Filter, "", labelWidth, 0, false, true, "");
            _filter.OnNewValue += s => FillList(null);

            picker = new OptionPicker<SymbolSet>("Symbol set", labelWidth, 0, 0);
            // Labels and values come from the same SymbolSets sequence, so their positions match.
            picker.ValueLabels = QvxApp.StyleFactory.SymbolSets.Select(s => s.Name).ToList();
            picker.Values = QvxApp.StyleFactory.SymbolSets;
            picker.OnNewValue += s2 => LoadSymbolSet();

            symbolsetoptions = new IconButton
            {
                Image = IconFactory.GetToolbarDynamicIcon("icons/magnifier.svg", 0, 2),
                Size = EtoHelper.ButtomImageSize
            };
            // The options menu offers importing files into the symbols folder and reloading the
            // current set.
            symbolsetoptions.Click += (s1, e1) =>
            {
                var items = new List<MenuItem>();
                items.Add(new PopupMenuCommandEx((s3, e3) => ImportSymbols()) { Text = AppResources.PromptImportFile });
                items.Add(new SeparatorMenuItem());
                items.Add(new PopupMenuCommandEx((s3, e3) =>
                {
                    picker.SelectedItem.Refresh();
                    LoadSymbolSet();
                }) { Text = AppResources.TextRefresh });

                var menu = new ContextMenuEx();
                menu.Items.AddRange(items);
                menu.ShowItems();
            };

            progress2 = new ReportProgressControl(false, false, false);

            var filterRow = StandardLayouts.CenterVertical(new object[] { _filter, null, progress2 });
            var pickerRow = StandardLayouts.CenterVertical(new object[] { new StackLayoutItem(picker, true), symbolsetoptions });

            var layout = new StackLayout
            {
                Orientation = Orientation.Vertical,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Padding = 6,
                Spacing = 6,
                Items =
                {
                    pickerRow,
                    filterRow,
                    new StackLayoutItem(_list, true)
                }
            };

            dialog = new DialogEx(AppResources.Sign, AppResources.ChooseNewSymbol, layout, AppResources.TextCancel, () =>
            {
                // With no row selected the dialog closes without changing Value or raising
                // OnNewValue.
                var item = _list.SelectedItem as SymbolGridItem;
                if (item == null)
                    return;
                Value = item.Iconpath;
                OnNewValue?.Invoke(this);
            }, true, true, false)
            { Size = new Size(300, 500) };
            dialog.OnlyCloseButton();

            // One-shot timer, stopped on its first tick, that runs after the dialog opens: it
            // picks the set containing the current Value, or else the last used set.
            var timer = new UITimer { Interval = 0.5 };
            timer.Elapsed += (s3, e3) =>
            {
                timer.Stop();
                SymbolSet symbolSet;
                Symbol symbol;
                QvxApp.StyleFactory.TryFindSymbolSet(Value, out symbolSet, out symbol);
                picker.SelectedItem = symbolSet ?? _currentSymbolSet;
                UpdateButtons();
            };
            timer.Start();

            // The method returns only after the modal dialog closes.
            await dialog.ShowModalAsync();
        }

        public override bool Enabled
        {
            get
            {
                // The getter reports the label's state only, while the setter changes all three
                // controls.
                return label.Enabled;
            }
            set
            {
                if (label != null)
                    label.Enabled = value;

                _symbolButton.Enabled = value;

                _symbolName.Enabled = value;
            }
        }

        /// <summary>
        /// Leaves Value at the common non-null entry, or the marker once any entry differs; e.g.
        /// ["a","a"] gives "a", ["a","b"] gives "(multiple)", [null,"a"] gives "(multiple)" because
        /// Value is still "" when "a" is compared, and an empty list gives "".
        /// </summary>
        public void SetMultiValue(List<string> values)
        {
            // Starting from "" clears the previous image and name before the comparisons.
            Value = "";

            for (int n = 0; n < values.Count; n++)
            {
                if (values[n] == null)
                    continue;

                if (n == 0)
                {
                    Value = values[n];
                }
                else if (Value != values[n])
                {
                    Value = _multi;
                    return;
                }
            }
        }

        private SymbolGridItem ToGridItem(Symbol a)
        {
            return new SymbolGridItem(a, _symbolHeight);
        }

        /// <summary>
        /// Runs on a background task; ToList renders every icon here, not lazily later on the UI
        /// thread.
        /// </summary>
        private void LoadGridItems()
        {
            var allSymbols = _currentSymbolSet.Symbols.Select(ToListItem).ToList();
            _symbolGridItems = allSymbols;
        }
        private SymbolGridItem ToListItem(Symbol a)
        {
            return new SymbolGridItem(a, _symbolHeight);
        }

        /// <summary>
        /// One list row per symbol; it holds the symbol, its path from Rootfolder.ToQvmPath, and an
        /// icon rendered once in the constructor.
        /// </summary>
        internal class SymbolGridItem : ListPresenterItem
        {
            private Image _icon;

            public SymbolGridItem(Symbol symbol, int size) : base(null)
            {
                Symbol = symbol;
                Iconpath = Rootfolder.ToQvmPath(symbol.Resource);
                // Name reads through Symbol, so Symbol must be assigned before this waypoint is
                // built.
                var waypoint = new Waypoint
                {
                    Name = Name,
                    Symbol = Iconpath,
                    Size1 = 100
                };
                _icon = QvxApp.StyleFactory.GetBitmap(waypoint, size, "");
            }

            public Symbol Symbol { get; private set; }

            public string Name
            {
                get { return Symbol.Name; }
            }

            /// <summary>
            /// This path becomes the picker's Value when the row is confirmed.
            /// </summary>
            public string Iconpath { get; private set; }

            protected override Image Icon
            {
                get { return _icon; }
            }
        }
    }
}
