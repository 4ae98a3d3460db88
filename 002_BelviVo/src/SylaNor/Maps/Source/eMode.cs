namespace SylaNor.Maps.Source
{
    public enum eMode
    {
        Cases,
        Deaths,
        Recovered
    }
}
