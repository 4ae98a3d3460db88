namespace LanraVia.Db
{
    public static class Fix
    {
    }
}
