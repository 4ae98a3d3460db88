namespace LanraVia.Db
{
    public interface QvxLocalization
    {
    }
}
