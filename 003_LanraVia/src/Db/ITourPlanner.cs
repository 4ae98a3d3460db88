namespace LanraVia.Db
{
    public interface ITourPlanner
    {
    }
}
