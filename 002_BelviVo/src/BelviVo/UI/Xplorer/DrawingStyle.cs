/*
 * Holds editors for a mark style's two colors, two sizes and symbol, and moves values between them
 * and an IMarkStyle. SetStyle loads a style and shows only the editors that fit the drawing type.
 * GetStyle writes the edited values back into that same stored style object, so SetStyle must run
 * first.
 */
using Eto.Forms;
using Eto.Drawing;
using LanraVia;

namespace BelviVo.UI.Xplorer
{
    class DrawingStyle
    {
        private LabelColorpicker _color1;
        private LabelColorpicker _color2;
        private LabelNumericStepper _size1;
        private LabelNumericStepper _size2;

        private SymbolPicker _symbolPicker;
        private Control _control;

        public Control Control
        {
            get => _control;
            private set { _control = value; }
        }

        public delegate void ValueChangedDelegate(Control sender);
        public event ValueChangedDelegate OnNewValue;

        private LanraVia.Db.IMarkStyle _style;
        private LanraVia.Db.DrawingEntityType _drawingType;

        public void SetStyle(LanraVia.Db.IMarkStyle style, LanraVia.Db.DrawingEntityType drawingType)
        {
            _drawingType = drawingType;
            _style = style;

            _size1.Value = style.Size1;
            _size2.Value = style.Size2;

            _color1.Value = style.Color1;
            _color2.Value = style.Color2;
            _symbolPicker.Value = style.Symbol;

            // Text entities edit Size2 in place of Size1; every other type edits Size1.
            _size1.Visible = !(drawingType == LanraVia.Db.DrawingEntityType.Text);
            _size2.Visible = (drawingType == LanraVia.Db.DrawingEntityType.Text);
            _color1.Visible = true;
            // Points edit only the first color, and only icons show the symbol picker.
            _color2.Visible = !(drawingType == LanraVia.Db.DrawingEntityType.Point);
            _symbolPicker.Visible = (drawingType == LanraVia.Db.DrawingEntityType.Icon);
        }

        public LanraVia.Db.IMarkStyle GetStyle()
        {
            // Hidden editors are copied back too, keeping the values SetStyle loaded into them.
            _style.Color1 = _color1.Value;
            _style.Color2 = _color2.Value;
            _style.Size1 = (int)_size1.Value;
            _style.Size2 = (int)_size2.Value;
            _style.Symbol = _symbolPicker.Value;
            return _style;
        }

        private void RaiseNewValue(Control sender)
        {
            // Nothing happens when no handler is subscribed.
            if (OnNewValue != null) { OnNewValue(sender); }
        }
    }
}
