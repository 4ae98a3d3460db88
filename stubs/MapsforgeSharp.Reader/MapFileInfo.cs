// Replacement for MapFileInfo of MapsforgeSharp.Reader: the header of a .map file.
namespace MapsforgeSharp.Reader
{
    public class MapFileInfo
    {
        public byte ZoomLevelMin { get; set; }
        public byte ZoomLevelMax { get; set; }
        public string Comment { get; set; }
    }
}
