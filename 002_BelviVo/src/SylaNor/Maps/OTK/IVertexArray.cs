namespace SylaNor.Maps.OTK
{
    public interface IVertexArray
    {
    }
}
