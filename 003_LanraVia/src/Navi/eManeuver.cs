namespace LanraVia.Navi
{
    public enum eManeuver
    {
        NoOption,
        DepartNoOptions,
        RouteCalculating,
        ArriveNoOptions,
        BackToRoute,
        DirTurn1L,
        DirTurn1R,
        DirTurn2L,
        LostRoute,
        RecalculateRoute,
        Roundabout,
        RoundaboutExit1,
        RoundaboutExit2,
        RoundaboutExit3,
        quiet,
        DirExit1L,
        DirExit1R,
        DirReverseL,
        DirReverseR,
        DirSlightR,
        DirTurn2R,
        NoneUnknown
    }
}
