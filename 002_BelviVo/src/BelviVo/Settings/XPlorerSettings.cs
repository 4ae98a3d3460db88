/*
 * Stores explorer preferences: a connection list, a default table uid per integer key, column
 * lists per data type, the current tree uid, two relative split values, text wrapping, and backup
 * and trash-vacuum options. The properties are plain fields with no validation, so whatever a
 * caller or loader assigns is kept. GetGeneralUserControl builds an Eto group of three setting
 * controls, each handed this object. Only the wrapping toggle reacts to changes, asking the user
 * to restart at most once per built group.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings
{
    public class XPlorerSettings
    {
        /// <summary>
        /// Null until assigned, unlike DefaultTablesUid, so readers must allow for a missing list.
        /// </summary>
        private List<string> connections;

        public List<string> Connections
        {
            get { return connections; }
            set { connections = value; }
        }

        /// <summary>
        /// Starts empty; keys are ints and values are uid strings, and the setter may replace the
        /// whole dictionary, null included.
        /// </summary>
        private Dictionary<int, string> defaultTablesUid = new Dictionary<int, string>();

        public Dictionary<int, string> DefaultTablesUid
        {
            get { return defaultTablesUid; }
            set { defaultTablesUid = value; }
        }


       /// <summary>
       /// Null until assigned; it maps each eDatatypes value to its own column list.
       /// </summary>
       private  Dictionary<EnumsConsts.eDatatypes, List<UI.Xplorer.ListColumns.Column>> listDatatypeColumns;

        public  Dictionary<EnumsConsts.eDatatypes, List<UI.Xplorer.ListColumns.Column>> ListDatatypeColumns
        {
            get { return listDatatypeColumns; }
            set { listDatatypeColumns = value; }
        }

        private string treeCurrentUid;

        public string TreeCurrentUid
        {
            get { return treeCurrentUid; }
            set
            {
                treeCurrentUid = value;
            }
        }

        /// <summary>
        /// Fraction with default .6; the setter keeps any double without clamping.
        /// </summary>
        private double listDetailsRelativePosition = .6;

        public double ListDetailsRelativePosition
        {
            get { return listDetailsRelativePosition; }
            set
            {
                listDetailsRelativePosition = value;
            }
        }

        /// <summary>
        /// Default .4; like ListDetailsRelativePosition it is unchecked, so the two values are
        /// independent and need not add up to 1.
        /// </summary>
        private double treeListRelativePosition = .4;

        public double TreeListRelativePosition
        {
            get { return treeListRelativePosition; }
            set
            {
                treeListRelativePosition = value;
            }
        }

        private bool listTreeTextWrap;

        public bool ListTreeTextWrap
        {
            get { return listTreeTextWrap; }
            set
            {
                listTreeTextWrap = value;
            }
        }


        /// <summary>
        /// Holds default(DateTime) until assigned.
        /// </summary>
        private DateTime lastBackup;

        public DateTime LastBackup
        {
            get { return lastBackup; }
            set
            {
                lastBackup = value;
            }
        }

        /// <summary>
        /// Defaults to 3; the setter accepts any int, negatives included, even though the stepper
        /// in GetGeneralUserControl is built with 0 and 30.
        /// </summary>
        private int backupWarningDays = 3;

        public int BackupWarningDays
        {
            get { return backupWarningDays; }
            set
            {
                backupWarningDays = value;
            }
        }


        private bool noBackupWarning;

        public bool NoBackupWarning
        {
            get { return noBackupWarning; }
            set
            {
                noBackupWarning = value;
            }
        }

        private bool vacuumAfterEmptyTrash = true;

        public bool VacuumAfterEmptyTrash
        {
            get { return vacuumAfterEmptyTrash; }
            set
            {
                vacuumAfterEmptyTrash = value;
            }
        }

        // control
        public Control GetGeneralUserControl()
        {
            GroupBox cont = new GroupBox();
            cont.Text = StandardLayouts.t8r(233);
            // Captured by the lambda below, so the restart message appears at most once for each
            // group this method builds; calling the method again starts with a fresh flag.
            var restartmessage = false;
            Action<object, object> act = (s, v) =>
            {
                if (restartmessage) return;
                Helper.Message(string.Format(AppResources.PleaseRestartAppSetting, StandardLayouts.t8r(240)));
                restartmessage = true;
            };

            // Only this control gets the callback, so changing the backup-days stepper or the
            // vacuum toggle shows no message.
            BoolSettingControl ctl4 = new BoolSettingControl(AppResources.SettingsXplorerTextTreelWrapping, this, StandardLayouts.t8r(240));
            ctl4.ValueChangedAction = act;

            NumericStepperSettingControl ctl1 = new NumericStepperSettingControl(AppResources.SettingsXplorerBackupDays, this, StandardLayouts.t8r(243), 0, 30, 0, 1);
            BoolSettingControl ctl2 = new BoolSettingControl(AppResources.SettingsXplorerVacuum, this, StandardLayouts.t8r(244));

            // Layout order matches creation order, with wrapping first; unlike the communication
            // group, no background colour is passed.
            cont.Content = StandardLayouts.VerticalMargin(ctl4, ctl1, ctl2);
            return cont;
        }

    }
}
