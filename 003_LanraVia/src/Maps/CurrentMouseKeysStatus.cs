namespace LanraVia.Maps
{
    public class CurrentMouseKeysStatus
    {
    }
}
