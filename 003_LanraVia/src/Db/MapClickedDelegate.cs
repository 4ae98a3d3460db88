namespace LanraVia.Db
{
    public delegate void MapClickedDelegate();
}
