/*
 * Defines a generic contract for UI pickers of projection parameters: a control to embed, a value
 * to read or write, and a change event. The combo picker selects a Projdef from its items by
 * matching Proj, raises the event when the selection changes, and opens a wiki page for the
 * selected projection on help. The text box picker builds its value from free text.
 */
using System;
using System.Linq;
using Eto.Forms;
using static Proj4CSharp.Parameters;
using LanraVia;
using LanraVia.Db;

namespace BelviVo.UI.Calibration
{
    public delegate void ProjParamsChangedDelegate<ProjParamsType>(ProjParamsType new_proj);

    public interface IProjParamsPicker<ProjParamsType>
    {
        Control PickerControl { get; }
        ProjParamsType Value { get; set; }
        event ProjParamsChangedDelegate<ProjParamsType> OnNewValue;
    }

    public partial class ProjectionComboPicker : IProjParamsPicker<Projdef>
    {
        ComboBox _combo;
        StackLayout _stack;

        public Control PickerControl => _stack;

        public Projdef Value
        {
            get => _combo.SelectedValue as Projdef;
            set
            {
                try
                {
                    // Matches on Proj and falls back to the first item when none matches; a null
                    // value or an empty store throws, and that is swallowed, leaving the selection
                    // as it was.
                    var item = (_combo.DataStore)
                        .FirstOrDefault((i) => (i as Projdef).Proj == value.Proj);
                    if (item == null)
                        item = _combo.DataStore.First();
                    _combo.SelectedValue = item;
                }
                catch (Exception)
                {
                }
            }
        }

        public event ProjParamsChangedDelegate<Projdef>
            OnNewValue;

        private void OnComboSelectionChanged(object sender, EventArgs e)
        {
            // Passes the selection as read through Value, so a selected item that is not a Projdef
            // arrives as null.
            OnNewValue?.Invoke(Value);
        }

        private void OnHelpClicked(object sender, EventArgs e)
        {
            var proj = _combo.SelectedValue as Projdef;
            // The wiki opens only when a Projdef is selected.
            if (proj != null)
                Helper.OpenWiki(string.Format("{0}", proj.Proj));
        }
    }
    
    public class ProjectionTextboxPicker : IProjParamsPicker<ProjParams>
    {
        TextBox _textBox;
        Control _panel;

        public Control PickerControl
        {
            get
            {
                return _panel;
            }

            private set
            {
                _panel = value;
            }
        }

        public ProjParams Value
        {
            // Each read returns a new object with only Source set from the current text.
            get => new ProjParams()
                {Source = _textBox.Text};
            set => _textBox.Text = value.Source;
        }

        public event ProjParamsChangedDelegate<ProjParams>
            OnNewValue;
    }

}
