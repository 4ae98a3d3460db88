namespace LanraVia.Geo
{
    public enum MapUnit
    {
        web
    }
}
