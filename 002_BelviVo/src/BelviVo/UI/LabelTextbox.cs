/*
 * Wraps one text control, either a single-line TextBox or a read-only multi-line TextArea, in a
 * stack layout and exposes its text, read-only state, selection and placeholder through type
 * checks on that control. Text written through SetValue is kept from raising the change and key
 * events, which only the single-line form raises.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public partial class LabelTextbox : StackLayout    {

        Label _label;

        public delegate void   ValueChangedDelegate(TextControl sender );
        public event    ValueChangedDelegate OnNewValue;

        public delegate void   EnterPressedDelegate(TextControl sender );
        public event    EnterPressedDelegate OnEnterPressed;        
        public event    EnterPressedDelegate OnEscPressed;

        TextControl     _textBox;
        /// <summary>
        /// True while SetValue writes Text, so the TextChanged and KeyDown handlers return without
        /// raising any event.
        /// </summary>
        bool _noevent;
       

        public string           Text { get => _textBox.Text; set => _textBox.Text = value; }        
        /// <summary>
        /// Setter only; it maps onto ReadOnly of whichever control the constructor built.
        /// </summary>
        public     bool         Writable {  set { if (_textBox is TextArea) (_textBox as TextArea).ReadOnly = !value; else if (_textBox is TextBox) (_textBox as TextBox).ReadOnly = !value; } }        
        /// <summary>
        /// Only the multi-line TextArea has a selection here; in single-line mode the getter
        /// returns null and the setter does nothing.
        /// </summary>
        public     string       SelectedText {  get { if (_textBox is TextArea) return (_textBox as TextArea).SelectedText; return null; } set { if (_textBox is TextArea) (_textBox as TextArea).SelectedText = value; } }        

        /// <summary>
        /// Only the single-line TextBox takes a placeholder; in multi-line mode the value is
        /// dropped.
        /// </summary>
        public string Placeholder { set { if (_textBox is TextBox) (_textBox as TextBox).PlaceholderText = value; else return; } }



        /// <summary>
        /// Set a new value
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(string value)
        {
            _noevent = true;
            SetValue(new List<string>() { value });
            _noevent = false;
        }


        /// <summary>
        /// Set a new value indicating more than one choice
        /// </summary>
        /// <param name="values"></param>
        public void SetValue(List<string>  values)
        {
            _noevent = true;
            Text = "";
            // Text ends as the value shared by all entries, or empty if any differ: ["a","a"]
            // gives "a", ["a","b"] gives "", and an empty list gives "".
            for (int i = 0; i < values.Count; ++i)
            { 
                if (i==0)
                {
                    Text = values[i];
                }
                else
                {
                    if (Text != values[i])
                    {
                        Text = "";
                        break;
                    }
                }
            }
            _noevent = false;
        }


        public       string     Label { get { return _label.Text; } }
        public override void Focus()
        {
            _textBox.Focus();
        }
        /// <summary>
        /// False after SetValue was given differing values, since that leaves Text empty.
        /// </summary>
        public       bool       HasValue { get { return (Text != ""); } }


        public LabelTextbox(string text,bool multiline = false)
        {
            // The multi-line branch starts read-only and attaches no handlers, so OnNewValue,
            // OnEnterPressed and OnEscPressed are raised only in single-line mode.
            if (multiline)
            {
                TextArea t = new TextArea(); 

                _textBox = t;
                t.AcceptsReturn = true;
                t.SpellCheck = false;
                t.BackgroundColor = Colors.White;
                t.ReadOnly = true;
            }
            else
            {
                TextBox t = new TextBox();    
                _textBox = t;

                t.BackgroundColor = Colors.White;
                t.Width = 150;
                // Raises OnNewValue with the TextBox as sender for each change not made by
                // SetValue.
                t.TextChanged += delegate (object s, EventArgs  e) 
                {
                    if (_noevent) return;
                    OnNewValue?.Invoke(t); 
                };
                t.KeyDown += delegate (object s, KeyEventArgs e)
                {
                    if (_noevent) return;

                    // Enter and Escape are marked Handled so the TextBox does not process them
                    // further; all other keys pass through untouched.
                    if ( e.Key == Keys.Enter )
                    {
                        e.Handled = true;
                        OnEnterPressed?.Invoke(t);
                        return;
                    };
                    if (e.Key == Keys.Escape)
                    {
                        e.Handled = true;
                        OnEscPressed?.Invoke(t);
                        return;
                    };
                };

                t.AutoSelectMode = AutoSelectMode.OnFocus;
            };
        }
    }
}
