namespace LanraVia.Db
{
    public static class UsageLog
    {
    }
}
