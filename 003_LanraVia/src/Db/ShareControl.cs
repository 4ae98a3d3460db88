namespace LanraVia.Db
{
    public static class ShareControl
    {
    }
}
