namespace LanraVia.Db
{
    public static class swg
    {
    }
}
