namespace LanraVia.Db
{
    public static class DataProviderHelper
    {
    }
}
