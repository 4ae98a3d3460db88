namespace LanraVia.Db
{
    public static class ProfileLicenses
    {
    }
}
