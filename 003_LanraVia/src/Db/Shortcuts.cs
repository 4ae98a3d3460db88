using System;
using Eto.Forms;

namespace LanraVia.Db
{
    /// <summary>
    /// The program's keyboard shortcuts, and their text form ("Ctrl+Shift+S").
    /// </summary>
    public static class Shortcuts
    {
        public static readonly Keys Zoom100Photos = Keys.D1;

        public static readonly Keys ZoomToFitPhotos = Keys.D4;

        public static readonly string SaveKey = GetKeyString(Keys.Control | Keys.S);

        /// <summary>
        /// The text form of a key combination: modifiers first, then the key, joined by "+".
        /// </summary>
        public static string GetKeyString(Keys keys)
        {
            string text = "";
            if ((keys & Keys.Control) != 0)
                text += "Ctrl+";
            if ((keys & Keys.Shift) != 0)
                text += "Shift+";
            if ((keys & Keys.Alt) != 0)
                text += "Alt+";
            if ((keys & Keys.Application) != 0)
                text += "Cmd+";
            Keys key = keys & Keys.KeyMask;
            if (key >= Keys.D0 && key <= Keys.D9)
                return text + (char)('0' + (key - Keys.D0));
            return text + key;
        }

        /// <summary>
        /// Reads the text form back; a part that names no key gives Keys.None.
        /// </summary>
        public static Keys Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return Keys.None;
            Keys keys = Keys.None;
            foreach (string part in text.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part.Trim();
                if (name.Equals("Ctrl", StringComparison.OrdinalIgnoreCase) || name.Equals("Control", StringComparison.OrdinalIgnoreCase))
                    keys |= Keys.Control;
                else if (name.Equals("Shift", StringComparison.OrdinalIgnoreCase))
                    keys |= Keys.Shift;
                else if (name.Equals("Alt", StringComparison.OrdinalIgnoreCase))
                    keys |= Keys.Alt;
                else if (name.Equals("Cmd", StringComparison.OrdinalIgnoreCase) || name.Equals("Application", StringComparison.OrdinalIgnoreCase))
                    keys |= Keys.Application;
                else if (name.Length == 1 && char.IsDigit(name[0]))
                    keys |= Keys.D0 + (name[0] - '0');
                else if (Enum.TryParse(name, true, out Keys key) && (key & ~Keys.KeyMask) == 0)
                    keys |= key;
                else
                    return Keys.None;
            }
            return keys;
        }
    }
}
