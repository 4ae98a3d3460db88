namespace LanraVia.Files
{
    public class Subtype
    {
    }
}
