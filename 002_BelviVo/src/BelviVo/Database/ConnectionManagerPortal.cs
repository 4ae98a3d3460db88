using System;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Portal;

namespace BelviVo.Database
{
    /// <summary>
    /// The map portal of the connections (the server listing maps and elevation sets). Its
    /// protocol is not known here: a search finds nothing and reports so in its error message,
    /// and a portal item cannot be fetched.
    /// </summary>
    public static class ConnectionManagerPortal
    {
        public static Task<SearchResults> SearchAsync(this ConnectionManager a_manager, string a_phrase, string a_categoryKey, double a_latitude, double a_longitude)
        {
            return Task.FromResult(new SearchResults { ErrorMessage = "The map portal is not supported" });
        }

        public static Task<MapItem> GetMapItemAsync(this ConnectionManager a_manager, IMark a_mark, MapType a_type)
        {
            throw new NotSupportedException("The map portal is not supported");
        }
    }
}
