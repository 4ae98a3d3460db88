/*
 * Lays out a mix of controls in one horizontal table row and can mirror its buttons into a context
 * menu. The constructor puts each run of consecutive buttons that share a string tag into its own
 * horizontal stack cell. AddButtons later walks those stack cells in order and turns each group's
 * commands into menu items, so it depends on the layout the constructor built.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

namespace BelviVo.UI.Controls
{
    public class GroupedButtonToolbar : Panel
    {
        private int SPACING = 1;
        Eto.Drawing.Padding padding = new Eto.Drawing.Padding(3);

        /// <summary>
        /// A positive backColor is used as a grayscale level for the background; zero or below
        /// gives a transparent background.
        /// </summary>
        public GroupedButtonToolbar(float backColor, params Control[] controls)
        {
            //Layout
            TableLayout table = new TableLayout() { Padding = padding, Spacing = new Eto.Drawing.Size(16, 0), BackgroundColor = backColor > 0 ? Eto.Drawing.Color.FromGrayscale(backColor) : Eto.Drawing.Colors.Transparent };

            TableRow row = new TableRow();

            // Seeded with a value that differs from an empty tag, so the first button opens a
            // stack.
            string groupName = "placeholderText";
            StackLayout stackLayout = null;
            for (int i = 0; i < controls.Length; i++)
            {
                Control control = controls[i];

                // A null entry becomes an empty cell that is allowed to stretch, pushing later
                // cells apart.
                if (control == null)
                {
                    row.Cells.Add(new TableCell(null, true));
                }
                else if (!(control is Button))
                {
                    row.Cells.Add(control);
                }
                else
                {
                    control.BackgroundColor = Eto.Drawing.Colors.Transparent;
                    // It's a button, check if it has a group
                    string tagString = control.Tag as string;
                    // Only a change of tag opens a new stack. For example, tags "", "", "xA", ""
                    // give three stacks: two buttons, then one, then one. Null tags compare equal
                    // to each other, so consecutive untagged buttons also share a stack.
                    if (tagString != groupName)
                    {
                        // A new group starts a new stack layout in the row
                        groupName = tagString;
                        stackLayout = new StackLayout() { Orientation = Orientation.Horizontal, Padding = 0, Spacing = SPACING, VerticalContentAlignment = VerticalAlignment.Center };
                        row.Cells.Add(stackLayout);
                    }
                    stackLayout.Items.Add(control);
                }
            }

            table.Rows.Add(row);

            Content = table;
        }

        public void AddButtons(ContextMenuEx menu, bool isVertical)
        {
            ButtonMenuItem toolbarItem = (ButtonMenuItem)menu.Items.GetSubmenu(LanraVia.Localization.AppResources.TextToolbar, 0, true, true);
            ButtonMenuItem parentOfCommands = null;
            // The buttons of the current group
            List<Button> groupButtons = null;
            // Only stack cells hold buttons, so plain controls and spacer cells are skipped here.
            var enumerator = (Content as TableLayout).Rows[0].Cells.Where(c => c.Control is StackLayout).GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    groupButtons = ((enumerator.Current.Control as StackLayout).Children.Select(c => c as Button)).ToList();

                    // The first button's tag names the whole group, and a null tag counts as
                    // empty.
                    string group = (string)groupButtons.First().Tag ?? string.Empty;

                    // Tags end with the group name given to the button factories, so groups whose
                    // name ends in "Group" are left out of the menu.
                    if (group.EndsWith("Group"))
                        continue;

                    // In vertical mode all groups go into the toolbar submenu with separators
                    // between them. Otherwise each group gets its own submenu named after its tag.
                    if (isVertical)
                    {
                        parentOfCommands = toolbarItem;
                        parentOfCommands.Items.Add(new SeparatorMenuItem());
                    }
                    else
                        parentOfCommands = (ButtonMenuItem)toolbarItem.Items.GetSubmenu(group, 0, true, true);

                    // Apply main commands
                    foreach (var item in groupButtons)
                    {
                        Command command = item.Command as Command;
                        // The menu item shows the tooltip text. This overwrites the command's
                        // MenuText for every other use of that command too.
                        command.MenuText = command.ToolTip;
                        parentOfCommands.Items.Add(command.CreateMenuItem());
                    }
                }
            }
            finally
            {
                enumerator?.Dispose();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            {
                //Dummy to see what gets overridden.
                var x = Width;
            }

            {
                //Dummy to see what it contains
                var x = Parent.Width;
            }
        }
    }
}
