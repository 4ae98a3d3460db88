namespace LanraVia.Db
{
    public class MarkEditControl
    {
    }
}
