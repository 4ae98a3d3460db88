namespace LanraVia.Db
{
    public class Project
    {
    }
}
