using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads a file of marks as the program writes a selection (Selection.ToJson).
    /// </summary>
    public class MarkFileManager
    {
        private Selection _marks = new Selection();

        public async Task Read(Stream a_stream, string a_file)
        {
            using (var reader = new StreamReader(a_stream))
                _marks = Selection.FromJson(await reader.ReadToEndAsync());
        }

        public List<IMarkEx> GetMarks()
        {
            return _marks.ToList();
        }
    }
}
