/*
 * Edits a parameter string made of "+key=value" pairs as one labelled textbox per key. A
 * projection combo at the top rebuilds the rows whenever it reports a new choice, and the Value
 * setter rebuilds them from a given string. The Value getter joins the non-empty rows back into a
 * string. Textboxes are cached by key in allfields, so a key keeps the same control across
 * rebuilds. The check button tries to build a Proj4 object from Value.Source and reports the
 * result in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Proj4CSharp;
using static Proj4CSharp.Parameters;
using LanraVia.Db;
using Proj4Cs = Proj4CSharp.Proj4CSharp;

namespace BelviVo.UI.Calibration
{
    //------------------------------------------------------------
    public class UserProjParamPicker : IProjParamsPicker<ProjParams>
    {
        /// <summary>
        /// Value reads only the rows currently in this stack, so fields dropped by a rebuild stop
        /// counting even though they stay cached.
        /// </summary>
        StackLayout _paramsStack;
        Scrollable _scrollable;

        IProjParamsPicker<Projdef> _projPicker;

        /// <summary>
        /// w1 is the label width shared by the combo and every field, w2 is the combo width and w3
        /// is the textbox width.
        /// </summary>
        int w1, w2, w3;

        Dictionary<string, LabelTextbox> allfields;
        Label _info;
        Button _check;

        /// <summary>
        /// The combo is enabled only when this is ParameterMode.All.
        /// </summary>
        private ParameterMode _parametermode;
        //--------------------------------------
        public UserProjParamPicker(ParameterMode parametermode)
        {
            w1 = 70;
            w2 = 200;
            w3 = 150;
            _parametermode = parametermode;
            VRT();
        }

        //--------------------------------------
        public Control PickerControl => _scrollable;

        //---------------------------------------------------
        public ProjParams Value
        {
            get
            {
                string parstr = "";
                // Output follows stack order, and non-textbox rows such as the separator label are
                // skipped. For example, rows a=1, b empty and c=2 give " +a=1 +c=2", which Trim
                // turns into "+a=1 +c=2".
                foreach (StackLayoutItem item in _paramsStack.Items)
                {
                    if (item.Control is LabelTextbox labelTextbox)
                    {
                        if (!string.IsNullOrEmpty(labelTextbox.Text))
                        {
                            parstr += " +" + labelTextbox.Label + "=" + labelTextbox.Text;
                        }
                    }
                }

                return new ProjParams { Source = parstr.Trim() };
            }
            set
            {
                try
                {
                    // The entry whose key matches Q903(28274) selects the matching projection in
                    // the combo. UpdateFields then rebuilds every row from the full given string.
                    foreach (KeyValuePair<string, string> paramKvp in Proj4Cs.SplitParametersValues(value.Source))
                    {
                        if (paramKvp.Key == Wj.SJ0.Q903(28274))
                        {
                            _projPicker.Value = new Projdef(paramKvp.Value);
                        }
                    }
                    UpdateFields(value.Source);
                }
                catch (Exception exception)
                {

                }
            }
        }

        //--------------------------------------
        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;

        //---------------------------------------------------
        private void VRT()
        {
            allfields = new Dictionary<string, LabelTextbox>();

            _paramsStack = StandardLayouts.Y8T(3, new Padding(0, 0, 0, 0));

            _projPicker = new ProjectionComboPicker(_parametermode, w1, w2);
            _projPicker.PickerControl.Enabled = _parametermode == ParameterMode.All;
            // Choosing a projection replaces the rows with that projection's own parameter string.
            _projPicker.OnNewValue += p => { UpdateFields(_projPicker.Value?.ProjParams); };

            _info = new Label { Width = 350 };

            _check = new Wj.IFu() { Text = Wj.SJ0.Q903(144054) };
            _check.Click += Check;

            StackLayout outer = StandardLayouts.Y8T(_projPicker.PickerControl, _paramsStack, _info, _check);

            _scrollable = new Scrollable { Content = outer };

        }

        //---------------------------------
        private void Check(object sender, EventArgs e)
        {
            CheckCs();
        }

        //--------------------------------
        private void CheckCs()
        {
            try
            {
                // The object is discarded because only whether construction throws matters.
                _ = new LanraVia.Maps.Projection.Proj4(Value.Source);
                Helper.Message(Wj.SJ0.Q903(144076), MessageBoxType.Information);
            }
            catch (Exception exception)
            {
                Helper.Message(Wj.SJ0.Q903(144116) + exception.Message, MessageBoxType.Warning);
            }
        }

        //--------------------------------------
        private void UpdateFields(string parameters)
        {
            // Clearing removes rows only; the cached controls remain in allfields and are refilled
            // when their key returns.
            _paramsStack.Items.Clear();

            List<KeyValuePair<string, string>> kvplist =
                Proj4Cs.SplitParametersValues(parameters).ToList();

            foreach (KeyValuePair<string, string> paramKvp in kvplist)
            {
                _paramsStack.Items.Add(CreateTextbox(paramKvp));
            }

            // Rows below this label come from the first entry of AllProjectionsDatum and show its
            // default values. They cover only keys missing from the current set.
            _paramsStack.Items.Add(new Label { Text = Wj.SJ0.Q903(144170) });

            foreach (KeyValuePair<string, string> paramKvp in Proj4Cs.SplitParametersValues(Parameters.AllProjectionsDatum.First().ProjParams))
            {
                // The Q903(28274) key and keys already shown above are skipped, so no key appears
                // twice in the stack.
                if (paramKvp.Key == Wj.SJ0.Q903(28274) || kvplist.Any(k => k.Key == paramKvp.Key))
                    continue;
                else
                {
                    _paramsStack.Items.Add(CreateTextbox(paramKvp));
                }
            }

            _info.Text = Value.Source;
        }

        //--------------------------------
        private LabelTextbox CreateTextbox(KeyValuePair<string,string> paramKvp )
        {
            if (!allfields.ContainsKey(paramKvp.Key))
            {
                string hint = Proj4CSharp.Parameters.ParameterHint(paramKvp.Key);

                // The Q903(28274) field is hidden and gets false as its sixth argument, while
                // other keys get true. It is still added to the stack, so Value still emits it.
                LabelTextbox field =
                    new LabelTextbox(paramKvp.Key, "", w1, w3, false, paramKvp.Key != Wj.SJ0.Q903(28274), hint)
                    {
                        Visible = paramKvp.Key != Wj.SJ0.Q903(28274),
                    };
                // The handler is attached once per key, when the field is created, so reused
                // fields never stack duplicate handlers.
                field.OnNewValue += _ => { _info.Text = Value.Source; };

                allfields.Add(paramKvp.Key, field);
            }

            LabelTextbox text = allfields[paramKvp.Key];
            // The text is always overwritten, so a reused field never keeps a stale value.
            text.Text = paramKvp.Value;
            return text;
        }
    }
}
