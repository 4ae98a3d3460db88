namespace LanraVia.Files
{
    public class FilesManager
    {
    }
}
