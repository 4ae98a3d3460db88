namespace LanraVia.Search
{
    public enum eSearchInWhichDbs
    {
        Default
    }
}
