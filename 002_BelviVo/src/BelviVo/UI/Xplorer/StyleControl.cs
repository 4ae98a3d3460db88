/*
 * A lazily built tab page for editing the style of the marks in the details control's selection,
 * or of one default-style mark when it serves as a defaults editor. ContentFunc builds the
 * controls on first load, choosing between a line-width stepper and a symbol picker with a size
 * stepper by the selection's data type. LazyLoad then calls Refresh, which fills the controls from
 * the selection. Each edit goes through StyleChanged, which either asks the details control to
 * save or, in defaults mode, stores the edited mark as the default style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class StyleControl : LazyTabPage, IDetails
    {
        private readonly DetailsControl _details;

        private LabelNumericStepper _size1;
        private SymbolPicker _symbolPicker;
        private LabelStyleControl _labelStyleControl;
        private DotsArrowsStyleControl _dotsArrowsStyleControl;
        private ColorsControl _colorsControl;

        /// <summary>
        /// True for line rects, labels and polylines that are not polygons; then no symbol picker
        /// is created and _size1 holds a line width.
        /// </summary>
        private bool _dontHasSymbols;

        List<Command> IDetails.ToolbarCommands => new List<Command>();

        /// <summary>
        /// Set by SetDefaultsType; it routes edits to the default-style store and hides both
        /// default buttons.
        /// </summary>
        internal bool _isDefaults = false;
        private DefaultStyles.StyleTypes _defaultStyletyp;

        public StyleControl(DetailsControl details)
        {
            Text = AppResources.StylePageTitle;
            _details = details;
            _isScrollable = true;
            CreateContentFunc = ContentFunc;
        }

        /// <summary>
        /// The control argument is never read; sub-controls pass null.
        /// </summary>
        private void StyleChanged(Control a)
        {
            if (_isDefaults)
            {
                Setdef();
                return;
            }

            _details.Save(true, true);
        }

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        public void Refresh()
        {
            // Before the content is built the control fields are still null.
            if (NeedLazyLoad)
                return;

            _details._selection.ForEach(a => StyleExtensions.SetDefaultStyle(a.Mark as IMarkStyle, false));

            RefreshData(_details._selection);
        }

        private ButtonStyle btnApplyDefault;
        private ButtonStyle btnSetDefault;

        private void RefreshData(Selection s)
        {
            var singular = s.IsSingle;

            // The picker is absent when _dontHasSymbols is true. Distinct values are passed, so
            // marks sized 20 and 30 give a list of two, and marks that agree give one.
            _symbolPicker?.SetMultiValue(s.Select(a => ((IMarkStyle) a.Mark).Symbol).Distinct().ToList());
            var size = s.Select(a => (double)((IMarkStyle)a.Mark).Size1).Distinct().ToList();
            _size1.SetValue(size);

            _colorsControl.smv(s);

            _labelStyleControl.Clear(s);

            _dotsArrowsStyleControl.BetDiv(s);

            // Set as default stores only the first mark, so it is enabled only for a single
            // selection.
            btnSetDefault.Enabled = singular;
        }

        public void SaveChanges(ref WhatsChanging whatsChanging)
        {
            // Outside defaults mode nothing is written until the content exists.
            if (!_isDefaults && NeedLazyLoad)
                return;

            for (int i = 0; i < _details._selection.Count; i++)
            {
                var d = _details._selection[i].Mark as IMarkStyle;

                if (_symbolPicker != null)
                    if (_symbolPicker.HasValue)
                        d.Symbol = _symbolPicker.Value;

                // Only values the stepper holds are written, and the cast truncates, so 12.7
                // becomes 12.
                if (_size1.HasValue)
                    d.Size1 = (int)_size1.Value;
            }

            // Each sub-control writes its own part and receives whatsChanging by reference.
            _colorsControl.Am3(ref whatsChanging);
            _labelStyleControl.GetValues(ref whatsChanging);
            _dotsArrowsStyleControl.PostDiv(ref whatsChanging);
        }

        /// <summary>
        /// A fresh mark of the given kind is wrapped in a one-item selection and loaded at once;
        /// only its content is returned. If no mark is defined for the kind, a label is returned
        /// instead.
        /// </summary>
        public static Control CreateEmpyPanel(LanraVia.Db.Style.DefaultStyles.StyleTypes k)
        {
            var m = LanraVia.Db.Style.DefaultStyles.CreateMark(k);
            if (m == null)
                return new Label() { Text = "Nichts definiert." };

            var s = new StyleControl(new DetailsControl(new Selection(DbHelper.NewMarkEx(m))));
            // Must come before LazyLoad so that ContentFunc sees _isDefaults and hides the
            // buttons.
            s.SetDefaultsType(k);
            s.LazyLoad();

            return s.Content;
        }

        internal void SetDefaultsType(LanraVia.Db.Style.DefaultStyles.StyleTypes sT)
        {
            this._defaultStyletyp = sT;
            _isDefaults = true;
        }

        private void Setdef()
        {
            var whatsChanging = WhatsChanging.Style;
            SaveChanges(ref whatsChanging);
            // The edits are applied to the first mark before it is stored, so the default takes
            // the values shown. Outside the defaults editor the mark's own kind is changed.
            var mark = _details._selection.MarkFirstItem;
            DefaultStyles.ChangeDefaultStyle(_isDefaults ? _defaultStyletyp : DefaultStyles.TypeOf(mark), mark);
        }

        private void ongeSetDef(object s, EventArgs r)
        {
            // The button text is the prompt; cancelling changes nothing.
            if (!Helper.MessageBoxShowOkCancel(btnSetDefault.Text, null, MessageBoxDefaultButton.OK))
                return;

            Setdef();
        }

        private void apply(object sender, EventArgs e)
        {
            // The default style is applied to a clone, and the controls are loaded from it before
            // Save, so the selection's marks are not modified here.
            var mark = (IMark)_details._selection.MarkFirstItem.Clone;

            DefaultStyles.ApplyDefaultStyle(mark);

            RefreshData(new Selection(DbHelper.NewMarkEx(mark)));
            _details.Save(true, true);
        }

        private Control ContentFunc()
        {
            // Polylines count as symbol-less unless the first item is a polygon entity.
            _dontHasSymbols = _details._selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.LineRect ||
                _details._selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Label ||
               (_details._selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Polyline && (_details._selection.MarkFirstItem as DrawingEntity)?.EntityType != DrawingEntityType.Polygon);

            _colorsControl = new ColorsControl(_details, () => StyleChanged(null));

            string s = "";
            var size = 90;
            if (_dontHasSymbols)
            {
                s = AppResources.ParameterLineWidth;
                // Line width ranges from 0 to 2000 pts in steps of 10.
                _size1 = new LabelNumericStepper(s + " (pts)", 100, 0.0, 2000.0, 10.0, size);
            }
            else
            {
                _symbolPicker = new SymbolPicker(size, 24);
                _symbolPicker.OnNewValue += (SymbolPicker.ValueChangedDelegate) StyleChanged;

                s = AppResources.ParameterSymbolSize;
                // Symbol size ranges from 10 to 500 pts in steps of 10.
                _size1 = new LabelNumericStepper(s + " (pts)", 100, 10.0, 500.0, 10.0, size);
            }

            _size1.OnNewValue += StyleChanged;

            _labelStyleControl = new LabelStyleControl(_details, () => StyleChanged(null));

            _dotsArrowsStyleControl = new DotsArrowsStyleControl(_details, () => StyleChanged(null));

           var tl = new TableLayout() { Spacing = new Eto.Drawing.Size(3, 3) };

            if (!_dontHasSymbols)
                tl.Rows.Add(_symbolPicker);

            tl.Rows.Add(_size1);
            tl.Rows.Add(_colorsControl.Control);
            tl.Rows.Add(_labelStyleControl.Control);
            // The dots and arrows control is always created, but shown only for line rects and
            // labels.
            if (_details._selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.LineRect ||
                _details._selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Label)
                tl.Rows.Add(_dotsArrowsStyleControl.Control);

            // An empty label leaves a gap before the buttons.
            tl.Rows.Add(new Label());

            btnSetDefault = new ButtonStyle() { Text = AppResources.MarksSetAsDefault,Visible = !_isDefaults };
            btnSetDefault.Click += ongeSetDef;
            btnApplyDefault = new ButtonStyle() { Text = AppResources.StyleApplyDefault, Visible = !_isDefaults };
            btnApplyDefault.Click += apply;

            tl.Rows.Add(btnApplyDefault.StyleButton());
            tl.Rows.Add(btnSetDefault.StyleButton());
            tl.Rows.Add(null);

            return tl;
        }
    }
}
