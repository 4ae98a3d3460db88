namespace BelviVo.UI
{
    public interface IControl
    {
    }
}
