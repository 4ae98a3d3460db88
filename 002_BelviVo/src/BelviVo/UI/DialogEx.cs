/*
 * Builds a dialog that stacks a heading, a caller-supplied control that takes any extra height,
 * and a bottom row holding a keep-open checkbox, a help link, an optional extra link and OK/Cancel
 * buttons. The constructor decides which buttons exist: OK only when an action is given, Cancel
 * unless suppressed. These buttons become DefaultButton and AbortButton, which the later methods
 * relabel or focus. When position restoring is on, the position is restored in OnPreLoad and saved
 * in OnClosing.
 */
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Localization;

namespace BelviVo.UI
{
    public partial class DialogEx : Dialog
    {
        private CheckBox _checkboxKeepopen;
        private bool _restorePosition;
        private LinkButton _extraLink;

        /// <summary>
        /// Passes no okaction, so this dialog has no OK button; it restores its position, is
        /// resizable and keeps the Cancel button.
        /// </summary>
        public DialogEx(string title, string text, Control content, string finalWikiChapter) : this(title, text, content, finalWikiChapter, null, true, true, false) { }

        // The "ok" button runs okaction and then closes the dialog unless keepopen is checked.
        public DialogEx(string title, string text, Control content, string finalWikiChapter, Action okaction = null, bool restorePosition = true, bool setresizable = true, bool noCancelButton = false)
        {
            Title = title;
            Owner = QvxApp.MainWindow;
            Icon = QvxApp.MainWindow.Icon;
            MinimumSize = new Size(300, 200);
            Size = new Size(400, 350);
            Resizable = setresizable;
            _restorePosition = restorePosition;

            _checkboxKeepopen = new CheckBox();
            _checkboxKeepopen.Text = Resources7.r2229;

            Button okButton = null;
            if (okaction != null)
            {
                okButton = new Button();
                okButton.Text = AppResources.DialogOk;
                okButton.Click += delegate
                {
                    okaction();
                    // Checked is a nullable bool, so its Value is read; the dialog closes only
                    // when the box is unchecked.
                    bool? keepopen = _checkboxKeepopen.Checked;
                    if (!keepopen.Value) Close();
                };

                // DefaultButton is assigned only here, so it exists only when okaction was given;
                // DialogEx_Shown focuses it.
                DefaultButton = okButton;
            }

            Button cancelButton = null;
            if (!noCancelButton)
            {
                cancelButton = new Button();
                cancelButton.Text = AppResources.DialogCancel;
                cancelButton.Click += delegate { Close(); };

                // AbortButton is set only when the Cancel button exists, and SetCancelButton and
                // SetCloseButton only relabel it.
                AbortButton = cancelButton;
            }

            LinkButton link = new LinkButton();
            link.Text = AppResources.HelpPageTitle;
            // A null or empty chapter hides the help link, while its click handler is still
            // attached.
            link.Visible = !string.IsNullOrEmpty(finalWikiChapter);

            link.Click += (s, e) => { Helper.OpenWiki(finalWikiChapter); };

            _extraLink = new LinkButton();
            _extraLink.Visible = false;

            // Button row
            var l = new TableLayout();
            l.Padding = new Padding(6, 12, 6, 6);
            l.Spacing = new Size(6, 0);
            // The null cell sits between the links and the buttons, and okButton or cancelButton
            // are null here when they were not created.
            l.Rows.Add(new TableRow(new TableCell[] { _checkboxKeepopen, link, _extraLink, null, okButton, cancelButton }));

            TableLayout table = new TableLayout();
            table.Padding = new Padding(0);
            table.Rows.Add(new TableRow(new TableCell[] { StandardLayouts.AnHeading(text) }));
            // ScaleHeight makes the content row take the extra height, so the heading and button
            // row keep their natural size.
            table.Rows.Add(new TableRow(new TableCell[] { content }) { ScaleHeight = true });
            table.Rows.Add(new TableRow(new TableCell[] { l }));

            Content = table;
        }

        public void SetExtraLink(string text, string link)
        {
            // Each call adds another Click handler to the same link.
            _extraLink.Click += (a, b) => { Helper.OpenUrl(link); };
            _extraLink.Text = text;
            _extraLink.Visible = true;
        }

        public void SetCancelButton()
        {
            AbortButton.Text = AppResources.DialogCancel;
        }

        public void SetCloseButton()
        {
            AbortButton.Text = AppResources.CloseButton;
        }

        // Called before it is shown
        protected override void OnPreLoad(EventArgs a)
        {
            base.OnPreLoad(a);

            // Restoring here and saving in OnClosing are both skipped when restorePosition was
            // false.
            if (!_restorePosition) return;

            EtoHelper.RestoreWindowPos(this);
        }

        protected override void OnSizeChanged(EventArgs a)
        {
            base.OnSizeChanged(a);
        }

        protected override void OnClosing(CancelEventArgs a)
        {
            base.OnClosing(a);
            if (!_restorePosition) return;

            EtoHelper.SaveWindowPos(this);
        }

        public void SetFocus()
        {
            Shown += DialogEx_Shown;
        }

        public void OnlyCloseButton()
        {
            // Hiding and unchecking the box means the OK button always closes the dialog.
            _checkboxKeepopen.Visible = false;
            _checkboxKeepopen.Checked = false;
        }

        public void SetKeepOpen()
        {
            _checkboxKeepopen.Visible = true;
            // Checking the box by default makes the OK button run its action without closing.
            _checkboxKeepopen.Checked = true;
        }

        private void DialogEx_Shown(object sender, EventArgs e)
        {
            DefaultButton.Focus();
        }
    }
}
