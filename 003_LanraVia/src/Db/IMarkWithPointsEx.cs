namespace LanraVia.Db
{
    public interface IMarkWithPointsEx
    {
    }
}
