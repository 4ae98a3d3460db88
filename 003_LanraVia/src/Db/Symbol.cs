using System.IO;

namespace LanraVia.Db
{
    /// <summary>
    /// A symbol of a symbol set: an image file.
    /// </summary>
    public class Symbol
    {
        public Symbol(string a_resource, int a_id)
        {
            Resource = a_resource;
            Id = a_id;
        }

        /// <summary>
        /// The image file.
        /// </summary>
        public string Resource { get; }

        public string Name => Path.GetFileNameWithoutExtension(Resource);

        /// <summary>
        /// The number of the symbol in its set (a device's symbol number).
        /// </summary>
        public int Id { get; }
    }
}
