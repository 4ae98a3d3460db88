namespace LanraVia.Db
{
    public static class Logger
    {
    }
}
