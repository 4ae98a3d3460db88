namespace LanraVia.Db.Statistic
{
    public class eStatisticFlags
    {
    }
}
