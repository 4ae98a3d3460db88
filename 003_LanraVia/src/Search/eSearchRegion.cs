namespace LanraVia.Search
{
    public enum eSearchRegion
    {
        CurrentMap,
        LocalInMap,
        LocalWithRadius,
        World
    }
}
