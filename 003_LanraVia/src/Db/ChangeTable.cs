namespace LanraVia.Db
{
    public enum ChangeTable
    {
        Selection
    }
}
