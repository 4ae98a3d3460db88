namespace LanraVia.Db
{
    public static class CenterLocatonCommand
    {
    }
}
