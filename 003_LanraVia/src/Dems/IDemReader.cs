namespace LanraVia.Dems
{
    public interface IDemReader
    {
    }
}
