namespace SylaNor.Maps
{
    public class Layer
    {
    }
}
