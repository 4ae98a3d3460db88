namespace LanraVia.Db
{
    public enum XplorerTreeEnum
    {
        ShowInMapList
    }
}
