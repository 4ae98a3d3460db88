namespace LanraVia.Db
{
    public class Parser
    {
    }
}
