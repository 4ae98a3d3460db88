namespace SylaNor
{
    public class DashTextPanel
    {
    }
}
