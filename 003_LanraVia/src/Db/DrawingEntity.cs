namespace LanraVia.Db
{
    public class DrawingEntity
    {
    }
}
