namespace LanraVia.Db
{
    public class DiagranSettings
    {
    }
}
