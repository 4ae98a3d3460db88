namespace LanraVia.Geo.TrackProzessor
{
    public enum ReduceMode
    {
        Meters,
        Points,
        Simple,
        Simple2,
        TracklogCompatible
    }
}
