namespace LanraVia
{
    public class QvxApp
    {
    }
}
