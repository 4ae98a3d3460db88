namespace LanraVia.Db
{
    public class Links
    {
    }
}
