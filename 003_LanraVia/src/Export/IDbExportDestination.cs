namespace LanraVia.Export
{
    public interface IDbExportDestination
    {
    }
}
