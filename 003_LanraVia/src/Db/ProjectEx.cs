namespace LanraVia.Db
{
    public class ProjectEx
    {
    }
}
