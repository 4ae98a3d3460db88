namespace LanraVia.Db
{
    public static class NCSFunctions
    {
    }
}
