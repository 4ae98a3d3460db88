namespace LanraVia.Geo
{
    public static partial class TrackProzessor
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
