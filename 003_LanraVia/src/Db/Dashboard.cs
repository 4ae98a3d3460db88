namespace LanraVia.Db
{
    public static class Dashboard
    {
    }
}
