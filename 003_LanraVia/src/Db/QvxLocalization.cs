namespace LanraVia.Db
{
    public class QvxLocalization
    {
    }
}
