namespace LanraVia.Db
{
    public static class SlxLicenses
    {
    }
}
