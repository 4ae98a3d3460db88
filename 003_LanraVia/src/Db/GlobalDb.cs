namespace LanraVia.Db
{
    public static class GlobalDb
    {
    }
}
