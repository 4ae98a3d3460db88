namespace LanraVia.Portal
{
    public class QvContext
    {
        public class IFu
        {
        }
    }
}
