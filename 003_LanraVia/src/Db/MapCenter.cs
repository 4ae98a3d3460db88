namespace LanraVia.Db
{
    public enum MapCenter
    {
        Vehicle
    }
}
