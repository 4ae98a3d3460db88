namespace LanraVia.Db
{
    public class MarkMap
    {
    }
}
