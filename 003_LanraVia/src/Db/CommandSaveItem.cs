namespace LanraVia.Db
{
    public static class CommandSaveItem
    {
    }
}
