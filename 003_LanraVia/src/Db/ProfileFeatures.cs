namespace LanraVia.Db
{
    public static class ProfileFeatures
    {
    }
}
