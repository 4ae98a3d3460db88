/*
 * Shows a labelled text box holding a file path next to a small button that opens a file dialog
 * seeded with the current path. When the dialog returns a non-empty name, the path is stored in
 * the text box and the OnNewValue handlers are called with this control as sender. Handlers are
 * added and removed through lock-free compare-exchange loops on a shared delegate field.
 */
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI
{
    public class OpenFilePickerControl : Panel
    {
        public delegate void ValueChangedDelegate(Control sender);
        /// <summary>
        /// Backing field for OnNewValue, null while no handler is attached.
        /// </summary>
        private ValueChangedDelegate _onNewValue;

        private LabelTextbox _filename;

        public OpenFilePickerControl(
            FileDialogPurpose purpose,
            string labelText = null,
            int labelWidth = 0)
        {
            if (labelText == null)
                labelText = AppResources.MenuFile;

            _filename = new LabelTextbox(labelText, "", labelWidth, 0, false, true, "");
            Button okButton = new Button
            {
                Text = Wj.SJ0.Q903(346),
                Width = 30
            };
            okButton.Click += (sender, e) =>
            {
                var fn = OpenFileDialogEx.OpenFileWithMemoryDialog(purpose, Wj.SJ0.Q903(138994) + purpose.ToString(),
                    Value, this);
                // A cancelled dialog (null or empty result) leaves Value unchanged and calls no
                // handler.
                if (string.IsNullOrEmpty(fn)) return;
                Value = fn;
                // Reading the field once into a local means a handler removed on another thread
                // between the null check and the call cannot cause a null invocation.
                var cb = _onNewValue;
                if (cb != null) cb(this);
            };
            Content = StandardLayouts.CenterVertical(new object[]
            {
                new StackLayoutItem(_filename, HorizontalAlignment.Stretch, true),
                okButton
            });
        }

        public string Value
        {
            get { return _filename.Text; }
            set { _filename.Text = value; }
        }

        public event ValueChangedDelegate OnNewValue
        {
            add
            {
                ValueChangedDelegate oldValue, cmp;
                do
                {
                    oldValue = _onNewValue;
                    cmp = (ValueChangedDelegate)System.Delegate.Combine(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onNewValue, cmp, oldValue) != oldValue);
            }

            remove
            {
                ValueChangedDelegate oldValue, cmp;
                do
                {
                    oldValue = _onNewValue;
                    // Delegate.Remove yields null once the last handler is removed.
                    cmp = (ValueChangedDelegate)System.Delegate.Remove(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _onNewValue, cmp, oldValue) != oldValue);
            }
        }
    }
}
