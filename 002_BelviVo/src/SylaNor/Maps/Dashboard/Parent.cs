namespace SylaNor.Maps.Dashboard
{
    public class Parent
    {
    }
}
