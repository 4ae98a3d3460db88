namespace LanraVia.Db
{
    public class FitManager
    {
    }
}
