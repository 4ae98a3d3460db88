namespace LanraVia.Bbx
{
    public class Erx_780
    {
    }
}
