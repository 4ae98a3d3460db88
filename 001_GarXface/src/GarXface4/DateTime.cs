namespace GarXface4
{
    internal struct DateTime
    {
    }
}
