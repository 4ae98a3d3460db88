namespace LanraVia.Bbx
{
    public class Ija
    {
    }
}
