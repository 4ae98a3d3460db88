namespace LanraVia
{
    public static class HelperWeb
    {
        public class DownloadAsyncPost
        {
        }

        public class DownloadFile
        {
        }

        public class DownloadResult
        {
        }

        public enum eWhat
        {
            Basic,
            Nop,
            mIO
        }
    }
}
