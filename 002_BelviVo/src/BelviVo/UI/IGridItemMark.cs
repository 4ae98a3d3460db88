using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// A grid row that shows one mark.
    /// </summary>
    public interface IGridItemMark
    {
        IMark Mark { get; }
    }
}
