namespace GarXface4
{
    internal struct ProtocolCapabilities
    {
    }
}
