namespace LanraVia.Db
{
    public static class Rootfolder
    {
    }
}
