namespace LanraVia.Db
{
    public static class MoreLayer
    {
    }
}
