namespace LanraVia.Db
{
    public enum Mode
    {
        NewRoute,
        Download,
        ExportMap,
        NewDrawing,
        NewTrack,
        NewWps,
        PrintMap,
        Roundtrip,
        Off
    }
}
