using System;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Columns built from a property name given by the caller.
    /// </summary>
    public static partial class PresenterExtensions
    {
        /// <summary>
        /// The item's description text (its Info), of a fixed width.
        /// </summary>
        public static GridColumn Description(object headertext, int width)
        {
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell("Info") { VerticalAlignment = VerticalAlignment.Stretch },
                HeaderText = (string)headertext,
                AutoSize = false,
                Width = width
            };
        }

        /// <summary>
        /// Shows the property through format; the property name is also the sort column.
        /// </summary>
        public static GridColumn GetColumn(object propertyname, object headertext, Func<object, string> format)
        {
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell { Binding = Binding.Property<object>((string)propertyname).Convert(v => format(v)), VerticalAlignment = VerticalAlignment.Stretch },
                HeaderText = (string)headertext,
                SortColumn = (string)propertyname
            };
        }
    }
}
