namespace LanraVia.Db
{
    public class UpdateReason
    {
    }
}
