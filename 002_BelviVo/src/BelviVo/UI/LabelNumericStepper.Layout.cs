using Eto.Forms;

namespace BelviVo.UI
{
    public partial class LabelNumericStepper
    {
        /// <summary>
        /// A caption of labelWidth, the stepper (rightAlign wide when above zero) and an optional
        /// unit after it; decimals and formatString set how the value is shown.
        /// </summary>
        public LabelNumericStepper(string label, double value, double min, double max, double increment, int labelWidth = 0, int rightAlign = 0, string unit = "", int decimals = 0, string formatString = null)
        {
            Orientation = Orientation.Horizontal;
            Spacing = 6;
            VerticalContentAlignment = VerticalAlignment.Center;

            this.label = new Label { Text = label ?? "" };
            if (labelWidth > 0)
                this.label.Width = labelWidth;
            if (!string.IsNullOrEmpty(label))
                Items.Add(this.label);

            _numeric = new NumericStepper
            {
                MinValue = min,
                MaxValue = max,
                Increment = increment,
                DecimalPlaces = decimals,
                MaximumDecimalPlaces = decimals
            };
            if (!string.IsNullOrEmpty(formatString))
                _numeric.FormatString = formatString;
            if (rightAlign > 0)
                _numeric.Width = rightAlign;
            _textColor = _numeric.TextColor;
            SetValue(value);
            _numeric.ValueChanged += _numeric_ValueChanged;
            Items.Add(new StackLayoutItem(_numeric, rightAlign <= 0));

            if (!string.IsNullOrEmpty(unit))
                Items.Add(new Label { Text = unit });
        }
    }
}
