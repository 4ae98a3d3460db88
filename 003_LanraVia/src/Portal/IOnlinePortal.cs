namespace LanraVia.Portal
{
    public interface IOnlinePortal
    {
    }
}
