namespace LanraVia.Db
{
    public class UniVertex
    {
    }
}
