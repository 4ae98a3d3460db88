namespace LanraVia.Db
{
    public enum SelectableForm
    {
        List
    }
}
