namespace LanraVia.Db
{
    public static class AppUtil
    {
    }
}
