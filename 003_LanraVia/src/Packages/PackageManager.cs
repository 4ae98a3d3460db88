namespace LanraVia.Packages
{
    public class PackageManager
    {
    }
}
