namespace SylaNor.Maps.OTK
{
    public class VertexBuffer<T>
    {
    }
}
