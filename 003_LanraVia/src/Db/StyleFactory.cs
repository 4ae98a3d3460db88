namespace LanraVia.Db
{
    public static class StyleFactory
    {
    }
}
