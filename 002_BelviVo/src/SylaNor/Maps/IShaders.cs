namespace SylaNor.Maps
{
    public interface IShaders
    {
    }
}
