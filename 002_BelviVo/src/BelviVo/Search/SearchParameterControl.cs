/*
 * Builds an Eto.Forms search panel of What, Where, Filter and category pickers, a radius stepper,
 * a search text box and a search button, and converts between it and a SearchParameter. The
 * constructor keeps the caller's parameter as defaults, creates the controls, then applies the
 * parameter through the Parameter setter, which needs every picker, the text box and the stepper
 * to exist. Picker events drive the view: What refills the Where and Filter lists, Where loads
 * online-portal categories, Filter toggles the radius. Reading Parameter builds a new or preset
 * SearchParameter and carries over the Deleted flag from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Portal;
using LanraVia.Search;
using BelviVo.UI;
using BelviVo.UI.Icons;

namespace BelviVo.Search
{
    public partial class SearchParameterControl
    {
        /// <summary>
        /// Pickers wired in CreateElements to the onXxxChanged handlers further down.
        /// </summary>
        OptionPicker<SearchParameter.eWhat> _pickWhat;
        OptionPicker<SearchParameter.eWhere> _pickWhere;
        FlagsPicker<SearchParameter.eFilter> _pickFilter;
        OptionPicker<Category> _pickCategorie;
        OptionPicker<Category> _pickCategorie2;
        ExpanderEx _expander;
        LabelNumericStepper _radius;


        /// <summary>
        /// Source of TextToSearch; its placeholder carries the summary from getFilterTitle.
        /// </summary>
        internal TextBox _searchterm;

        /// <summary>
        /// The KeyUp handler of the text box clicks it from code.
        /// </summary>
        internal Button _searchButton;

        Control _extraButton;

        /// <summary>
        /// The parameter passed at construction; its visibility flags gate the refilled pickers,
        /// and its Deleted flag is copied into every parameter the getter returns.
        /// </summary>
        SearchParameter _defaultvalues;

        /// <summary>
        /// Only CreateSearchHistory assigns it, so the history methods depend on that call.
        /// </summary>
        ComboBox _combo;

        /// <summary>
        /// The root TableLayout, set when CreateElements finishes.
        /// </summary>
        public Eto.Forms.Control UiControl { get; private set; }

        /// <summary>
        /// Builds the whole panel immediately; extraButton is placed beside the search button.
        /// </summary>
        public SearchParameterControl(SearchParameter param, Control extraButton)
        {
            _extraButton = extraButton;
            CreateElements(param);
        }

        public void ClearText()
        {
            _searchterm.Text = "";
        }


        public SearchParameter Parameter
        {
            set
            {
                // Writes Places into the passed object when What is None, changing the caller's
                // instance as well.
                if (value.What == SearchParameter.eWhat.None)
                {
                    value.What = SearchParameter.eWhat.Places;
                }
                _pickWhat.SetSelectedItem(value.What);
                _pickWhere.SetSelectedItem(value.Where);
                _pickFilter.Value = value.Filter;
                _pickCategorie.SetSelectedItem(value.Category);
                _pickCategorie2.SetSelectedItem(value.Category2);

                _searchterm.Text = value.TextToSearch;
                // Metres become kilometres with three decimals, for example 1234 m shows as 1.234.
                _radius.Value = Math.Round(value.RadiusMeter / 1000F, 3);

                // The header text and radius state depend on the new selections, so they come
                // last.
                updateExpanderHeader();
                updateRadius();
            }

            get
            {
                SearchParameter param;
                // For Places and MyData the other pickers are ignored, and the matching preset is
                // used as the base.
                if (_pickWhat.SelectedItem == SearchParameter.eWhat.Places)
                {
                    param = SearchParameter.PlacesSmartSearch;
                }
                else if (_pickWhat.SelectedItem == SearchParameter.eWhat.MyData)
                {
                    param = SearchParameter.MyDataSmartSearch;
                }
                else if (_pickFilter.Value == SearchParameter.eFilter.BestPlacesInView)
                {
                    // BestPlacesInView takes only What and Filter; everything else stays as in a
                    // new SearchParameter.
                    param = new SearchParameter();
                    param.What = _pickWhat.SelectedItem;
                    param.Filter = _pickFilter.Value;
                }
                else
                {
                    param = new SearchParameter();
                    param.What = _pickWhat.SelectedItem;
                    param.Where = _pickWhere.SelectedItem;
                    param.Filter = _pickFilter.Value;
                    param.Category = _pickCategorie.SelectedItem;
                    param.Category2 = _pickCategorie2.SelectedItem;

                    // Kilometres are turned back into metres, with the int cast cutting off any
                    // fraction: 2.5 gives 2500.
                    param.RadiusMeter = (int)(_radius.Value * 1000);
                }
                // After this, any Deleted flag in the defaults is OR-ed into the result on every
                // branch. For example, defaults with Deleted and a picked BestPlacesInView give
                // BestPlacesInView plus Deleted.
                param.TextToSearch = _searchterm.Text;
                // The trash bin's search stays one whatever the pickers give.
                param.Filter |= _defaultvalues.Filter & SearchParameter.eFilter.Deleted;

                // A nested SecondTry gets the same search text.
                if(param.SecondTry != null)
                {
                    param.SecondTry.TextToSearch = param.TextToSearch;
                }
                
                return param;
            }
        }

        /// <summary>
        /// param becomes _defaultvalues; every handler is attached before the Parameter setter runs
        /// at the end.
        /// </summary>
        void CreateElements(SearchParameter param)
        {
            var layout = new TableLayout { Spacing = new Eto.Drawing.Size(3, 3), Padding = new Padding(6, 6, 0, 0) };

            var labelWidth = 50;

            _defaultvalues = param;

            // The three main pickers take their option lists and visibility from the defaults.
            _pickWhat = new OptionPicker<SearchParameter.eWhat>(AppResources.FindWhat, labelWidth, 130, 0) { Values = param.WhatPickerOptions }.Apply(z => z.Visible = param.WhatPickerOptionsVisible).Apply(x => x.Padding = new Padding(3));
            _pickWhat.OnNewValue += onWhatChanged;

            _pickWhere = new OptionPicker<SearchParameter.eWhere>(AppResources.FindWhere, labelWidth, 130, 0) { Values = param.WherePickerOptions }.Apply(z => z.Visible = param.WherePickerOptionsVisible).Apply(x => x.Padding = new Padding(3));
            _pickWhere.OnNewValue += onWhereChanged;

            _pickFilter = new FlagsPicker<SearchParameter.eFilter>(Wj.SJ0.Q903(133740), labelWidth, 130) { Values = param.FilterPickerOptions }.Apply(z => z.Visible = param.FilterPickerOptionsVisible).Apply(x => x.Padding = new Padding(3));
            _pickFilter.OnNewValue += onFilterChanged;

            // The category pickers start hidden; only onWhereChanged fills and shows them.
            _pickCategorie = new OptionPicker<Category>(AppResources.TextCategorie, labelWidth, 130, 0).Apply(z => z.Visible = false).Apply(x => x.Padding = new Padding(3));
            _pickCategorie.OnNewValue += onCategoryChanged;

            _pickCategorie2 = new OptionPicker<Category>("", labelWidth, 130, 0).Apply(z => z.Visible = false).Apply(x => x.Padding = new Padding(3));
            _pickCategorie2.OnNewValue += onCategory2Changed;

            _searchterm = new TextBox { Width = 180 }.Apply(z => z.Visible = param.TextToSearchVisible);

            var searchButton = new QvContext.IFu
            {
                Style = Wj.SJ0.Q903(133756),
                ToolTip = AppResources.TextSearch,
                Image = (Image)IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(134520), 0, 2)
            };
            ((Control)searchButton).Size = EtoHelper.ButtomImageSize;
            _searchButton = searchButton;

            _searchterm.Focus();

            // Enter searches at once. Any other key searches when the text length has reached
            // AutoStartSearchCharacters, and repeats on each further key release. With a setting
            // of 2, "ab" starts a search; 0 or less disables this.
            _searchterm.KeyUp += (sender, e) =>
            {
                if (e.Key == Keys.Enter)
                {
                    _searchButton.PerformClick();
                    return;
                }


                int len = QvxApp.Settings.Search.AutoStartSearchCharacters;
                if (len <= 0)
                    return;

                if (_searchterm.Text.Length >= len)
                {
                    _searchButton.PerformClick();
                }

            };

            // The radius is given in kilometres; the setter call below replaces it with the
            // rounded value.
            _radius = new LabelNumericStepper(Wj.SJ0.Q903(134532), param.RadiusMeter / 1000F, 0, 1000, 1, labelWidth, 50, Wj.SJ0.Q903(134548), 1, null);

            if (param != null)
            {
                // Initial values come through the same setter used later, after every control it
                // needs has been created.
                Parameter = param;
            }

            // The options pickers and the radius stepper are grouped in a collapsible expander.
            var expander = new ExpanderEx(Wj.SJ0.Q903(134556), false, true)
            {
                Header = new Label { Text = AppResources.FindOptions },
                Content = StandardLayouts.VerticalMargin(new object[]
                {
                    new Padding(0),
                    0,
                    _pickWhat,
                    _pickWhere,
                    _pickCategorie,
                    _pickCategorie2,
                    new StackLayoutItem(_pickFilter, true),
                    _radius,
                })
            };

            layout.Rows.Add(expander);
            // The second row holds the search box, the search button and the extra control.
            layout.Rows.Add(StandardLayouts.CenterVertical(new Object[] { new Padding(0), StandardLayouts.ToBottomCenter(_searchterm), _searchButton, _extraButton, Colors.Yellow }));
            UiControl = layout;
        }

        #region Textsuche

        /// <summary>
        /// Makes an auto-complete combo box from the saved search history, wrapped in a horizontal
        /// StackLayout.
        /// </summary>
        public StackLayout CreateSearchHistory()
        {
            _combo = new ComboBox() { AutoComplete = true, ToolTip = AppResources.TextSearch };
            _combo.Width = 200;

            // When the saved history is empty at the moment the list opens, the combo items are
            // cleared too.
            _combo.DropDownOpening += (sender, e) =>
            {
                if (((QvxApp.Settings.Search as BelviVo.Settings.SearchSettings).SearchHistory.Count == 0))
                    _combo.Items.Clear();
            };

            foreach (var s in QvxApp.Settings.Search.SearchHistory)
            {
                _combo.Items.Add(s);
            }

            StackLayout stackLayout;
            stackLayout = new StackLayout()
            {
                Padding = new Padding(0),
                Spacing = 0,
                Orientation = Orientation.Horizontal,
                VerticalContentAlignment = VerticalAlignment.Top
            };

            stackLayout.Items.Add(_combo);

            return stackLayout;
        }

        private void ClearSearchouseText()
        {
            _combo.Text = "";
        }


        /// <summary>
        /// Inserts a term at the top and rewrites the saved history from the combo list, newest
        /// first; null or empty input is ignored.
        /// </summary>
        private void AddSearchHistory(string p)
        {
            if (string.IsNullOrEmpty(p))
                return;

            // No insert happens when ContainsCaseInvariant matches the term against any existing
            // entry's text.
            foreach (var item in _combo.Items)
            {
                if (item.Text.ContainsCaseInvariant(p))
                    return;
            }

            _combo.Items.Insert(0, new ListItem { Text = p });

            // The settings list is cleared and refilled, so it always mirrors the combo order.
            var history = (QvxApp.Settings.Search as BelviVo.Settings.SearchSettings).SearchHistory;
            history.Clear();
            foreach (var item in _combo.Items)
            {
                history.Add(item.Text);
            }
        }

        #endregion

        #region viewlogic

        /// <summary>
        /// Portal-backed Where values show the portal's categories, plus a second picker labelled
        /// Label2 when Categories2 exists.
        /// </summary>
        private void onWhereChanged(SearchParameter.eWhere where)
        {
            var onlinePortal = SearchParameter.GetIOnlinePortal(where);

            if (onlinePortal != null)
            {
                var packCategories = onlinePortal.Categories;
                // An entry whose Label is empty is shown by its Key.
                _pickCategorie.ValueLabels = packCategories.Select(c => string.IsNullOrEmpty(c.Label) ? c.Key : c.Label).ToList();
                _pickCategorie.Values = packCategories;
                // Preselects the first category, which is null for an empty list.
                _pickCategorie.SelectedItem = packCategories.FirstOrDefault();
                _pickCategorie.Visible = true;

                var categs = onlinePortal.Categories2;
                if (categs != null)
                {
                    _pickCategorie2.SetLabel(onlinePortal.Label2);
                    _pickCategorie2.ValueLabels = categs.Select(c => string.IsNullOrEmpty(c.Label) ? c.Key : c.Label).ToList();
                    _pickCategorie2.Values = categs;
                    _pickCategorie2.SelectedItem = categs.FirstOrDefault();
                    _pickCategorie2.Visible = true;
                }
                else
                {
                    _pickCategorie2.Visible = false;
                }
            }
            else
            {
                // No portal: both category pickers are hidden and their lists emptied.
                _pickCategorie.Visible = false;
                _pickCategorie.Values = new List<Category>();

                _pickCategorie2.Visible = false;
                _pickCategorie2.Values = new List<Category>();
            }

            // Keeps the placeholder and the Where tooltip in step with the new choice.
            _searchterm.PlaceholderText = getFilterTitle();
            UpdateWhereToolTip();
        }

        /// <summary>
        /// Uses the name from MultiSearchControl for the current table or database, with a fixed
        /// text when it is null; other Where values get no tooltip.
        /// </summary>
        internal void UpdateWhereToolTip()
        {
            if (_pickWhere.SelectedItem == SearchParameter.eWhere.CurrentTable)
            {
                _pickWhere.ToolTip = MultiSearchControl._currTableName ?? Wj.SJ0.Q903(134588);
            }
            else if (_pickWhere.SelectedItem == SearchParameter.eWhere.CurrentDatabase)
            {
                _pickWhere.ToolTip = MultiSearchControl._currDbName ?? Wj.SJ0.Q903(134624);
            }
            else
            {
                _pickWhere.ToolTip = null;
            }
        }

        /// <summary>
        /// The radius is enabled whenever the current filter has ProjectedLocation or Linestring,
        /// and visible only if the picker also offers one of them. A value holding Linestring with
        /// neither offered stays enabled but hidden.
        /// </summary>
        private void updateRadius()
        {
            bool available = _pickFilter.Values.Contains(SearchParameter.eFilter.Linestring) || _pickFilter.Values.Contains(SearchParameter.eFilter.ProjectedLocation);
            bool active = _pickFilter.Value.HasFlag(SearchParameter.eFilter.ProjectedLocation) || _pickFilter.Value.HasFlag(SearchParameter.eFilter.Linestring);

            _radius.Enabled = active;
            _radius.Visible = available & active;
        }

        private void onFilterChanged(SearchParameter.eFilter filter)
        {
            updateRadius();
        }

        /// <summary>
        /// Skipped while _expander is null; when collapsed, the header appends the getFilterTitle
        /// summary to the options label.
        /// </summary>
        private void updateExpanderHeader()
        {
            if (_expander == null)
                return;
            (_expander.Header as Label).Text = _expander.Expanded ? AppResources.FindOptions : AppResources.FindOptions + Wj.SJ0.Q903(1692) + getFilterTitle();
        }

        /// <summary>
        /// Uses the category's Hint as tooltip, or none for a null category.
        /// </summary>
        private void onCategoryChanged(Category category)
        {
            _pickCategorie.ToolTip = category?.Hint;
        }

        private void onCategory2Changed(Category category)
        {
            _pickCategorie2.ToolTip = category?.Hint;
        }

        #endregion

        /// <summary>
        /// The What name alone when Where is None, otherwise both formatted with FindHintWhatWhere.
        /// </summary>
        string getFilterTitle()
        {
            if (_pickWhere.SelectedItem == SearchParameter.eWhere.None)
                return _pickWhat.SelectedItem.ToString();

            return string.Format(AppResources.FindHintWhatWhere, _pickWhat.SelectedItem.ToString(), _pickWhere.SelectedItem.ToString());
        }

        /// <summary>
        /// When the first filter option is BestPlacesInView, the Where and Filter lists are left as
        /// configured; otherwise both are reloaded for the new What.
        /// </summary>
        private void onWhatChanged(SearchParameter.eWhat what)
        {
            if (_pickFilter.Values.FirstOrDefault() != SearchParameter.eFilter.BestPlacesInView)
            {
                var n = _pickWhere.SelectedItem;

                _pickWhere.ValueLabels = null;
                _pickWhere.Values = SearchParameter.GetWhere(what);

                // The previous Where survives if it is still offered; otherwise the first entry is
                // taken, or the enum default for an empty list.
                _pickWhere.SelectedItem = _pickWhere.Values.Contains(n) ? n : _pickWhere.Values.FirstOrDefault();
                // Hidden when the defaults hide it or when the list is empty.
                _pickWhere.Visible = _defaultvalues.WherePickerOptionsVisible && _pickWhere.Values.Count > 0;

                // The filter list changed, so the radius is re-evaluated.
                _pickFilter.Values = SearchParameter.GetFilter(what);
                _pickFilter.Visible = _defaultvalues.FilterPickerOptionsVisible && _pickFilter.Values.Count > 0;

                updateRadius();
            }

            // The placeholder is updated on every What change.
            _searchterm.PlaceholderText = getFilterTitle();
        }

    }


}
