namespace LanraVia.Db
{
    public class MarkStyle
    {
    }
}
