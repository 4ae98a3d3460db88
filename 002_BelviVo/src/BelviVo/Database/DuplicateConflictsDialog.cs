/*
 * Asks the user, in a modal dialog, how to resolve a name clash for one mark, and returns the
 * choice. Ask runs the dialog on the UI thread through Invoke and builds its content with
 * CreateControl, which binds every editor to one static Solution. Ask returns that Solution only
 * if the dialog's action callback ran, and null otherwise.
 */
using System;
using LanraVia;
using LanraVia.Db;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Database
{
    public class DuplicateConflictsDialog
    {
        /// <summary>
        /// Shared by every call, so a choice made in one dialog becomes the starting value of the
        /// next. Only NewName is reset on each call, in CreateControl.
        /// </summary>
        static Solution _solution = new Solution();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static Solution Ask(IMark a, Selection selection)
        {
            // Captured by the callback and set only there. If the dialog closes without the action
            // running, it stays false and Ask returns null.
            bool ok = false;

            Eto.Forms.Application.Instance.Invoke(() =>
            {

                Eto.Forms.Control content = CreateControl(_solution, a);

                Action action = null;
                action = () =>
                {
                    ok = true;
                };

                DialogEx d = new DialogEx(global::QvLoc.Resources.Resources7.r0457, global::QvLoc.Resources.Resources7.r0474, content, "__sys_dialogs__duplicate_conflicts", action, true, true, false);

                d.OnlyCloseButton();

                d.ShowModal();
            });

            if (ok)
                return _solution;

            return null;
        }

        static Eto.Forms.Control CreateControl(Solution solution, IMark a)
        {
            // Proposes a new name made of the clashing mark's name plus a fixed suffix.
            solution.NewName = a.Name + global::Wj.SJ0.Q903(153574);

            NumericSettingControl<string> newnametextbox = null;

            // Captures newnametextbox while it is still null. It is assigned below, before the
            // layout exists, so the handler sees the real control whenever the user changes the
            // action.
            Action<object, object> actionchanged = (s, v) =>
            {
                newnametextbox.Enabled = solution.Action == eAction.RENAME;
            };

            newnametextbox = new NumericSettingControl<string>(global::QvLoc.Resources.Resources7.r1335, solution, global::Wj.SJ0.Q903(153582), 0, 0, 250, false);
            // Sets the starting enabled state from the stored Action, because the handler reacts
            // only to later selections.
            newnametextbox.Enabled = solution.Action == eAction.RENAME;

            return StandardLayouts.VerticalMargin(
                        new Eto.Forms.Label() { Text = global::QvLoc.Resources.Resources7.r0468 },
                        new Eto.Forms.Label() { Text = a.Name },
                        new EnumSettingGroupboxControl<eAction>("", solution, global::Wj.SJ0.Q903(153600),new System.Collections.Generic.List<eAction>() { eAction.MERGE, eAction.REPLACE, eAction.IGNORE, eAction.RENAME}, new System.Collections.Generic.List<string>() { global::QvLoc.Resources.Resources7.r0459,global::QvLoc.Resources.Resources7.r0460, global::QvLoc.Resources.Resources7.r0306,global::QvLoc.Resources.Resources7.r0471},null, Eto.Forms.Orientation.Vertical, actionchanged), 
                        newnametextbox,
                        new BoolSettingControl(global::QvLoc.Resources.Resources7.r1619, solution, global::Wj.SJ0.Q903(153616),0)
                    );
        }
    }
}
