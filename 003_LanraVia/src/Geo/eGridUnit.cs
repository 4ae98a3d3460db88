namespace LanraVia.Geo
{
    public enum eGridUnit
    {
        Degree,
        Meter
    }
}
