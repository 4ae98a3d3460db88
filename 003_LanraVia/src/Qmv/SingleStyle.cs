namespace LanraVia.Qmv
{
    public class SingleStyle
    {
    }
}
