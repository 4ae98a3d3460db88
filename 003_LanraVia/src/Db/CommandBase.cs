namespace LanraVia.Db
{
    public class CommandBase
    {
    }
}
