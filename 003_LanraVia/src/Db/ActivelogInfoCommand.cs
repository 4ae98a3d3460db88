namespace LanraVia.Db
{
    public static class ActivelogInfoCommand
    {
    }
}
