namespace LanraVia.Map
{
    public delegate void MapControlContentChangedDelegate();
}
