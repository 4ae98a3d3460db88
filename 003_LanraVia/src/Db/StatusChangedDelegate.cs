namespace LanraVia.Db
{
    public delegate void StatusChangedDelegate();
}
