namespace LanraVia.Db
{
    public class DrawingEntityEx
    {
    }
}
