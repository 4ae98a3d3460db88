namespace LanraVia.Db
{
    public class DbConsts
    {
    }
}
