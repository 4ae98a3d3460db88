/*
 * A circular dial for picking an angle in degrees, with an optional description label beside it.
 * The constructor builds a square Drawable inside a fixed-size Panel. Primary-button presses and
 * drags turn the pointer position into Value, raise OnNewValue and repaint. Paint draws a grey
 * disc, a blue needle pointing at Value and the value as text, and dims the dial while disabled.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Geo;
using BelviVo.UI;

namespace BelviVo.UI
{
    public class CircleStepper : StackLayout
    {
        private Label label;
        private Color _textColor;
        /// <summary>
        /// Raised only after a primary-button press or drag sets Value, not by the Value setter or
        /// the constructor.
        /// </summary>
        public event ValueChangedDelegate OnNewValue;
        Drawable drawable;

        private Panel panel;

        public delegate void ValueChangedDelegate(Control sender);

        /// <summary>
        /// Mouse input keeps this in [0, 360); the setter accepts any number.
        /// </summary>
        private double _valueInDegree;
        private bool _printCOurse;

        public double Value
        {
            get { return _valueInDegree; }
            set
            {
                _valueInDegree = value;
            }
        }
        public bool PrintCOurse
        {
            get { return _printCOurse; }
            set
            {
                _printCOurse = value;
            }
        }


        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // drawable is null until the constructor creates it; repainting shows or removes
                // the disabled overlay.
                drawable?.Update(panel.Bounds);
            }
        }

        /// <summary>
        /// size is the side of the square dial in pixels; txtWith fixes the label width only when
        /// positive.
        /// </summary>
        public CircleStepper(string text, double value, int txtWith = 0, int size = 70)
        {
            _printCOurse = true;

            int curSize = size;

            if (!string.IsNullOrEmpty(text))
            {
                var textLabel = (Label)StandardLayouts.ADescription(text);
                Items.Add(textLabel);
                if (txtWith > 0)
                    textLabel.Width = txtWith;
            }

            drawable = new Drawable();

            panel = new Panel {Content = drawable, Width = curSize, Height = curSize};

            Items.Add(panel);

            Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            VerticalContentAlignment = VerticalAlignment.Top;

            Value = value;

            double r;
            // Needle length is 40% of the size, e.g. 70 gives 28.
            r = size * 0.4;

            // Integer division, so size 71 puts the center at 35.
            var center = new PointF(curSize / 2, curSize / 2);

            EventHandler<MouseEventArgs> e1 = (s, e) =>
            {
                // Moves with no button or other buttons are swallowed without changing Value.
                if (e.Buttons != MouseButtons.Primary)
                {
                    e.Handled = true;
                    return;
                }

                var location = e.Location;
                var y = location.Y - center.Y; // note the funny half calculations. we assume the control to be perfectly quadratic
                var x = location.X - center.X;
                double a = Math.Atan2(y, x);
                // Screen y grows downward, and adding 90 puts 0 straight up: pointer above center
                // gives -90+90=0, left gives 180+90=270, below gives 90+90=180.
                Value = a * (180.0 / Math.PI) + 90;
                if (Value < 0)
                    Value = 360 + Value;

                OnNewValue?.Invoke(this);

                ((Control)s).Invalidate();

                e.Handled = true;
            };

            drawable.MouseMove += e1;
            drawable.MouseDown += e1;

            Font font = Eto.Drawing.SystemFonts.Default();

            drawable.BackgroundColor = Colors.Transparent;

            drawable.Paint += (s, e) =>
            {
                e.Graphics.FillEllipse(Colors.LightGrey, new RectangleF(0, 0, curSize, curSize));

                // Inverse of the mouse mapping: Value 0 gives 90 degrees, so the point lands r
                // above center; Value 90 lands r to the right.
                double angle = (Value + 90) * (Math.PI / 180.0);
                var point = new PointF((float)(center.X - r * Math.Cos(angle)), (float)(center.Y - r * Math.Sin(angle)));
                e.Graphics.DrawLine(Colors.Blue, center, point);
                var ptSize = 3;
                e.Graphics.FillEllipse(Colors.Blue, point.X - ptSize, point.Y - ptSize, 2 * ptSize + 1, 2 * ptSize + 1);

                var measure = font.Size;
                float controlOffset = size / 2 - measure;

                // Below 180 the needle is on the right half, so the text goes at the left edge;
                // otherwise it goes right of center.
                var xpos = Value < 180 ? 3 : size / 2 + measure;

                string valueString = PrintCOurse ? Units.ToStringCourseWindrose(Value) : Units.ToStringCourse(Value);

                e.Graphics.DrawText(font, Colors.Black, (float)xpos, controlOffset, valueString);

                if (!Enabled)
                    e.Graphics.FillEllipse(Color.FromArgb(100, 100, 100, 100), new RectangleF(0, 0, curSize, curSize));
            };
        }
    }
}
