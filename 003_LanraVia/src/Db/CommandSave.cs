namespace LanraVia.Db
{
    public static class CommandSave
    {
    }
}
