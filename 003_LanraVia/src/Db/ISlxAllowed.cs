namespace LanraVia.Db
{
    public interface ISlxAllowed
    {
    }
}
