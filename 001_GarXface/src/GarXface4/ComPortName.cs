namespace GarXface4
{
    internal struct ComPortName
    {
    }
}
