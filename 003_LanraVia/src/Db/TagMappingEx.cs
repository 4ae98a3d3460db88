using System;
using System.Linq;

namespace LanraVia.Db
{
    public static class TagMappingEx
    {
        /// <summary>
        /// The tags are worth showing in the popup: they hold more than the names of the object
        /// (name, name:xx).
        /// </summary>
        public static bool CheckTagShowInPopup(string a_tags)
        {
            return (a_tags ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Split('=')[0].Trim())
                .Any(k => k.Length > 0 && k != "name" && !k.StartsWith("name:"));
        }
    }
}
