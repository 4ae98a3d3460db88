namespace SylaNor.Maps
{
    public interface IMapControlQvx1
    {
    }
}
