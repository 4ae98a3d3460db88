namespace LanraVia.Db
{
    public class DisabledState
    {
    }
}
