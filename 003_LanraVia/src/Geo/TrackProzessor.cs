namespace LanraVia.Geo
{
    public static class TrackProzessor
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
}
