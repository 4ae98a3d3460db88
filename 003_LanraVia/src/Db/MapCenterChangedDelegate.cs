namespace LanraVia.Db
{
    public delegate void MapCenterChangedDelegate();
}
