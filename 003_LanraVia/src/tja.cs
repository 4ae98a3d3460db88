namespace LanraVia
{
    public class tja
    {
    }
}
