namespace BelviVo.Search
{
    public class SearchOptions
    {
    }
}
