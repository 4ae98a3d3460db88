/*
 * Keeps the details panel in step with the current selection. Name and rating edits call Save.
 * RefreshDetails marshals UpdateDetails onto the UI thread to rebuild tab visibility, the name box
 * and the rating from the selection. ApplyChanges lets any lazy tab page stop the apply before the
 * selection is passed to Mk0U. RequestSave keeps at most one timer while _timer is non-null. The
 * static helpers accept object arguments and cast them to the expected control types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        static DetailsControl()
        {
            // _lastTabIndex is static, so every DetailsControl shares one map from datatype to
            // int.
            _lastTabIndex = new Dictionary<EnumsConsts.eDatatypes, int>();
        }

        private void RequestSave()
        {
            // The flag is set before the timer check, so a request made while a timer exists still
            // marks data for saving without creating a second timer.
            _save = true;
            if (_timer != null)
            {
                return;
            }
            _timer = new UITimer(lDd);
            kk05(_timer, 0.5);
            Fk00(_timer);
        }

        internal void SelectListItem(int index)
        {
            // The index is forwarded to the explorer list only for trackpoint or route-waypoint
            // selections; otherwise the call does nothing.
            if (_xplorer != null && _selection.IsTrackpointOrRouteWp)
            {
                Kk0p(_xplorer.ListControl, index);
            }
        }

        internal void RefreshTabPages()
        {
            foreach (TabPage page in _lazyTabControl.Pages)
            {
                kk0R((LazyTabPage)page);
            }
        }

        public void UpdateSelection(Selection selection)
        {
            // Updates are ignored until a current selection exists.
            if (_selection == null)
            {
                return;
            }
            // When dk0F holds, the stored value comes from Ik0d(selection) rather than the
            // argument itself. Otherwise the argument is adopted only if it intersects the current
            // selection, so a disjoint selection leaves the panel unchanged.
            if (dk0F(_selection, selection))
            {
                _selection = (Selection)Ik0d(selection);
                RefreshDetails();
            }
            else if (_selection.Intersects(selection))
            {
                _selection = selection;
                RefreshDetails();
            }
        }

        /// <summary>
        /// Eto's Application.Invoke runs UpdateDetails on the UI thread, whichever thread calls
        /// this.
        /// </summary>
        public void RefreshDetails()
        {
            ((Application)gk0A()).Invoke(new Action(UpdateDetails));
        }

        private void OnApplyChangesClicked(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void OnApplyChangesRequested(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void ApplyChanges()
        {
            if (_xplorer == null)
            {
                return;
            }
            // Nothing is applied without an explorer or when hk0r returns null for the tab
            // control.
            if (hk0r(_lazyTabControl) == null)
            {
                return;
            }
            foreach (TabPage page in _lazyTabControl.Pages)
            {
                // The first page for which kk0q returns true ends the apply, so Mk0U is skipped
                // and later pages are not asked.
                if (kk0q((LazyTabPage)page))
                {
                    return;
                }
            }
            if (!hk0k(_selection))
            {
                Mk0U(rk0S(), _selection, this, SelectionCreator.Details);
            }
        }

        private void OnOptionsButtonClick(object sender, EventArgs e)
        {
            ContextMenuEx menu = new ContextMenuEx();
            if (lk0X(_showInXplorerCommand))
            {
                Lk0g(Ik0W(menu), _showInXplorerCommand.CreateMenuItem());
            }
            if (lk0X(_changeTableCommand))
            {
                Lk0g(Ik0W(menu), Kk0C(_changeTableCommand));
            }
            // The New command is rebuilt on each click from the selection's datatype and stored in
            // _newCommand. It is placed between separators, with the close command last.
            if (tk0I(_selection))
            {
                Command command = new Command(RD7);
                Pk08(command, hk0G(_selection.Datatype));
                _newCommand = command;
                ((MenuItemCollection)Ik0W(menu)).Add(new SeparatorMenuItem());
                Lk0g(menu.Items, Kk0C(_newCommand));
                ((MenuItemCollection)Ik0W(menu)).Add(new SeparatorMenuItem());
                ((MenuItemCollection)Ik0W(menu)).Add((MenuItem)Kk0C(_closeCommand));
            }
            // The menu is shown at the options button only if at least one item was added;
            // otherwise the click shows nothing.
            if (Qk0N(Ik0W(menu)) > 0)
            {
                Qk0l(menu, _optionsButton);
            }
        }

        private void OnRatingChanged(int value)
        {
            // Rating changes pass true as Save's second argument, while name changes pass false.
            Save(true, true);
        }

        private void OnNameChanged(TextControl control)
        {
            Save(true, false);
        }

        private void UpdateDetails()
        {
            // Maps toggle two tabs based on the first marked item and tracks toggle one; other
            // datatypes leave tab visibility as it was.
            if (_selection.Datatype == EnumsConsts.eDatatypes.Maps)
            {
                _lazyTabControl.SetTabVisible(ik0n(kk0v(33556314)), lk0f(_selection) ? ck0x(_selection.MarkFirstItem as MapItem) : false);
                _lazyTabControl.SetTabVisible(ik0n(kk0v(33556297)), lk0f(_selection) && !Yk03(wk0M(Fk04(_selection) as MapItem)) && !Tk0j(_selection.MarkFirstItem as MapItem));
            }
            else if (ak0Y(_selection) == EnumsConsts.eDatatypes.Tracks)
            {
                Ck0c(_lazyTabControl, ik0n(kk0v(33556291)), qk0y(_selection));
            }
            // The name box is editable only when qk0H and Yk0i are both false and the selection is
            // writable or hk0k holds. It is hidden for trackpoints.
            Ak0V(_txtName, !qk0H(_selection) && !Yk0i(_selection) && (_selection.IsWritable || hk0k(_selection)));
            _txtName.Visible = ak0Y(_selection) != EnumsConsts.eDatatypes.Trackpoints;
            // Distinct values give one entry per different value: items named A, A and B produce
            // [A, B].
            List<string> names = _selection.Select(m => m.Name).Distinct().ToList();
            _txtName.SetValue(names);
            List<int> ratings = _selection.Select(m => m.Rating).Distinct().ToList();
            _ratingControl.SelectFromValues(ratings);
            foreach (TabPage page in _lazyTabControl.Pages)
            {
                // Pages that do not implement IDetails reach Jk0m as null.
                Jk0m(page as IDetails);
            }
        }

        /// <summary>
        /// Each helper casts its object argument, so a wrong control type throws
        /// InvalidCastException.
        /// </summary>
        internal static void FocusControl(object control)
        {
            ((Control)control).Focus();
        }

        internal static void LazyLoadPage(object page)
        {
            ((LazyTabPage)page).LazyLoad();
        }

        internal static int GetSelectedIndex(object tabControl)
        {
            return ((TabControl)tabControl).SelectedIndex;
        }

        internal static void NotifyTabSelected(object page)
        {
            ((LazyTabPage)page).TabSelected();
        }

        internal static void AddRatingHandler(object ratingControl, object handler)
        {
            ((RatingControl)ratingControl).OnNewValue += (RatingControl.ValueChangedDelegate)handler;
        }

        internal static void SetAllowDrop(object control, bool allowDrop)
        {
            ((Control)control).AllowDrop = allowDrop;
        }

        internal static void AddNameChangedHandler(object textbox, object handler)
        {
            ((LabelTextbox)textbox).OnNewValue += (LabelTextbox.ValueChangedDelegate)handler;
        }

        internal static void AddEnterPressedHandler(object textbox, object handler)
        {
            ((LabelTextbox)textbox).OnEnterPressed += (LabelTextbox.EnterPressedDelegate)handler;
        }

        internal static void AddEscPressedHandler(object textbox, object handler)
        {
            ((LabelTextbox)textbox).OnEscPressed += (LabelTextbox.EnterPressedDelegate)handler;
        }

        internal static void SetStatusText(object button, object text)
        {
            ((StatusButtonEx)button).Text = (string)text;
        }

        internal static void SetStatusToolTip(object button, object toolTip)
        {
            ((StatusButtonEx)button).ToolTip = (string)toolTip;
        }

        internal static void SetStatusEnabled(object button, bool enabled)
        {
            ((StatusButtonEx)button).Enabled = enabled;
        }
    }
}
