namespace LanraVia.Db
{
    public static class MapCursor
    {
    }
}
