namespace BelviVo.Commands
{
    public class GetDrawItems
    {
    }
}
