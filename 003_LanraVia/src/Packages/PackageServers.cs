namespace LanraVia.Packages
{
    public enum PackageServers
    {
        LocalServer
    }
}
