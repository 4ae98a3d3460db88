namespace LanraVia.Db
{
    public static class SelectionHelper
    {
    }
}
