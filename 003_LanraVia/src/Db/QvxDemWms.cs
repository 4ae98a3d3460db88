namespace LanraVia.Db
{
    public static class QvxDemWms
    {
    }
}
