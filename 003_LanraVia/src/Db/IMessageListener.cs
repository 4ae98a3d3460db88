namespace LanraVia.Db
{
    /// <summary>
    /// A view that the command manager notifies, together with its own views, after changes.
    /// </summary>
    public interface IMessageListener : CommandBase
    {
    }
}
