namespace LanraVia.Packages
{
    public enum eNewPackageStatus
    {
        Downloaded,
        Unknown
    }
}
