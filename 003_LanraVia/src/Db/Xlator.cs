namespace LanraVia.Db
{
    public static class Xlator
    {
    }
}
