namespace LanraVia.Db
{
    public static class DbHelper
    {
    }
}
