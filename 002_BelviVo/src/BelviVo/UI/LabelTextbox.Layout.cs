using Eto.Forms;

namespace BelviVo.UI
{
    public partial class LabelTextbox
    {
        /// <summary>
        /// A caption followed by a text field: with a width of 0 the field takes the free space;
        /// a multi-line field stands below its caption.
        /// </summary>
        public LabelTextbox(string label, string text = "", int labelWidth = 0, int width = 0, bool multiline = false, bool writable = true, string hint = "")
            : this(label, multiline)
        {
            Orientation = multiline ? Orientation.Vertical : Orientation.Horizontal;
            Spacing = 6;
            if (!multiline)
                VerticalContentAlignment = VerticalAlignment.Center;

            _label = new Label { Text = label ?? "" };
            if (labelWidth > 0)
                _label.Width = labelWidth;
            if (!string.IsNullOrEmpty(label))
                Items.Add(_label);

            if (width > 0)
                _textBox.Width = width;
            Items.Add(new StackLayoutItem(_textBox, multiline ? HorizontalAlignment.Stretch : HorizontalAlignment.Left, width <= 0));

            _textBox.TextChanged += (s, e) => IsChanged = !_noevent;
            SetValue(text ?? "");
            Writable = writable;
            Placeholder = hint;
        }

        /// <summary>
        /// True once the text was edited after it was last set from code.
        /// </summary>
        public bool IsChanged { get; private set; }
    }
}
