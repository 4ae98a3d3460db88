namespace SylaNor.Maps
{
    public class Bgra<T>
    {
    }
}
