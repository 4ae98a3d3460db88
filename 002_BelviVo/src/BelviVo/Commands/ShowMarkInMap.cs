namespace BelviVo.Commands
{
    public class ShowMarkInMap
    {
    }
}
