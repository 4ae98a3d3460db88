namespace LanraVia.Db
{
    public static class CommandOptions
    {
    }
}
