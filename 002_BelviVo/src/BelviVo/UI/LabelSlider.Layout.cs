using Eto.Forms;

namespace BelviVo.UI
{
    public partial class LabelSlider
    {
        /// <summary>
        /// Caption, slider and a label with the value as mode says. Inverted sliders run from max
        /// down; a precise slider does not snap to its ticks.
        /// </summary>
        public LabelSlider(string text, int value, int min, int max, int tickFrequency, bool invert, bool precise, int labelWidth, int width, ValueMode mode = ValueMode.None)
        {
            _invert = invert;
            _max = max;

            Orientation = Orientation.Horizontal;
            Spacing = 6;
            VerticalContentAlignment = VerticalAlignment.Center;

            label = new Label { Text = text ?? "" };
            if (labelWidth > 0)
                label.Width = labelWidth;
            Items.Add(label);

            _numeric = new Slider { MinValue = min, MaxValue = max, TickFrequency = tickFrequency, SnapToTick = !precise && tickFrequency > 0 };
            if (width > 0)
                _numeric.Width = width;
            Items.Add(new StackLayoutItem(_numeric, width <= 0));

            valueLabel = new Label { Visible = mode != ValueMode.None };
            Items.Add(valueLabel);

            _numeric.ValueChanged += (s, e) =>
            {
                valueLabel.Text = mode == ValueMode.Percent && max > 0 ? (Value * 100 / max) + " %" : Value.ToString();
                if (_noevent)
                    return;
                _isMulti = false;
                OnNewValue?.Invoke(_numeric);
            };
            SetValueNoEvent(value);
        }
    }
}
