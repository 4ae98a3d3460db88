namespace LanraVia.Db
{
    public delegate void DashPopupDelegate();
}
