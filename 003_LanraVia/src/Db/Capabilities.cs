namespace LanraVia.Db
{
    public class Capabilities
    {
    }
}
