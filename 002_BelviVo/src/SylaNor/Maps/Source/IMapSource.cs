namespace SylaNor.Maps.Source
{
    public interface IMapSource
    {
    }
}
