using LanraVia.Portal;

namespace LanraVia.Search
{
    public delegate void SearchFinishedDelegate(object sender, SearchResults results);
}
