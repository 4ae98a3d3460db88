namespace LanraVia.Files
{
    /// <summary>
    /// The local disk, with the program's home folder as the root of relative paths.
    /// </summary>
    public class LocalFileOperations : BasicFileOperations
    {
        public LocalFileOperations(string rootpath)
            : base(rootpath)
        {
        }
    }
}
