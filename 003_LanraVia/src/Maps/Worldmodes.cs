namespace LanraVia.Maps
{
    /// <summary>
    /// How a map control shows the world.
    /// </summary>
    public enum Worldmodes
    {
        Off,
        World,
        Globe,
        In3D,
        FlatXYPlane,
        GEO,
        LatLon,
        SkyBox
    }
}
