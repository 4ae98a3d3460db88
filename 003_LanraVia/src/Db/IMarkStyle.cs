namespace LanraVia.Db
{
    public interface IMarkStyle
    {
    }
}
