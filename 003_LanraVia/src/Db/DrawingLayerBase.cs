namespace LanraVia.Db
{
    public class DrawingLayerBase
    {
    }
}
