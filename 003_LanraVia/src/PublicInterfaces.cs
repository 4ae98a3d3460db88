namespace LanraVia
{
    public class PublicInterfaces
    {
        public class AppManagementBase
        {
        }
    }
}
