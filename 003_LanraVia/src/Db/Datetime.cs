namespace LanraVia.Db
{
    public static class Datetime
    {
    }
}
