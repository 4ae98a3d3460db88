using Eto.Forms;

namespace BelviVo.UI
{
    public partial class LabelCheckbox
    {
        /// <summary>
        /// With a label width the caption stands in a label of that width before the box,
        /// otherwise it is the box's own text. A grayed out box cannot be changed.
        /// </summary>
        public LabelCheckbox(string text, int labelWidth = 0, bool grayedout = false)
        {
            Orientation = Orientation.Horizontal;
            Spacing = 6;
            VerticalContentAlignment = VerticalAlignment.Center;

            _check = new CheckBox();
            _check.CheckedChanged += handle_CheckedChanged;
            if (labelWidth > 0)
                Items.Add(new Label { Text = text, Width = labelWidth });
            else
                _check.Text = text;
            Items.Add(_check);

            Enabled = !grayedout;
        }
    }
}
