namespace LanraVia.Portal
{
    public class SearchJob
    {
    }
}
