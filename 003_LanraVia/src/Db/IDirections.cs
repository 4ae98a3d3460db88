namespace LanraVia.Db
{
    public interface IDirections
    {
    }
}
