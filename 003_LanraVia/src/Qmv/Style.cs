namespace LanraVia.Qmv
{
    public class Style
    {
    }
}
