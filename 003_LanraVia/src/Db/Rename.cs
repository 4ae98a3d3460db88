namespace LanraVia.Db
{
    public class Rename
    {
    }
}
