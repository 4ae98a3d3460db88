namespace LanraVia.Db
{
    public static class CommandDefault
    {
    }
}
