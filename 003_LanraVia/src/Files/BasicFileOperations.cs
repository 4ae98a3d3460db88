namespace LanraVia.Files
{
    public class BasicFileOperations
    {
    }
}
