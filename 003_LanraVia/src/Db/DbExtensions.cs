namespace LanraVia.Db
{
    public static class DbExtensions
    {
    }
}
