namespace LanraVia
{
    public class Load
    {
        public class QvxEndpoint
        {
        }
    }
}
