/*
 * Panel that lays controls out in horizontal rows of a fixed size, stacked vertically. It also
 * keeps a flat list of every added control in Items. DBK appends a control, and hBb empties the
 * rows, the layout and the list.
 */
using BelviVo.Gps;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class WrappingStacklayout:Eto.Forms.Panel
    {
        private List<Eto.Forms.Control> gov;
        private int _controlsPerLine = 0;
        private Eto.Forms.StackLayout _layout;
        /// <summary>
        /// The row that is currently being filled; it is null until the first add and after hBb.
        /// </summary>
        private Eto.Forms.StackLayout _row = null;

        public List<Eto.Forms.Control> Items
        {
            get
            {
                return gov;
            }
            set
            {
                gov = value;
            }
        }

        /// <param name="controlsPerLine"></param>
        public WrappingStacklayout(int controlsPerLine)
        {
            Items = new List<Eto.Forms.Control>();
            _controlsPerLine=controlsPerLine;
            _layout = new Eto.Forms.StackLayout
                {
                    Orientation = Eto.Forms.Orientation.Vertical,
                    Padding = 0,
                    Spacing = 6
                };
            Content = _layout;

        }

        /// <param name="control"></param>
        public void DBK(Eto.Forms.Control control)
        {
            // Starts a new row when the current one is full. With 3 per line, the fourth control
            // opens the second row.
            if (_row == null || _row.Items.Count == _controlsPerLine)
            {
                _row = new Eto.Forms.StackLayout
                {
                    Padding = 0,
                    Orientation = Eto.Forms.Orientation.Horizontal,
                    Spacing = 6
                };
                _layout.Items.Add(_row);
            }
            _row.Items.Add(control);
            Items.Add(control);
        }

        public void hBb()
        {
            Items.Clear();
            // Clearing _row makes the next add start a fresh row instead of using one that was
            // removed from the layout.
            _row = null;
            _layout.Items.Clear();
        }
    }
}
