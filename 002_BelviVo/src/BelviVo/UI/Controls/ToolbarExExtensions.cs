/*
 * Builds toolbar buttons with a common style and size and tags each one with its group, so that
 * GroupedButtonToolbar can collect consecutive buttons with equal tags into one group. A button
 * built without a group name gets an empty tag.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Icons;

namespace BelviVo.UI.Controls
{
    public static class ToolbarExExtensions
    {
        /// <summary>
        /// The item must be a Command, or the cast throws. A missing MenuText or ToolTip is filled
        /// from the other, so "Save" with an empty tooltip gets the tooltip "Save".
        /// </summary>
        public static StatusButton ToStatusButton(this object item, string groupName = null)
        {
            Command command = (Command)item;
            if (string.IsNullOrEmpty(command.MenuText))
            {
                command.MenuText = command.ToolTip;
            }
            else if (string.IsNullOrEmpty(command.ToolTip))
            {
                command.ToolTip = command.MenuText;
            }
            StatusButton button = new StatusButton(command.Image);
            button.Command = command;
            button.ToolTip = command.ToolTip;
            button.Enabled = command.Enabled;
            button.Size = EtoHelper.ButtomImageSize;
            button.Style = "UserNotification";
            if (groupName != null)
                button.Tag = "Win32Apis" + groupName;
            else
                button.Tag = string.Empty;
            // Keeps the button's enabled state in step with the command. The handler is never
            // removed, so the command keeps a reference to the button.
            command.EnabledChanged += delegate
            {
                button.Enabled = command.Enabled;
            };
            return button;
        }

        /// <summary>
        /// The casts need text and toolTip to be strings or null, and the icon result to be an Eto
        /// image.
        /// </summary>
        public static Button CreateButton(object text, object toolTip, object icon, string groupName = null)
        {
            {
                return new Button()
                {
                    Text = (string)text,
                    ToolTip = (string)toolTip,
                    Image = (Eto.Drawing.Image)IconFactory.GetToolbarDynamicIcon(icon, 0, 2),
                    Style = "UserNotification",
                    Size = EtoHelper.ButtomImageSize,
                    Tag = groupName == null ? (object)string.Empty : (object)("Win32Apis" + groupName)
                };
            }
        }
    }
}
