using Eto.Wpf.Forms.Controls;
using Eto.Wpf.Forms.Menu;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BelviVo.Windows
{
    public partial class EtoStuff
    {
        private static Brush AlternateRowsColor;
        private static Brush MouseOverCellColor;
        private static Brush Green;
        private static Brush SplitterColor;

        private static readonly Style disabledImageButtonGrayStyle;
        private static readonly Style mouseOverHighlightStyle2;
        private static readonly Style mouseOverHighlightStyle;
        private static readonly Style dragOverHighlightStyle;

        private static Style DisabledImageButtonGrayStyle
        {
            get { return disabledImageButtonGrayStyle; }
        }

        private static Style MouseOverHighlightStyle2
        {
            get { return mouseOverHighlightStyle2; }
        }

        private static Style MouseOverHighlightStyle
        {
            get { return mouseOverHighlightStyle; }
        }

        private static Style DragOverHighlightStyle
        {
            get { return dragOverHighlightStyle; }
        }

        /// <summary>
        /// The brushes and styles are built once and shared by every control that uses them.
        /// </summary>
        static EtoStuff()
        {
            AlternateRowsColor = new SolidColorBrush(Color.FromRgb(242, 249, 255));
            MouseOverCellColor = new SolidColorBrush(Color.FromRgb(229, 243, 255));
            Green = new SolidColorBrush(Color.FromRgb(1, 243, 1));
            SplitterColor = new SolidColorBrush(Color.FromRgb(217, 217, 217));

            //disabled buttons are drawn faded
            var disabledStyle = new Style();
            var disabledTrigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            disabledTrigger.Setters.Add(new Setter { Property = UIElement.OpacityProperty, Value = 0.3 });
            disabledStyle.Triggers.Add(disabledTrigger);
            disabledImageButtonGrayStyle = disabledStyle;

            var mouseOverStyle2 = new Style();
            var mouseOverTrigger2 = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            // Hovered elements fade slightly to 0.8 opacity.
            mouseOverTrigger2.Setters.Add(new Setter { Property = UIElement.OpacityProperty, Value = 0.8 });
            mouseOverStyle2.Triggers.Add(mouseOverTrigger2);
            mouseOverHighlightStyle2 = mouseOverStyle2;

            var mouseOverStyle = new Style();
            var mouseOverTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            // Hovered cells get the light blue background with black text.
            mouseOverTrigger.Setters.Add(new Setter { Property = Control.BackgroundProperty, Value = MouseOverCellColor });
            mouseOverTrigger.Setters.Add(new Setter { Property = Control.ForegroundProperty, Value = Brushes.Black });
            mouseOverStyle.Triggers.Add(mouseOverTrigger);
            mouseOverHighlightStyle = mouseOverStyle;

            // An empty style with no setters or triggers.
            dragOverHighlightStyle = new Style();
        }

        public EtoStuff()
        {
        }

        /// <summary>
        /// Checks both left and right keys, so either side counts.
        /// </summary>
        private static bool IsModifierKeyDown()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        public static void SetupStyles()
        {
            //main dialogs:
            //  ... for ButtonHandler/Button
            Eto.Style.Add<ButtonHandler>(null, (handler) =>
            {
                var control = handler.Control;
                // A transparent border hides the frame. Keeping the thickness at 1 leaves the
                // button size unchanged.
                control.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                control.BorderThickness = new System.Windows.Thickness(1);


                //disable all text on alpharise buttons
                if (handler.Text != null && handler.Text.StartsWith("#alpharise"))
                    handler.Text = "";


                // Replaces any existing style on the button. The only effect is 0.3 opacity while
                // it is disabled.
                control.Style = EtoStuff.DisabledImageButtonGrayStyle;


                // Focusable="False">
                control.Focusable = false;

            });

            //main dialogs:
            //  ...GridSplitter
            Eto.Style.Add<SplitterHandler>(null, StyleSplitter);


            //right click context menu on the dem/raster view
            Eto.Style.Add<ContextMenuHandler>("context_menu_header", (handler) =>
            {
                var cm = handler.Control;

                System.Action<double> scalefont = (double f) =>
                {
                    // Only direct MenuItem children are scaled. Separators and nested submenu
                    // items keep their size.
                    foreach (var item in cm.Items)
                    {
                        var mi = item as MenuItem;
                        if (mi != null)
                        {
                            mi.FontSize = mi.FontSize * f;
                        }
                    }
                };

                cm.Opened += (sender, e) =>
                {
                    scalefont(2.0); //increase all
                };

                cm.Closed += (sender, e) =>
                {
                    // Must stay the reciprocal of the factor used on open, or the font drifts with
                    // each use. A 12 point item becomes 24 while open and 12 again after closing.
                    scalefont(0.5);
                };

            });

            //main dialogs:
            //  ... associations GridView
            Eto.Style.Add<GridViewHandler>(null, (handler) =>
            {
                // Turns off WPF data binding trace output for the whole process. It runs again
                // each time a grid view is styled.
                System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = System.Diagnostics.SourceLevels.Off;

                Point p0 = default(Point);
                // Captured by both mouse handlers, so each grid keeps its own pressed row and
                // position between press and release.
                object row = null; //row which the user has been clicked on

                var swcgrid = handler.Control; //WPF control

                // Only rows in view get visual containers, so large grids stay responsive.
                swcgrid.EnableRowVirtualization = true;

                swcgrid.PreviewMouseDown += (sender, e) =>
                {
                    System.Diagnostics.Debug.WriteLine("GridView: SelectionChanged:" + swcgrid.SelectedItems);

                    //ignore control key behaviors
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        return;

                    // Cleared on every press, so a row recorded by an earlier press cannot narrow
                    // the selection on a later release.
                    row = null;

                    //if the user holds the left click to move rows around, keep the others selected, selection will happen on mouse_up below
                    if (e.LeftButton == MouseButtonState.Pressed && swcgrid.SelectedItems.Count > 1)
                    {
                        var pt = e.GetPosition(swcgrid);

                        //this gets the model/row "object", so we can compare it to the selected objects
                        row = handler.GetCellAt(new Eto.Drawing.PointF((float)pt.X, (float)pt.Y), out _, out _);

                        if (swcgrid.SelectedItems.Contains(row))
                        {
                            swcgrid.Focus();

                            // Prepare for the potential drag-move, and record the mouse down position
                            p0 = e.GetPosition(swcgrid);

                            // Marking the press handled stops the grid's own click handling, which
                            // would otherwise collapse the selection to the pressed row before a
                            // drag could start.
                            e.Handled = true; //prevent the SelectedItems from resetting on clicks
                        }
                        // Presses on a row outside the current selection are not handled, so the
                        // grid selects that row in its usual way.
                        return;
                    }

                    // Right-click?
                    if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
                    {
                        // setting Focus is essential - otherwise the selection context menu gets weird
                        swcgrid.Focus();
                    }
                };


                swcgrid.PreviewMouseUp += (sender, e) =>
                {
                    //we have selected multiple items, and use LEFT CLICK to "forget them" by clicking on one...
                    System.Diagnostics.Debug.WriteLine("GridView: mouse was moved before mouse up");

                    // Same check as the press handler, so Ctrl or Shift clicks keep the grid's
                    // normal extend and toggle behaviour on release too.
                    if (EtoStuff.IsModifierKeyDown())
                        return; //control key = keep each row selected

                    // The positions must match exactly, so any mouse movement between press and
                    // release, even one pixel, keeps the multi-selection. Only a still click
                    // narrows it to the clicked row.
                    if (row != null && p0 == e.GetPosition(swcgrid))
                    {
                        //mouse position is the same as it was on PreviewMouseDown, so probably a click = resetting the selection
                        swcgrid.SelectedItem = row;
                        e.Handled = true;
                    }
                };

            });

            //the TreeGrid has collapse/expand icons, so it goes directly on this control..
            //  ... tree grid view
            Eto.Style.Add<TreeGridViewHandler>(null, (handler) =>
            {
                // Same selection handling as the grid view above, with its own captured state per
                // control.
                var swcgrid = handler.Control; //WPF control

                Point p0 = default(Point);
                object row = null;

                //see above
                swcgrid.PreviewMouseDown += (sender, e) =>
                {
                    System.Diagnostics.Debug.WriteLine("GridView: SelectionChanged");

                    //ignore control key behaviors
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        return;

                    row = null;

                    //if the user holds the left click to move rows around, keep the others selected, selection will happen on mouse_up below
                    if (e.LeftButton == MouseButtonState.Pressed && swcgrid.SelectedItems.Count > 1)
                    {
                        var pt = e.GetPosition(swcgrid);
                        // The tree grid lookup has a single out value, unlike the grid view one.
                        row = handler.GetCellAt(new Eto.Drawing.PointF((float)pt.X, (float)pt.Y), out _);

                        if (swcgrid.SelectedItems.Contains(row))
                        {
                            swcgrid.Focus();

                            // Prepare for the potential drag-move, and record the mouse down position
                            p0 = e.GetPosition(swcgrid);

                            e.Handled = true; //prevent the SelectedItems from resetting on clicks
                        }
                        return;
                    }

                    // Right-click?
                    if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
                    {
                        // setting Focus is essential - otherwise the selection context menu gets weird
                        swcgrid.Focus();
                    }
                };

                swcgrid.PreviewMouseUp += (sender, e) =>
                {
                    //we have selected multiple items, and use LEFT CLICK to "forget them" by clicking on one...
                    System.Diagnostics.Debug.WriteLine("GridView: mouse was moved before mouse up");

                    if (EtoStuff.IsModifierKeyDown())
                        return; //control key = keep each row selected

                    if (row != null && p0 == e.GetPosition(swcgrid))
                    {
                        //mouse position is the same as it was on PreviewMouseDown, so probably a click = resetting the selection
                        swcgrid.SelectedItem = row;
                        e.Handled = true;
                    }
                };
            });
        }
    }
}
