using System.Threading.Tasks;

namespace LanraVia.Portal
{
    public interface IOnlinePortal
    {
        Task<SearchResults> Search(SearchJob thissearch);
    }
}
