using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

using LanraVia.Db;
using LanraVia.Maps.Projection;
using Eto.Forms;
using Newtonsoft.Json;

using static Proj4CSharp.Parameters;
using Proj4CSharp;

namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// Simple picker for user to specifiy Projection Parameters without any expected fields (must only contain proj = as parameter)
    /// </summary>
    public class UserProjParamPicker : IProjParamsPicker<ProjParams>
    {

        private StackLayout _paramsStack;
        private Scrollable _scrollable;
        private IProjParamsPicker<Projdef> _projPicker;

        int w1;
        int w2;
        int w3;
        // to access them easily;
        private Dictionary<string, LabelTextbox> allfields;
        private Label _info;
        private Button _check;
        private ParameterMode _parametermode; 


        /// <summary>
        /// Create to me picked up from the control property
        /// </summary>
        public UserProjParamPicker(ParameterMode pmode)
        {
            w1 = 70;
            w2 = 200;
            w3 = 150;
            _parametermode = pmode;
            CreateControls();
        }

        /// <summary>
        /// The Control of this picker, when selected
        /// </summary>
        public Control PickerControl => _scrollable;

        /// <summary>
        /// The current Value of the picked parameters
        /// </summary>
        public ProjParams Value
        {
            get
            {
                // create Proj4 parameters from all provided values
                var ps = "";
                // Fields are read back in stack order, so the definition follows the display
                // order: the projection field first, then its own parameters, then the shared
                // extras. Labels and rows without text are skipped, so an empty box leaves its key
                // out entirely. For fields proj=merc and lat_ts=0 with an empty k, the result is
                // "+proj=merc +lat_ts=0".
                foreach (var lt in _paramsStack.Items)
                    if (lt.Control is LabelTextbox labelTextbox && !string.IsNullOrEmpty(labelTextbox.Text))
                        ps += $"+{labelTextbox.Label}={labelTextbox.Text} ";

                var p = new ProjParams();
                p.Source = ps.Trim();
                return p;
            }
            set
            {
                // Any failure while parsing or applying the stored definition is swallowed, and
                // the fields keep whatever state they had reached.
                try
                {
                    var source = value.Source;

                    // get all Proj4 Parameters into this
                    var props = Proj4CSharp.Proj4CSharp.SplitParametersValues(source);

                    // always first use the projection picker 
                    // so that we HAVE ALL Params available in the first place
                    foreach (var p in props)
                    {
                        if (p.Key == "proj")
                        {
                            // This must run before the fields are filled, because the picker's
                            // change event rebuilds the stack, and text set earlier could sit in
                            // fields that are then replaced.
                            this._projPicker.Value = new Projdef( p.Value );
                            break;
                        }
                    }

                    // remove proj since it is set already
                    props.Remove("proj");

                    // set all current fields
                    foreach (var p in props)
                    {
                        // Keys with no field are dropped silently, so a stored definition can lose
                        // parameters that neither the chosen projection nor the shared set shows.
                        allfields.TryGetValue(p.Key, out var labelTextbox);
                        if (labelTextbox != null)           // put existing key-values from proj4 source into their fields
                            labelTextbox.Text = p.Value;
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Is called when new Value is set (users confirms settings)
        /// </summary>
        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;


        /// <summary>
        /// Sets up the UI and event handlers
        /// </summary>
        private void CreateControls()
        {
            allfields = new Dictionary<string, LabelTextbox>();
            _paramsStack = StandardLayouts.VStack(3, new Padding(0, 0, 0, 0));

            _info = new Label
            {
                Width = 350
            };

            _check = new Button { Text = "Try Proj Parameter" };
            _check.Click += (o, a) =>
            {
                TryProjParameters();
            };

            _projPicker = new ProjectionComboPicker(_parametermode, w1, w2);
            // The projection can only be changed in the All mode. In the other modes the picker
            // keeps its preset.
            _projPicker.PickerControl.Enabled = _parametermode == ParameterMode.All;
            _projPicker.OnNewValue += (p) =>
            {
                var d = _projPicker.Value;
                updateProjParamFields(d?.ProjParams);
            };

            var layout = StandardLayouts.VStack(_projPicker.PickerControl, _paramsStack, _info, _check);

            _scrollable = new Scrollable
            {
                Content = layout
            };
        }

        /// <summary>
        /// Try if we can create a Proj-Object
        /// </summary>
        private void TryProjParameters()
        {
            try
            {
                // The definition counts as valid exactly when the Proj4 constructor accepts it.
                // The constructed object is thrown away.
                var p = new Proj4(Value.Source);
                Helper.error("Proj Paramater seem ok", MessageBoxType.Information);
            }
            catch (Exception e)
            {
                Helper.error("Proj Paramater are wrong: " + e.Message, MessageBoxType.Warning);
            }
        }

        /// <summary>
        /// Updates the proj - parameters (lable and textbox) to match the ones as described in provided source string
        /// </summary>
        /// <param name="source">Proj4 string containing some variables</param>
        private void updateProjParamFields(string source)
        {
            // clear all others
            _paramsStack.Items.Clear();

            // do not show params not present in this proj-call
            var props = Proj4CSharp.Proj4CSharp.SplitParametersValues(source);
            foreach (var p in props)
            {
                _paramsStack.Items.Add(getParamField(p));
            }

            // The extra editable parameters are offered only in the All mode, so preset modes
            // expose just the keys their definition lists.
            if (_parametermode == ParameterMode.All)
            {
                _paramsStack.Items.Add(new Label { Text = "[Parameter]" });      // set a text for settings

                // keep some useful params that might need to be edited by custom modes (user should not use conflicting info or modify foreseen values in preset modes)
                foreach (var defParam in Proj4CSharp.Proj4CSharp.SplitParametersValues(Proj4CSharp.Parameters.AllProjectionsDatum.First().ProjParams))
                {
                    // The proj key is skipped here because the projection's own parameters already
                    // supplied it. A key found in both lists puts the same cached control into the
                    // stack twice.
                    if (defParam.Key != "proj")
                        _paramsStack.Items.Add(getParamField( defParam ));
                }
            }

            // The info line shows the definition as it will be returned, rebuilt from the new
            // fields.
            _info.Text = Value.Source;
        }

        /// <summary>
        /// Create new Label and Editandle for a key/value pair provided
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private LabelTextbox getParamField(KeyValuePair<string, string> param)
        {
            // Fields are cached per key and reused across projection switches, so a reused field
            // keeps the text the user typed rather than the value passed in for it.
            if (!allfields.ContainsKey(param.Key))
            {
                var hint = Proj4CSharp.Parameters.ParameterHint(param.Key);

                // The proj row is still added to the stack, hidden and read-only, so that the
                // Value getter emits "+proj=..." from it.
                var ulb = new LabelTextbox(param.Key, param.Value, w1, w3, false, param.Key != "proj", hint)        // the projection itself is set by the projection picker, so it is not editable
                {
                    // only display the projection's parameters, not the projection itself
                    Visible = param.Key != "proj"
                };
                ulb.OnNewValue += onLabelTextboxValueChanged;
                allfields.Add(param.Key, ulb);
            }

            return allfields[param.Key];
        }

        /// <summary>
        /// Called when new call received, sets info text
        /// </summary>
        /// <param name="control"></param>
        private void onLabelTextboxValueChanged(TextControl control)
        {
            _info.Text = Value.Source;
        }


    }
}
