namespace LanraVia.Db
{
    public static class PermanentLogger
    {
    }
}
