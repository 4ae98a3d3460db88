namespace LanraVia.Db
{
    public class DropPackage
    {
    }
}
