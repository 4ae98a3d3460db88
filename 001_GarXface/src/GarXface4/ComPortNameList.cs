namespace GarXface4
{
    internal struct ComPortNameList
    {
    }
}
