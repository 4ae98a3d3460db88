namespace LanraVia.Db
{
    public static class DefaultTables
    {
    }
}
