namespace LanraVia.Qmv
{
    public class Line
    {
    }
}
