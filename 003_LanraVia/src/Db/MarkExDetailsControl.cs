namespace LanraVia.Db
{
    public class MarkExDetailsControl
    {
    }
}
