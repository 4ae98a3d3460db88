using Eto.Forms;

namespace BelviVo.UI
{
    public partial class ExpanderEx
    {
        /// <summary>
        /// An expander headed by title; with rememberState whether it is open is kept in the
        /// dialog settings under its title, and expanded is only the first state.
        /// </summary>
        public ExpanderEx(string title, bool expanded, bool rememberState = false)
        {
            Header = new Label { Text = title };
            Expanded = expanded;
            if (!rememberState || title == null)
                return;
            var states = QvxApp.Settings.Dialogs.Expanded;
            if (states.TryGetValue(title, out bool stored))
                Expanded = stored;
            ExpandedChanged += (s, e) => states[title] = Expanded;
        }
    }
}
