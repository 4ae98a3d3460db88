namespace LanraVia.Db
{
    public delegate void MapHeadingChangedDelegate();
}
