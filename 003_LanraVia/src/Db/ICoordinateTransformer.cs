namespace LanraVia.Db
{
    public interface ICoordinateTransformer
    {
    }
}
