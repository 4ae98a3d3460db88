namespace LanraVia.Db
{
    public static class PrjReader
    {
    }
}
