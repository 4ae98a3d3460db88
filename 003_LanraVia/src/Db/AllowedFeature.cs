namespace LanraVia.Db
{
    public enum AllowedFeature
    {
        GpsOnline,
        Navi
    }
}
