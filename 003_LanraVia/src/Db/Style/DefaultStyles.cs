namespace LanraVia.Db.Style
{
    public class DefaultStyles
    {
        public class CreateMark
        {
        }

        public enum StyleTypes
        {
            Live,
            MyLocation,
            NaviRoute,
            Photo,
            TrackLog,
            TrackLogLine,
            Waypoint,
            markstyle_highlight
        }
    }
}
