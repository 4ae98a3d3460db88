namespace LanraVia.Db
{
    public class RenameX
    {
    }
}
