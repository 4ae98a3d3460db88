namespace LanraVia.Maps.Projection
{
    public enum CalMode
    {
        Projected,
        BuiltIn,
        GCP,
        CalExtended,
        Custom,
        Proj,
        ProjectionUsed,
        Seven,
        SheetNormal,
        Simple
    }
}
