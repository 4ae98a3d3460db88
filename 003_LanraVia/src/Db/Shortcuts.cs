namespace LanraVia.Db
{
    public static class Shortcuts
    {
    }
}
