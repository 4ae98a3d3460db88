using System;
using System.IO;

namespace LanraVia.Db
{
    /// <summary>
    /// A link of a mark: a web address or a local file, with a name.
    /// </summary>
    public class Link
    {
        public string Name { get; set; }
        public string Address { get; set; }

        /// <summary>
        /// A local file (not a web address).
        /// </summary>
        public bool IsLocal => !string.IsNullOrEmpty(Address) && !Address.Contains("://");

        public bool IsJpg
        {
            get
            {
                string ext = Path.GetExtension(Address ?? "");
                return ext.Equals(".jpg", StringComparison.OrdinalIgnoreCase) || ext.Equals(".jpeg", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static Link Create(string a_name, string a_address)
        {
            return new Link { Name = a_name, Address = a_address };
        }
    }
}
