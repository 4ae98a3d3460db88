namespace SylaNor.Maps
{
    public class O2GL
    {
    }
}
