/*
 * Lays out a set of controls as rows of toolbar items that wrap to the parent's width. The
 * constructor keeps the controls in order, gives buttons a transparent background, and inserts a
 * circle image marker before each button whose string Tag differs from the previous button's. On
 * every size change, and whenever a section is shown or hidden, Recontent measures the visible
 * items, packs them greedily into horizontal rows, and rebuilds the vertical stack only when the
 * row layout's counts change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Icons;

namespace BelviVo.UI.Controls
{
    public class WrappingGroupedButtonToolbar : Panel
    {
        int SPACING  = 2;
        Padding padding = new Padding(3,3,3,3);
        List<Control> _buttons;
        StackLayout _stack;
        int _size;
        public WrappingGroupedButtonToolbar(float fillShadeBrightness, params Control[] controls)
        {
            _stack = StandardLayouts.VerticalMargin(0, padding);
            _stack.BackgroundColor = fillShadeBrightness > 0f ? Color.FromGrayscale(fillShadeBrightness, 1f) : Colors.Transparent;

            Content = _stack;

            _buttons = new List<Control>();
            var controlsList = controls.ToList();
            var firstControl = controlsList.FirstOrDefault();
            // lastTag starts as the first control's Tag, so a leading button gets no marker; a
            // later button with a different Tag, null included, does.
            string lastTag = firstControl?.Tag as string;
            foreach (var item in controlsList)
            {
                if (item == null)
                    continue;

                if (item is Button button)
                {
                    button.BackgroundColor = Colors.Transparent;
                    var tag = button.Tag as string;
                    if (tag != lastTag)
                    {
                        lastTag = tag;
                        _buttons.Add(ButtonWrapper(tag));
                    }
                    _buttons.Add(button);
                }
                else
                    _buttons.Add(item);
            }
        }
        public void ShowSectionOnly(string sectionName, bool visible)
        {
            foreach (var item in _buttons)
            {
                // Matching is by Tag suffix, so a section's marker, which carries the same Tag, is
                // hidden or shown together with its buttons; items whose Tag is not a string are
                // never touched.
                if (item.Tag as string != null && (item.Tag as string).EndsWith(sectionName))
                {
                    item.Visible = visible;
                }
            }
            Recontent();
        }
        void Recontent()
        {
            // Until the panel has a parent there is no width to wrap against, so nothing is laid
            // out.
            if (Parent == null)
                return;

            _size = (int)(Parent.Width / EtoHelper.ScreenDpiFactor);

            List< List<Control>> itemsList = new List<List<Control>>();
            List < Control > currentItems = null;
            var rowWidth = 0;
            var spacing = SPACING;
            foreach (var item in _buttons)
            {
                if (!item.Visible)
                    continue;
                var itemWidth = GetItemWidth(item);

                // Example: _size 100, padding 3+3, items 40 wide, spacing 2: the row starts at 6,
                // grows to 48, then 90, and a third item would reach 132, so it opens a new row.
                // The first item of a row is always placed, so an item wider than _size sits alone
                // on its own row.
                if (currentItems == null || rowWidth + itemWidth + spacing > _size)
                {
                    currentItems = new List<Control>();
                    itemsList.Add(currentItems);
                    rowWidth = _stack.Padding.Left + _stack.Padding.Right;
                }
                currentItems.Add(item);
                rowWidth += itemWidth + spacing;
            }

            // Only counts are compared: the existing rows are kept when there are as many rows as
            // before and each holds the same number of items.
            var recontent = _stack.Items.Count != itemsList.Count;
            if (!recontent)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    if ((_stack.Items[i].Control as StackLayout).Items.Count != itemsList[i].Count)
                    {
                        recontent = true;
                        break;
                    }
                }
            }

            if (recontent)
            {
                _stack.Items.Clear();
                foreach (var item2 in itemsList)
                {
                    var stackLayout = new StackLayout(item2.Select(c => new StackLayoutItem(c, false)).ToArray()) { Orientation = Orientation.Horizontal, Spacing = SPACING };
                    stackLayout.Padding = 0;
                    stackLayout.VerticalContentAlignment = VerticalAlignment.Top;
                    _stack.Items.Add(stackLayout);
                }
            }

            // rowWidth stays 0 only when no item is visible, since any placed item adds at least
            // the spacing; the stack is then hidden.
            _stack.Visible = rowWidth > 0;
        }
        int GetItemWidth(Control control)
        {
            if (control == null)
                return 0;

            int width = 0;
            // An explicit width wins; otherwise buttons are estimated as image width plus 8 per
            // text character, images use their image width, and anything else counts as 16, all
            // scaled by the screen DPI factor.
            if (control.Width > 0)
                width = control.Width;
            else if (control is StatusButton statusButton)
                width = (statusButton.Image?.Width ?? 0) + (string.IsNullOrEmpty(statusButton.Text) ? 0 : statusButton.Text.Length * 8);
            else if (control is Button button)
                width = (button.Image?.Width ?? 0) + (string.IsNullOrEmpty(button.Text) ? 0 : button.Text.Length * 8);
            else if (control is ImageView imageView)
                width = imageView.Image.Width;
            else
                width = 16;

            return (int)(width / EtoHelper.ScreenDpiFactor);
        }
        public static Control ButtonWrapper(string tag = null)
        {
            // The marker carries the section's Tag, which lets ShowSectionOnly hide it along with
            // that section.
            var view = new ImageView { BackgroundColor = Colors.Transparent, Image = IconFactory.GetToolbarDynamicIcon("CircleOutlined", 0, 2), Size = EtoHelper.ButtomImageSize, Tag = tag };
            return view;
        }
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Each resize reflows the rows to the new parent width.
            Recontent();
        }
    }
}
