namespace LanraVia.Db
{
    public class Worker
    {
    }
}
