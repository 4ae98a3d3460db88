namespace LanraVia.Db
{
    public class FeatureImporterProc
    {
    }
}
