/*
 * Builds an Eto scrolling editor for a projection definition string. It stacks a projection combo
 * at the top, one editor per parameter in the middle and a text picker at the bottom. Choosing a
 * projection splits its parameter string into key/value pairs and shows an editor for each key.
 * Each editor is created once and cached by key, so input typed earlier survives later projection
 * changes. Active editors each give a piece that the Value getter joins into a ProjParams source,
 * and any edit pushes that rebuilt source into the text picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using Proj4CSharp;
using static Proj4CSharp.Parameters;

namespace BelviVo.UI.Calibration
{
    public class UserProjParamPicker : IProjParamsPicker<ProjParams>
    {
        StackLayout _paramsStack;
        Scrollable? _scrollable;
        IProjParamsPicker<Projdef> _projPicker;
        /// <summary>
        /// Layout widths set in the constructor: w1 goes to every parameter editor and to the
        /// projection combo, w2 only to the combo, and w3 only to parameter editors.
        /// </summary>
        int w1, w2, w3;

        /// <summary>
        /// Cache of parameter editors keyed by parameter name. Entries are only added and
        /// deactivated, never removed, so a key keeps its editor and its typed value across
        /// projection changes.
        /// </summary>
        Dictionary<string, PPP>? allfields;

        /// <summary>
        /// Wraps one parameter in exactly one of three editor kinds, chosen by its key, and renders
        /// the editor's content as a piece of the definition string.
        /// </summary>
        class PPP
        {
            KeyValuePair<string, string> _kv;
            LabelTextbox? _textBox;
            OptionPicker<string>? _stringPicker;
            LabelCheckbox? _boolPicker;

            public PPP(KeyValuePair<string, string> _kvp, int w1, int w3)
            {
                _kv = _kvp;

                string hint = Proj4CSharp.Parameters.ParameterHint(_kvp.Key);

                // Three fixed keys get a drop-down of known values, with an empty first entry so
                // the parameter can be left out. One other fixed key gets a checkbox, and every
                // remaining key gets a text box prefilled with its value.
                if (_kv.Key == Wj.SJ0.Q903(185292/*part*/) || _kv.Key == Wj.SJ0.Q903(185306/*towgs84*/) || _kv.Key == Wj.SJ0.Q903(185320/*nadgrids*/))
                {
                    List<string> values = Proj4CSharp.Parameters.ParameterValuesList(_kvp.Key);
                    values.Insert(0, "");

                    _stringPicker = new OptionPicker<string>(_kvp.Key, w1, w3, 0);
                    _stringPicker.Values = values;
                    _stringPicker.OnNewValue += _stringPicker_OnNewValue;
                    Control = _stringPicker;
                }
                else if (_kv.Key == Wj.SJ0.Q903(185332/*no_defs*/))
                {
                    _boolPicker = new LabelCheckbox(_kvp.Key, w1, false);
                    _boolPicker.OnNewValue += _boolPicker_OnNewValue;
                    Control = _boolPicker;
                }
                else
                {
                    _textBox = new LabelTextbox(_kvp.Key, _kvp.Value, w1, w3, false, true, hint);
                    // The text box for the key that the Value setter also routes to the projection
                    // combo is created hidden, so it still holds and emits its value while the
                    // combo is the visible control.
                    _textBox.Visible = (_kv.Key == Wj.SJ0.Q903(28274/*proj*/)) ? false : true;
                    _textBox.OnNewValue += _textBox_OnNewValue;
                    Control = _textBox;
                }
            }

            public delegate void NotifyValueChangedDelegate();
            public event NotifyValueChangedDelegate? OnNotifyNewValue;

            public Control? Control { get; private set; }


            /// <summary>
            /// Inactive editors and empty entries yield an empty string. Otherwise the piece is the
            /// key, a separator string and the selection or text; a ticked checkbox gives the bare
            /// key. For instance, a text box holding 0 for key k gives k, the separator, then 0.
            /// </summary>
            public string Value
            {
                get
                {
                    if (Active)
                    {
                        if (_stringPicker != null)
                        {
                            if (!string.IsNullOrEmpty(_stringPicker.SelectedItem))
                                return _kv.Key + Wj.SJ0.Q903(19300/*=*/) + _stringPicker.SelectedItem;
                            else
                                return "";
                        }
                        else if (_boolPicker != null)
                        {
                            var v = _boolPicker.Value;
                            if (v == true)
                                return _kv.Key;
                            else
                                return "";
                        }
                        else if (_textBox != null)
                        {
                            if (!string.IsNullOrWhiteSpace(_textBox.Text))
                                return _kv.Key + Wj.SJ0.Q903(19300/*=*/) + _textBox.Text;
                            else
                                return "";
                        }
                    }

                    return "";
                }

                // For a checkbox the passed value is ignored and the box is simply ticked.
                set
                {
                    if (_textBox != null)
                        _textBox.Text = value;
                    else if (_stringPicker != null)
                        _stringPicker.SelectedItem = value;
                    else if (_boolPicker != null)
                        _boolPicker.SetValue(true);
                }
            }


            /// <summary>
            /// Cleared for every editor at each rebuild and set again only for the keys shown, so
            /// editors of an earlier projection drop out of the composed string.
            /// </summary>
            bool active;
            public bool Active
            {
                get => active;
                set => active = value;
            }


            /// <summary>
            /// All three editor kinds funnel their change events into one argument-less
            /// notification, which the outer picker handles by rebuilding the string.
            /// </summary>
            void _stringPicker_OnNewValue(string value)
            {
                OnNotifyNewValue?.Invoke();
            }

            void _boolPicker_OnNewValue(Control control)
            {
                OnNotifyNewValue?.Invoke();
            }

            void _textBox_OnNewValue(TextControl control)
            {
                OnNotifyNewValue?.Invoke();
            }


        }

        /// <summary>
        /// The widths are set before init because init hands them to the projection combo.
        /// </summary>
        public UserProjParamPicker(ParameterMode mode)
        {
            w1 = 70;
            w2 = 200;
            w3 = 150;

            _parameterMode = mode;
            init();
        }

        ParameterMode _parameterMode;

        void init()
        {
            allfields = new Dictionary<string, PPP>();

            _projPicker = new ProjectionComboPicker(_parameterMode, w1, w2);
            // The user can change the combo only in All mode; in other modes it is filled only
            // through the Value setter.
            _projPicker.PickerControl.Enabled = _parameterMode == ParameterMode.All;
            _projPicker.OnNewValue += _projPicker_OnNewValue;

            _paramsStack = StandardLayouts.VerticalMargin([3, new Padding(0, 0, 0, 0)]);

            // This picker is written on every projection change and on every parameter edit, so it
            // shows the current source.
            _textParams = new ProjectionTextboxPicker();

            var stack = StandardLayouts.VerticalMargin([_projPicker.PickerControl, _paramsStack, _textParams.PickerControl]);

            _scrollable = new Scrollable() { Content = stack, Border = BorderType.None };
        }

        ProjectionTextboxPicker _textParams;

        public Control PickerControl => _scrollable;

        public event ProjParamsChangedDelegate<ProjParams>? OnNewValue;

        public ProjParams Value
        {
            // Passes every cached editor's Value to HelperX.AddToString with the separator string;
            // inactive editors contribute an empty string.
            get
            {
                string sources = "";

                foreach (var @field in allfields)
                    HelperX.AddToString(ref sources, Wj.SJ0.Q903(144068/* +*/), @field.Value.Value);

                string projsource = "";

                projsource = _textParams.Value.Source;

                ProjParams p = new ProjParams() { Source = sources };
                return p;
            }
            set
            {
                try
                {
                    // If splitting or applying fails part way, the steps already applied stay in
                    // place and no error is raised.
                    var vals = Proj4CSharp.Proj4CSharp.SplitParametersValues(value.Source);

                    // The projection is applied in a first pass so that the editors for that
                    // projection exist before the second pass fills them.
                    foreach (var kvp in vals)
                    {
                        if (kvp.Key == Wj.SJ0.Q903(28274/*proj*/))
                            _projPicker.Value = new Projdef(kvp.Value);
                    }

                    foreach (var kvp in vals)
                    {
                        if (allfields.ContainsKey(kvp.Key)) // only the parameters added when the proj changed
                            allfields[kvp.Key].Value = kvp.Value;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Tries to build a Proj4 projection from the composed source and reports either success or
        /// the exception message in a message box.
        /// </summary>
        void CheckProjection()
        {
            try
            {
                new LanraVia.Maps.Projection.Proj4(Value.Source);
                Helper.Message(Wj.SJ0.Q903(144076), MessageBoxType.Information);
            }
            catch (Exception ex)
            {
                Helper.Message(Wj.SJ0.Q903(144116) + ex.Message, MessageBoxType.Warning);
            }
        }


        /// <summary>
        /// Rebuilds the editors from the chosen projection's parameter string, then shows that
        /// unedited string in the text picker.
        /// </summary>
        private void _projPicker_OnNewValue(Projdef value)
        {
            UpdateUI(_projPicker.Value?.ProjParams);
            _textParams.Value = new ProjParams() { Source = value.ProjParams };
        }

        /// <summary>
        /// Clears the visible stack and deactivates all cached editors before re-adding them, so
        /// the previous projection's editors stay cached but no longer count.
        /// </summary>
        void UpdateUI(string sources)
        {
            _paramsStack.Items.Clear();

            foreach (var field in allfields.Values)
            {
                field.Active = false;
            }

            var vals = Proj4CSharp.Proj4CSharp.SplitParametersValues(sources);

            foreach (var kvp in vals)
            {
                _paramsStack.Items.Add(ppp(kvp).Control);
            }


            // In All mode the parameters of the first entry in AllProjectionsDatum are also
            // offered under a separate label, skipping proj and the keys already shown.
            if (_parameterMode == ParameterMode.All)
            {
                // The first entry of AllProjectionsDatum supplies the extra keys; First throws if
                // that collection is empty.
                var proj = Proj4CSharp.Proj4CSharp.SplitParametersValues(Proj4CSharp.Parameters.AllProjectionsDatum.First().ProjParams);

                _paramsStack.Items.Add(new Label() { Text = Wj.SJ0.Q903(144170/*remaining params:*/) });
                foreach (var kvp in proj)
                {
                    if (kvp.Key == Wj.SJ0.Q903(28274/*proj*/) || vals.ContainsKey(kvp.Key))
                        continue;

                    _paramsStack.Items.Add(ppp(kvp).Control);
                }
            }
        }

        /// <summary>
        /// Returns the cached editor for the key, creating it and subscribing to its notification
        /// on first use only, so each editor is subscribed once. Only the key routed to the combo
        /// is overwritten each time; other keys keep what the user entered rather than the new
        /// projection's default.
        /// </summary>
        PPP ppp(KeyValuePair<string, string> kvp)
        {
            if (!allfields.ContainsKey(kvp.Key))
            {
                var _ppp = new PPP(kvp, w1, w3);
                _ppp.OnNotifyNewValue += PPP__OnNotifyNewValue;
                allfields.Add(kvp.Key, _ppp);
            }

            var ppp = allfields[kvp.Key];

            if (kvp.Key == Wj.SJ0.Q903(28274/*proj*/))
                ppp.Value = kvp.Value;

            ppp.Active = true;
            return ppp;
        }

        /// <summary>
        /// Any parameter edit pushes the composed source into the text picker, keeping it in step
        /// with the editors.
        /// </summary>
        private void PPP__OnNotifyNewValue()
        {
            _textParams.Value = this.Value;
        }
    }
}
