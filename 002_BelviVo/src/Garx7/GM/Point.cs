namespace Garx7.GM
{
    public class Point
    {
    }
}
