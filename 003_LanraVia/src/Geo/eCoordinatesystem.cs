namespace LanraVia.Geo
{
    public enum eCoordinatesystem
    {
        Bundesmeldenetz,
        GK_Hermannskogel,
        GK_M28,
        GK_M31,
        GK_M34,
        GK_M37,
        GK_Potsdam,
        Rest,
        WGS84,
        WGS84_Pseudomercator
    }
}
