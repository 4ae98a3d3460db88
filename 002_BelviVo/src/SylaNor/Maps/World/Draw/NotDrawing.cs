namespace SylaNor.Maps.World.Draw
{
    public class NotDrawing
    {
    }
}
