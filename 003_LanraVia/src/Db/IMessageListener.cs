namespace LanraVia.Db
{
    public interface IMessageListener
    {
    }
}
