using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Portal
{
    public interface IOnlinePortal
    {
        Task<SearchResults> Search(SearchJob thissearch);

        /// <summary>
        /// The categories one can search in; none by default.
        /// </summary>
        List<Category> Categories => new List<Category>();

        /// <summary>
        /// Second level categories; null when the portal has none.
        /// </summary>
        List<Category> Categories2 => null;

        /// <summary>
        /// Caption of the second level categories.
        /// </summary>
        string Label2 => null;
    }
}
