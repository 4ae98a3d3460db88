namespace LanraVia.Db
{
    public enum MapType
    {
        Portal
    }
}
