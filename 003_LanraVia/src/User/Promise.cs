namespace LanraVia.User
{
    public enum Promise
    {
        HTTP_addr,
        resttonowsamdata
    }
}
