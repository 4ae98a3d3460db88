/*
 * Recalculates a route mark and saves a track mark. Both paths first refresh the detail info
 * dialog and end by invoking a completion handler through the application's Invoke. Route
 * calculation stops early with a warning when the profile check fails. Calculation errors and
 * incomplete results are reported through separate handlers.
 */
global using LanraVia.Db;
global using LanraVia.Navi;
global using System;
global using System.Collections.Generic;
global using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class CommandManager : MarkvasCommandManager
    {
        public async Task CalculateRouteAsync(IMarkEx markex, ReportProgressDelegate progress, bool save)
        {
            var routex = (RouteEx)markex;
            if (!Profile.IsOk(routex.Profile, out string error))
            {
                Helper.Message(markex.Mark.Name + "" + error, MessageBoxType.Warning);
                return;
            }

            var requiredFeatures = ProfileFeatures.GetRequiredFeatures(routex.Profile);
            bool notLicensed = !QvxApp.AccountManager.HasFeatures(requiredFeatures);
            routex.NeedRecalc = true;
            // A null progress delegate falls back to the main window's progress reporter.
            ReportProgressDelegate reportProgress = progress ?? new ReportProgressDelegate(QvxApp.MainWindow.ReportProgress);
            QvxApp.XplorerManager.InfoDialogs.UpdateDetailInfo(markex);
            // Full calculation is requested when the account lacks the profile's required features
            // or automatic route calculation is off. For example, a licensed account with
            // AutoCalcRoute on passes false.
            bool fullCalculation = notLicensed || !routex.AutoCalcRoute;

            NaviStatus status = await routex.CalculateAsync(reportProgress, fullCalculation);
            if (!status.ResultOk)
            {
                if (status.IsError)
                {
                    Helper.Message(markex.Mark.Name + "" + status.Error.Message, MessageBoxType.Warning);
                    Application.Instance.Invoke(OnRouteCalculationError);
                }
                else
                {
                    Helper.Message(markex.Mark.Name + "" + status.ResultSummary, MessageBoxType.Warning);
                    Application.Instance.Invoke(OnRouteCalculationIncomplete);
                }
                return;
            }

            // Saving happens only when save is true and the mark's Id is nonzero. Otherwise the
            // method goes straight to the completion handler.
            if (save && routex.Mark.Id != 0)
                await routex.Save(true);

            await Application.Instance.Invoke<Task>(() => OnRouteCalculatedAsync(routex));
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void SaveTrack(IMarkEx markex, bool forcefullsave, bool fullsavenotrequired)
        {
            QvxApp.XplorerManager.InfoDialogs.UpdateDetailInfo(markex);
            bool statisticChanged = StatsManager.UpdateTrackStatistic(markex.Mark, (markex as TrackEx).Track);
            // A full save happens when forced, or when the statistic changed and the caller did
            // not mark a full save as unnecessary.
            await markex.Save(forcefullsave || (statisticChanged && !fullsavenotrequired));
            await Application.Instance.Invoke<Task>(() => OnTrackSavedAsync(markex));
        }
    }
}
