namespace LanraVia.Db
{
    public enum LogLevel
    {
        Info,
        Error
    }
}
