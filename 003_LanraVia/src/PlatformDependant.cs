namespace LanraVia
{
    public static class PlatformDependant
    {
        public class HostApp
        {
        }

        public enum OS
        {
            OS_Platform
        }
    }
}
