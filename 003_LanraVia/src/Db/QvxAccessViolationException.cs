namespace LanraVia.Db
{
    public class QvxAccessViolationException
    {
    }
}
