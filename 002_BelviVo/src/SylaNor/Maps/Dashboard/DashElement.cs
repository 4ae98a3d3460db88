namespace SylaNor.Maps.Dashboard
{
    public enum DashElement
    {
        NaviInstructions,
        Compass,
        Tooltip,
        Busy,
        Camera,
        Cursor,
        GpsTrip,
        Mouse,
        NaviCurrent,
        Toolbar,
        Scale
    }
}
