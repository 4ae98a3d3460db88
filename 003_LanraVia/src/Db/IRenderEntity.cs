namespace LanraVia.Db
{
    public interface IRenderEntity
    {
    }
}
