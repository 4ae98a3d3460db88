namespace LanraVia
{
    public static class Credits
    {
        /// <summary>
        /// The libraries and data the program is built on.
        /// </summary>
        public static string CreditList()
        {
            return string.Join(System.Environment.NewLine, new[]
            {
                "Eto.Forms - cross platform user interface",
                "SkiaSharp - 2D graphics",
                "OpenTK - OpenGL",
                "sqlite-net - SQLite databases",
                "Newtonsoft.Json - JSON",
                "SharpZipLib - compression",
                "MetadataExtractor - photo metadata",
                "ProjNET - map projections",
                "OpenStreetMap contributors - map data",
            });
        }
    }
}
