/*
 * Shows a truck's dimensions and weight as a label beside an edit button. Clicking the button
 * opens a modal dialog with four text fields, prefilled in the user's length and weight units. The
 * getValue callback handed to the dialog writes back each field that parses, refreshes the label
 * and passes the Truck to OnNewValue subscribers. SetProfile swaps in a profile's truck and hides
 * the control for non-truck profiles.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;

namespace BelviVo.UI.Routing
{
    public partial class TruckParameterControl : Panel
    {
        // Public member functions
        public TruckParameterControl (Truck truckparameter, Panel parentpanel)
        {
            _parameter = truckparameter;
            _label = new Label ();
            _label.Text = _parameter.ToString ();
            _label.VerticalAlignment = VerticalAlignment.Center;

            // Edit truck parameter
            _btnEdit = new ButtonPlus (GetEditButton());

            _btnEdit.Click += async (a,b) =>
            {
                // Each field is prefilled with the current value formatted in the user's chosen
                // unit, so the same unit must be used when parsing the text back.
                LabelTextbox length = new LabelTextbox (AppResources.Length,
                    Units.ToStringUnit (_parameter.Length, Units.GetUserLengthUnit()), 110, 70, false, true);

                LabelTextbox width = new LabelTextbox (AppResources.Width,
                    Units.ToStringUnit (_parameter.Width, Units.GetUserLengthUnit()), 110, 70, false, true);

                LabelTextbox height = new LabelTextbox (AppResources.Height,
                    Units.ToStringUnit (_parameter.Height, Units.GetUserLengthUnit()), 110, 70, false, true);

                LabelTextbox weight = new LabelTextbox (AppResources.Weight,
                    Units.ToStringUnit (_parameter.Weight, Units.GetUserWeightUnit()), 110, 70, false, true);

                var editLayout = StandardLayouts.VerticalMargin(length, width, height, weight);

                // A field whose text fails to parse leaves its property unchanged, so one bad
                // entry does not block the other three.
                Action getValue = () =>
                {
                    double d = 0;
                    if (Units.ParseUnit (length.Text, Units.GetUserLengthUnit(), out d)) _parameter.Length = d;
                    if (Units.ParseUnit (width.Text, Units.GetUserLengthUnit(), out d)) _parameter.Width = d;
                    if (Units.ParseUnit (height.Text, Units.GetUserLengthUnit(), out d)) _parameter.Height = d;
                    if (Units.ParseUnit (weight.Text, Units.GetUserWeightUnit(), out d)) _parameter.Weight = d;

                    _label.Text = _parameter.ToString ();

                    // Copying the event to a local before the null check keeps a subscriber
                    // removed in between from causing a null invocation.
                    var a2 = OnNewValue;
                    if (a2 != null) a2 (_parameter);
                };

                var dialog = new DialogEx (AppResources.TruckDialog1, string.Empty, editLayout, string.Empty, getValue, true, true);

                dialog.OnlyCloseButton ();

                await dialog.ShowModalAsync ();
            };

            var layout = new StackLayout();
            layout.Orientation = Orientation.Horizontal;
            TruckParameterControl.SetOwnClass(layout, "TruckParameterControl.Frame");
            layout.Items.Add(_label);
            layout.Items.Add(_btnEdit);

            Content = layout;

            TruckParameterControl.InitTruckparameters(this);
        }

        /// <summary>
        /// Returns whichever truck is current, which SetProfile replaces for truck profiles.
        /// </summary>
        public Truck Parameter
        {
            get { return _parameter; }
        }

        /// <summary>
        /// The control is hidden first, so any profile that is not a truck leaves it invisible with
        /// its previous truck kept.
        /// </summary>
        public void SetProfile (Profile profile)
        {
            // Hide truck
            Visible = false;

            if (profile.IsTruck)
            {
                _parameter = profile.Truck;
                _label.Text = _parameter.ToString ();
                Visible = true;
            }
        }

        public delegate void ValueChangedDelegate (Truck truckparameter);
        /// <summary>
        /// Raised after edited values are applied, with the same Truck the control holds.
        /// </summary>
        public event ValueChangedDelegate OnNewValue;

        private Truck _parameter;
        private Label _label;
        private Button _btnEdit;
    }
}
