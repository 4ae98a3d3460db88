namespace LanraVia.Db
{
    public static class CommandNewItem
    {
    }
}
