namespace LanraVia.Db
{
    public static class LicenseCheck
    {
    }
}
