namespace LanraVia.Db
{
    public static class JpgEncoder
    {
    }
}
