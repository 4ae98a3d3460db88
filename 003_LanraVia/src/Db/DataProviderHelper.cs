using System.Linq;

namespace LanraVia.Db
{
    public static class DataProviderHelper
    {
        /// <summary>
        /// The device or storage can take the records: it takes anything, or the kinds of them.
        /// </summary>
        public static bool CanUpload(this IExternalDataProvider a_provider, Selection a_selection)
        {
            if (a_provider == null || Selection.IsNullOrEmpty(a_selection))
                return false;
            var c = a_provider.Capabilities;
            if (c.HasFlag(Capabilities.Send))
                return true;
            return a_selection.All(m =>
                (m is WaypointEx && c.HasFlag(Capabilities.SendWaypoints))
                || (m is RouteEx && c.HasFlag(Capabilities.SendRoutes))
                || (m is TrackEx && c.HasFlag(Capabilities.SendTracks)));
        }
    }
}
