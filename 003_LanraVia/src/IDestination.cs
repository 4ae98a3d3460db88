namespace LanraVia
{
    public interface IDestination
    {
    }
}
