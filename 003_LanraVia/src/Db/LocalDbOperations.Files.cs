namespace LanraVia.Db
{
    public partial class LocalDbOperations
    {
        partial void MoveToTrashbin(string a_path, ref bool a_moved)
        {
            _fileOperations.DeleteToTrashbin(a_path);
            a_moved = true;
        }
    }
}
