namespace LanraVia.Db
{
    public enum XAxisMode
    {
        Std,
        DateTime,
        Duration,
        Time
    }
}
