namespace BelviVo.Commands
{
    public class GetMapControl
    {
    }
}
