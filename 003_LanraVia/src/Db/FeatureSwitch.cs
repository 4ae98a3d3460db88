namespace LanraVia.Db
{
    public static class FeatureSwitch
    {
    }
}
