using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A file to import: what kind of data it holds and where it goes.
    /// </summary>
    public class FileNamePathMarkInfo
    {
        public eDatatypes FileType { get; set; }
        public string DestinationFile { get; set; }
    }
}
