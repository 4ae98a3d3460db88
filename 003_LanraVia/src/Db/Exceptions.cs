namespace LanraVia.Db
{
    public static class Exceptions
    {
    }
}
