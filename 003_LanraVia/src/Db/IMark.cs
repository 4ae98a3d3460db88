namespace LanraVia.Db
{
    public interface IMark
    {
    }
}
