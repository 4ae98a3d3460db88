using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads a KML or KMZ file of marks through the program's KML reader (Wj.Sw8).
    /// </summary>
    public class MarkFileManager
    {
        private List<IMarkEx> _marks = new List<IMarkEx>();

        public async Task Read(Stream a_stream, string a_file)
        {
            var reader = new Wj.Sw8();
            await reader.ReadAsync(a_stream, a_file);
            _marks = reader.Marks;
        }

        public List<IMarkEx> GetMarks()
        {
            return _marks;
        }
    }
}
