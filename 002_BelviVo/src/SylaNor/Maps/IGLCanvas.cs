namespace SylaNor.Maps
{
    public interface IGLCanvas
    {
    }
}
