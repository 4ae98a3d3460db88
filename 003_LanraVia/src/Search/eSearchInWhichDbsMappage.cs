namespace LanraVia.Search
{
    public enum eSearchInWhichDbsMappage
    {
        All,
        CurrentMap,
        Databases,
        Loaded
    }
}
