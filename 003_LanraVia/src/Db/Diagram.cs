namespace LanraVia.Db
{
    public class Diagram
    {
    }
}
