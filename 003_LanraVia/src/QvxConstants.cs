namespace LanraVia
{
    public class QvxConstants
    {
    }
}
