namespace LanraVia.Db
{
    public class TextPanel
    {
    }
}
