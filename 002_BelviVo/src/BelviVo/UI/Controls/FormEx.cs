/*
 * Builds a dialog-style form owned by the application's main window, kept out of the taskbar and
 * never minimized or maximized. One constructor shows a given control directly. The other wraps it
 * between a greeting description and a button row with an optional help link and OK button. When
 * position restoring is on, saved bounds are applied before loading and stored again on closing.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Localization;

namespace BelviVo.UI.Controls
{
	/// <summary>
	/// Form that supports remembering window bounds and disallows minimizing and maximizing
	/// </summary>
	public class FormEx : Form
	{
		/// <summary>
		/// Set by both constructors and read in OnPreLoad and OnClosing, so restoring and saving
		/// bounds are switched together.
		/// </summary>
		bool _restorePosition;

        public FormEx(string title, Control control, bool resizable = true, bool restorePosition = true)
        {
            Title = title;
            Owner = QvxApp.MainWindow;
            Icon = QvxApp.MainWindow.Icon;

            Content = control;

            // size
            MinimumSize = new Size(300, 200);
            ShowInTaskbar = false;
            Resizable = resizable;
            _restorePosition = restorePosition;

            Maximizable = false;
            Minimizable = false;

            SizeChanged += (s, e) =>
            {
            };
        }

        public FormEx(string title, string GreetingMessage, Control control, string wikichapter, Action okaction = null, bool resizable = true, bool restorePosition = true)
        {
            Title = title;
            // Owner and icon are copied only when a main window exists; otherwise the form stays
            // unowned with its default icon.
            if (QvxApp.MainWindow != null)
            {
                Owner = QvxApp.MainWindow;

                Icon = QvxApp.MainWindow.Icon;
            }
            ShowInTaskbar = false;

            LinkButton help = new LinkButton() { Text = AppResources.HelpPageTitle };
            // The link is always added to the row but hidden when no chapter is given.
            help.Visible = !String.IsNullOrEmpty(wikichapter);
            help.Click += (s, e) => { Helper.OpenWiki(wikichapter); };

            Button ok = null;
            // Without an action no OK button is created, so its cell in the button row holds a
            // null control.
            if( okaction != null )
            {
                ok = new Button() { Text = AppResources.DialogOk };
                ok.Click += (s, e) => 
                { 
                    // The action runs before Close, so if it throws the form stays open.
                    okaction();
                    Close();
                };
            }

            TableLayout buttons = new TableLayout
            {
                Padding = new Padding(6, 12, 6, 6),
                Spacing = new Size(6, 0),
                Rows =
                {
                    new TableRow(new TableCell ((Control)(help)),null,
                     new TableCell ((Control)(ok)))
                },
            };

            TableLayout layout = new TableLayout();
            layout.Padding = 0;
            layout.Rows.Add(new TableRow(new TableCell(StandardLayouts.ADescription(GreetingMessage))));
            // Only this row scales in height, so extra space from resizing goes to the given
            // control while the greeting and buttons keep their size.
            layout.Rows.Add(new TableRow(new TableCell((Control)(control))) { ScaleHeight = true });
            layout.Rows.Add(new TableRow(new TableCell((Control)(buttons))));

            Content = layout;

            // size
            MinimumSize = new Size(300, 200);
            Resizable = resizable;
            _restorePosition = restorePosition;

            Maximizable = false;
            Minimizable = false;
        }

        protected override void OnPreLoad(EventArgs a)
        {
            base.OnPreLoad(a);
            if (_restorePosition)
            {
                // Applied before the window loads so it first appears at the remembered place.
                EtoHelper.RestoreWindowBounds(this);
            }
        }

        protected override void OnSizeChanged(EventArgs a)
        {
            base.OnSizeChanged(a);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs a)
        {
            base.OnClosing(a);

            if(_restorePosition)
            {
                // Saved on every close attempt while restoring is enabled, for OnPreLoad to use
                // the next time.
                EtoHelper.SaveWindowBounds(this);
            }
        }
    }
}
