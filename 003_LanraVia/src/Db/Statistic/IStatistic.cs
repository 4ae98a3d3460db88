namespace LanraVia.Db.Statistic
{
    public interface IStatistic
    {
    }
}
