namespace LanraVia.Db
{
    public static class PoiManager
    {
    }
}
