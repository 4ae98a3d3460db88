namespace LanraVia.User
{
    public class MasterCodes
    {
        public class MasterResponseData
        {
        }
    }
}
