namespace LanraVia.Db
{
    public class UID
    {
    }
}
