namespace LanraVia.Db
{
    public class RenderLayer
    {
    }
}
