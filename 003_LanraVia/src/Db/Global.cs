namespace LanraVia.Db
{
    public static class Global
    {
    }
}
