namespace LanraVia.Db.Statistic
{
    public class Statistics
    {
    }
}
