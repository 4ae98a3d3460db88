/*
 * Wraps a slider whose reported value can be mirrored against a maximum and which can show the
 * values of several items at once. SetValues loads a list and marks the control as mixed when the
 * entries differ. SetValues and SetValueNoEvent both hold _noevent true while they move the
 * slider.
 */
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class LabelSlider : StackLayout
    {
        private Label label;
        private Label valueLabel;


        private Slider _numeric;
        private bool _isMulti;
        private bool _noevent;
        private bool _invert;
        private int _max;

        public event ValueChangedDelegate OnNewValue;

        public int Value
        {
            get
            {
                // With inversion the reading is mirrored: if _max is 100 and the slider sits at
                // 30, Value returns 70, and the setter applies the same mirroring.
                if (_invert)
                    return _max - _numeric.Value;
                return _numeric.Value;
            }
            set
            {
                _numeric.Value = _invert ? _max - value : value;
            }
        }

        public bool HasValue
        {
            get
            {
                // This is false once SetValues has seen differing entries.
                return !_isMulti;
            }
        }

        public void SetValues(System.Collections.Generic.List<int> values)
        {
            _noevent = true;
            // With an empty list the value stays 0 and _isMulti keeps its previous state.
            Value = 0;
            for (int i = 0; i < values.Count; i++)
            {
                if (0 != i)
                {
                    // Every entry after the first is checked against the first one; for 5, 5, 7
                    // the control shows 5 and stops at 7 as mixed.
                    if (this.Value != values[i])
                    {
                        this._isMulti = true;
                        break;
                    }
                    continue;
                }
                else
                {
                    this.Value = values[i];
                    this._isMulti = false;
                }
            }
            this._noevent = false;
        }

        public void SetValueNoEvent(int value)
        {
            _noevent = true;
            Value = value;
            _noevent = false;
        }
        public delegate void ValueChangedDelegate(Eto.Forms.Control sender);

        public enum ValueMode
        {
            None,
            Value,
            Percent
        }
    }

}
