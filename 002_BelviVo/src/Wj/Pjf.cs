/*
 * Keeps a static registry of tjC commands and passes one SjY version to each of them through HlW.
 * It also maps datatypes to Qjd categories and asks the active version whether they are allowed.
 * qQ7 removes menu items that the active version disallows, and skips all filtering when the OEM
 * configuration's ShowControlsNotAllowed is set.
 */
using Eto.Forms;
using BelviVo;
using LanraVia.Db;
using LanraVia.Bbx;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Wj
{
    public class Pjf
    {



        /// <summary>
        /// The registry is shared by all callers: KlN adds entries, HlW reads them, and no code
        /// here removes any.
        /// </summary>
        static List<tjC> _registeredCommands = new List<tjC>();

        public static void KlN(object a)
        {
            // The Contains check stops a command from being registered twice. An argument that is
            // not a tjC throws InvalidCastException.
            if (_registeredCommands.Contains((tjC)a) == false) _registeredCommands.Add((tjC)a);
        }

        public static void HlW(object a)
        {
            foreach (var command in _registeredCommands)
            {
                // Every registered command receives the same SjY version.
                command.SetAllowed((SjY)a);
            }
        }


        public static Qjd kle(LanraVia.Db.EnumsConsts.eDatatypes a)
        {
            if (a == LanraVia.Db.EnumsConsts.eDatatypes.Erx_ezDrawings) return Qjd.Drawings;
            if (a == LanraVia.Db.EnumsConsts.eDatatypes.Erx_ezProjectStructure) return Qjd.Projects;
            // Any other datatype maps to Qjd.None.
            return Qjd.None;
        }


        public static bool Klz(LanraVia.Db.EnumsConsts.eDatatypes a)
        {
            Qjd dataType = kle(a);
            // An unmapped datatype is checked as Qjd.None, so the result then depends on how the
            // version treats None.
            return QvxApp.ActualVersion.y1hd(dataType);
        }



        public static void qQ7(object a)
        {
            if (((g77)QvxApp.OemConfig).ShowControlsNotAllowed)
            {
                return;
            }

            // Any exception ends the loop: items already removed stay removed, and the rest stay
            // in place.
            try
            {
                // The loop walks backwards so that RemoveAt(i) does not shift items it has not
                // visited yet.
                for (int i = ((Collection<Eto.Forms.MenuItem>)a).Count - 1; i >= 0; i--)
                {
                    bool isAllowed = true;
                    var command = ((Collection<Eto.Forms.MenuItem>)a)[i].Command as tjC;
                    // An item with a tjC command is judged by the version. A ButtonMenuItem
                    // without one is kept unless its text starts with the given prefix. Any other
                    // item is kept.
                    if (command != null) isAllowed = QvxApp.ActualVersion.u1hC(command.Allowed);
                    else if (((Collection<Eto.Forms.MenuItem>)a)[i] is Eto.Forms.ButtonMenuItem)
                        isAllowed = ((Collection<Eto.Forms.MenuItem>)a)[i].Text.StartsWith("QlikView XGui") == false;

                    if (isAllowed == false)
                    {
                        ((Collection<Eto.Forms.MenuItem>)a).RemoveAt(i);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
