namespace BelviVo.UI
{
    public interface IGridItemMark
    {
    }
}
