namespace LanraVia.Files
{
    public class FileProperties
    {
    }
}
