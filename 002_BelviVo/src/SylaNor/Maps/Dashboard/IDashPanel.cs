namespace SylaNor.Maps.Dashboard
{
    public class IDashPanel
    {
    }
}
