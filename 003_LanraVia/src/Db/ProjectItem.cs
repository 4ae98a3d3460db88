namespace LanraVia.Db
{
    public class ProjectItem
    {
    }
}
