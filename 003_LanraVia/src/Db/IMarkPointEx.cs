namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route or track as a record of its own.
    /// </summary>
    public interface IMarkPointEx : IMarkEx
    {
    }
}
