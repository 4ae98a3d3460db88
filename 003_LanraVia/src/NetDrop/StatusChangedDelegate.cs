namespace LanraVia.NetDrop
{
    public delegate void StatusChangedDelegate(string a_status);
}
