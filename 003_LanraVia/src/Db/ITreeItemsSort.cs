namespace LanraVia.Db
{
    public interface ITreeItemsSort
    {
    }
}
