namespace LanraVia.Portal
{
    public class MultiSearch
    {
    }
}
