namespace BelviVo.Commands
{
    public class MapWizard
    {
    }
}
