/*
 * Presents a list of typed values in an Eto DropDown, optionally with a label in front, and maps
 * the dropdown's selected index back to the value at the same position in Values. Display text
 * comes from ValueLabels, from localized enum names generated when none fit, or from ToString, and
 * image items are built when ValueImageRecource is set. User selection raises OnNewValue with the
 * selected value, whereas SetMultiValue and SetValue change the selection with that event
 * suppressed and show no selection when the given values disagree. Values must be assigned before
 * selecting, because SelectedItem indexes into it.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using static Eto.Forms.TableLayout;


namespace BelviVo.UI
    {
    public class OptionPicker<T>: StackLayout
        {
        public delegate void ValueChangedDelegate(T value);
        DropDown _picker;
        Label _label;

        List<T> _values;
        List<string> _generatedLabels;
        public event ValueChangedDelegate OnNewValue;

        public OptionPicker(string label, int labelWidth = 0, int pickerWidth = 0, int leftpadding =0)
            {
            _values = new List<T>();
            _picker =new DropDown();
            _picker.SelectedIndexChanged += SelectedIndexChanged;

            if (label != null)
                {
                _label = new Label { Text = label };
                if(labelWidth > 0)
                    _label.Width = labelWidth;
                }

            this.Orientation = Orientation.Horizontal;

            if (leftpadding != 0)
                this.Padding = new Padding(leftpadding, 0, 0, 0);
            else
                this.Padding = Padding.Empty;

            this.Spacing = 6;
            this.VerticalContentAlignment = VerticalAlignment.Center;


            if (_label != null)
                this.Items.Add(_label);
            // The picker stretches to fill the row only when no fixed width is given.
            this.Items.Add(new StackLayoutItem(_picker,VerticalAlignment.Stretch,pickerWidth==0));
            if (pickerWidth > 0)
                _picker.Width = pickerWidth;

            }
        /// <summary>
        /// Only usable when a label was passed to the constructor; otherwise _label is null.
        /// </summary>
        public void SetLabel(string label)
            {
            _label.Text = label;
            }
        /// <summary>
        /// The selected object is cast to T, so it must be a T.
        /// </summary>
        public void SetValues(List<T> values,object selected)
            {
            this.Values = values;
            this.SelectedItem = (T)selected;
            }
        /// <summary>
        /// Must line up by index with Values, because a count mismatch discards these labels on the
        /// next Values assignment.
        /// </summary>
        public List<string> ValueLabels { get; set; }

        public List<string> ValueImageRecource { get; set; }
        public List<T> Values { 
            set {
                _values = value;
                // Labels are dropped if their count no longer matches, or if they were generated
                // for the previous values, so that enum labels get regenerated below.
                if( _values?.Count != ValueLabels?.Count || ReferenceEquals(ValueLabels, _generatedLabels))
                    ValueLabels = null;
                if (_values == null)
                    return;
                if (ValueLabels == null && typeof(T).IsEnum) {
                    ValueLabels = Values.Select(v => LocalizedStrings.LocalizeEnum(v as Enum)).ToList();
                    _generatedLabels = ValueLabels;
                    }
                _picker.Items.Clear();
                // Image mode walks the image list and reads the label at the same index, so
                // ValueLabels must be set and be at least as long as ValueImageRecource. No plain
                // text items are added in this mode.
                if (ValueImageRecource != null) {

                    for(int ir = 0; ir < ValueImageRecource.Count; ir++) {
                        var image =QvxApp.StyleFactory.GetBitmap( ValueImageRecource[ir], 16);
                        var text= ValueLabels[ir];
                        _picker.Items.Add(new ImageListItem {  Text = text, Image = image });
                        }
                    return;
                    }
                if (ValueLabels != null)
                    {
                    foreach (var label in ValueLabels)
                        _picker.Items.Add(label);
                    }
                else if (_values != null)
                    {
                    foreach (T item in _values)
                        _picker.Items.Add(item.ToString());
                    }
                }

            get { 
                return _values;
                } 
            }
        /// <summary>
        /// Returns true when the item is found or the list is empty; otherwise it selects the first
        /// entry and returns false. OnNewValue is not suppressed here.
        /// </summary>
        public bool SetSelectedItem(T item)
            {
            SelectedItem = item;
            if (_picker.SelectedIndex == -1) {
                // item not found
                if (_picker.Items?.Count > 0) {
                    _picker.SelectedIndex = 0; // set to first
                    return false;
                    }
                }
            return true;
            }
        public T SelectedItem
            {
            get
                {
                    // Dropdown rows are added in the same order as _values, so the index maps
                    // straight back to the value.
                    return _picker.SelectedIndex == -1 ? default(T) : _values[_picker.SelectedIndex];
                }
            set
                {
                    // FindIndex gives -1 for an unknown value, which clears the dropdown
                    // selection.
                    int dex = _values.FindIndex((T x)=> x.Equals(value));

                    _picker.SelectedIndex = dex;
                }
            }
        bool _noevent;
        void SelectedIndexChanged(object sender, EventArgs e)
            {
            if (_noevent)
                return;
            var nw = OnNewValue;
            nw?.Invoke(SelectedItem);
            }

        public override bool Enabled
            {
            set
                {
                _picker.Enabled = value;
                if(_label!= null)
                    _label.Enabled = value;
                base.Enabled = value;
                }
            }
        public bool HasValue
            {
            get {
                return _picker.SelectedIndex>-1;
                }
            }
        public bool HasValues
            {
            get {
                if (_values == null)
                    return false;
                return _values.Count>0;
                }
            }
        /// <summary>
        /// Selects the value shared by all entries. [A, A] selects A, [A, B] stops at B and clears
        /// the selection, and an empty list leaves nothing selected.
        /// </summary>
        public void SetMultiValue(List<T> values)
            {
            _noevent = true;
            _picker.SelectedIndex = -1;
            for(int i =0; i < values.Count; i++)
                {
                if (i == 0) {
                    SelectedItem = values[i]; // set to first
                    }
                else if(object.Equals(SelectedItem, values[i]) ==false)
                    {
                    _picker.SelectedIndex = -1;
                    break;
                    }
                }
            _noevent = false;
            }
        public void SetValue(T value)
            {

            // A single value never conflicts, so this selects it without firing OnNewValue.
            this.SetMultiValue(new List<T> { value });
            }
        }
    }
