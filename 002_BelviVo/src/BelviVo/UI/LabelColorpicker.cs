/*
 * Pairs a label with an Eto ColorPicker in a horizontal row and exposes the colour as an ARGB
 * integer. User edits raise OnNewValue with the picker as sender, while SetValues loads one or
 * more colours without raising it. When the loaded colours differ, the picker is set to 0, which
 * HasValue reports as having no single value.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;

namespace BelviVo.UI 
    {
    public class LabelColorpicker: StackLayout
        {
        Label label;
        ColorPicker _colPicker;

        /// <summary>
        /// Set only while SetValues runs, so that its programmatic Value changes do not reach
        /// OnNewValue.
        /// </summary>
        bool _noevent;
        public delegate void ValueChangedDelegate(Control sender);

        public event ValueChangedDelegate OnNewValue;
        public LabelColorpicker(string label, int labelWidth = 0,int colorpackerWidth =0)
            {
            this.label = new Label
                {
                Text = label,
                };
            if(labelWidth>0)
                this.label.Width = labelWidth;
            _colPicker = new ColorPicker();
            _colPicker.AllowAlpha = true;
            this.Padding = 0;
            if (colorpackerWidth > 0)
                _colPicker.Width = colorpackerWidth;
            this.Items.Add(this.label);
            this.Items.Add(_colPicker);
            this.Orientation = Orientation.Horizontal;
            this.Spacing = 6;
            this.VerticalContentAlignment = VerticalAlignment.Center;
            _colPicker.ValueChanged += _colPicker_ValueChanged;
            }
        /// <summary>
        /// The ARGB value 0 stands for mixed input, and HasValue is false whenever Value equals it.
        /// </summary>
        const int _multi = 0; // multiple values in 
        public override bool Enabled
            {
            set
                {
                _colPicker.Enabled = value;
                label.Enabled = value;
                }
            // Reads the label's state, which the setter keeps in step with the picker.
            get { return label.Enabled; }
            }
        private void _colPicker_ValueChanged(object sender, EventArgs e)
            {
            if (_noevent)
                return;
            var nw = OnNewValue;
            nw?.Invoke(_colPicker);
            }

        public int Value
            {
            // ToArgb packs alpha into the top byte together with red, green and blue, and the
            // setter reverses this with FromArgb.
            get { return _colPicker.Value.ToArgb(); }
            set
                {
                _colPicker.Value = Color.FromArgb(value);
                }
            }
        public bool HasValue
            {
            get
                {
                return this.Value != _multi;
                }
            }
        /// <summary>
        /// Shows the common colour of a selection. For [c, c], Value ends as c; for [c, d], the
        /// loop stops at d and leaves 0; an empty list also leaves 0.
        /// </summary>
        public void SetValues(List<int> values)
            {
            _noevent = true;
            Value = 0;

            for (int i = 0; i < values.Count; i++) {
                if (i == 0) {
                    Value = values[i];
                    }
                else {
                    if (Value != values[i]) {
                        Value = _multi;
                        break;
                        }
                    }
                }

            _noevent = false;
            }

        }
    }
