namespace LanraVia.Files
{
    public class Path
    {
    }
}
