namespace LanraVia.Db
{
    public class Procedures
    {
    }
}
