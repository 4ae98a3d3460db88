using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LanraVia.Db
{
    /// <summary>
    /// The links of a mark. A mark keeps them in one text column (ToString, Parse).
    /// </summary>
    public class Links : List<Link>
    {
        public static Links Create(IEnumerable<Link> a_links)
        {
            var result = new Links();
            if (a_links != null)
                result.AddRange(a_links.Where(l => l != null));
            return result;
        }

        /// <summary>
        /// Same names and addresses in the same order; null and an empty list are the same.
        /// </summary>
        public static bool IsSame(Links a, Links b)
        {
            int na = a?.Count ?? 0, nb = b?.Count ?? 0;
            if (na != nb)
                return false;
            for (int i = 0; i < na; i++)
                if (a[i].Name != b[i].Name || a[i].Address != b[i].Address)
                    return false;
            return true;
        }

        public static Links Parse(string a_text)
        {
            if (string.IsNullOrEmpty(a_text))
                return null;
            return JsonConvert.DeserializeObject<Links>(a_text);
        }

        public override string ToString()
        {
            return Count == 0 ? null : JsonConvert.SerializeObject(this);
        }
    }
}
