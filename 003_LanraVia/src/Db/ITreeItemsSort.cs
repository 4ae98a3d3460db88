namespace LanraVia.Db
{
    public interface ITreeItemsSort
    {
        string InternalSortName { get; }
    }
}
