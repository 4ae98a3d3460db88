namespace SylaNor.Maps
{
    public class VertexAttribute
    {
    }
}
