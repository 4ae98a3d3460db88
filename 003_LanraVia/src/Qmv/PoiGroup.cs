namespace LanraVia.Qmv
{
    /// <summary>
    /// Groups of points a vector map can show besides its categories.
    /// </summary>
    public enum PoiGroup
    {
        visible,
        Surface
    }
}
