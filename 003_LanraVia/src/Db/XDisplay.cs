namespace LanraVia.Db
{
    public enum XDisplay
    {
        AllObjectsSortedByAscenConst
    }
}
