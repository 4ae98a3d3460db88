namespace LanraVia.Db
{
    public interface IPropertyGridSyncer
    {
    }
}
