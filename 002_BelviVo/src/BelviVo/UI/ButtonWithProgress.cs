/*
 * Puts a button and a progress control side by side, re-raising the button's clicks as this
 * layout's Click event and exposing the progress control's ReportProgress delegate.
 */
using System;
using Eto.Forms;
using LanraVia;

namespace BelviVo.UI
{
    public class ButtonWithProgress : StackLayout
    {
        private ReportProgressControl _progress;
        private Button _button;

        public event EventHandler<EventArgs> Click;
    
        /// <summary>
        /// Read from the progress control on each access rather than stored.
        /// </summary>
        public ReportProgressDelegate ReportProgress => _progress.ReportProgress;
        
        public ButtonWithProgress(string btxt, int bwid=0, bool someProgress=true, bool dialogProgress=false)
        {
            _progress = new ReportProgressControl(false, dialogProgress, false);
            _button = new Button { Text=btxt, Enabled = someProgress};

            // A positive width also fixes the height at 23; for example, bwid 100 gives 100x23.
            if (bwid > 0)
                _button.Size = new Eto.Drawing.Size(bwid,23);
            
            _button.Click += _button_Click;

            Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            Items.Add(new StackLayoutItem(_button));
            // The true value makes the progress control take the remaining width.
            Items.Add(new StackLayoutItem(_progress, VerticalAlignment.Top, true));
        }

        public bool Enabled { get => _button.Enabled; set => _button.Enabled = value; } 
        private void _button_Click(object sender, EventArgs e)
        {
            // The sender is the inner button, not this layout.
            Click?.Invoke(_button, EventArgs.Empty);
        }
    }
}
