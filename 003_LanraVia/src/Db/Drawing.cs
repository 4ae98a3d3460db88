namespace LanraVia.Db
{
    public class Drawing
    {
    }
}
