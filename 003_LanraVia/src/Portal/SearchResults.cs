namespace LanraVia.Portal
{
    public class SearchResults
    {
    }
}
