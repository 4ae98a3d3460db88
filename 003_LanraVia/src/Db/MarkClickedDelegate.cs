namespace LanraVia.Db
{
    public delegate void MarkClickedDelegate();
}
