namespace LanraVia.Files
{
    public interface IFileOperations
    {
    }
}
