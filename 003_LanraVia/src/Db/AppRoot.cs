namespace LanraVia.Db
{
    public static class AppRoot
    {
    }
}
