namespace LanraVia.Db
{
    public class tbj
    {
    }
}
