namespace LanraVia.Db
{
    public static class StandardStrings
    {
    }
}
