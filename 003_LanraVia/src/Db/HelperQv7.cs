namespace LanraVia.Db
{
    public static class HelperQv7
    {
    }
}
