namespace LanraVia.Portal
{
    public enum eSearchWhere
    {
        LocalNetwork,
        ALL_HARBOURS,
        Advdb,
        World
    }
}
