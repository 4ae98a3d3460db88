namespace LanraVia.Db
{
    public static class wqq
    {
    }
}
