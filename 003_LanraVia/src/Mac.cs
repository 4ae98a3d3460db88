namespace LanraVia
{
    public class Mac
    {
    }
}
