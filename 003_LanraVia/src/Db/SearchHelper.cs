namespace LanraVia.Db
{
    public static class SearchHelper
    {
    }
}
