namespace LanraVia.Bbx
{
    public class Beg
    {
    }
}
