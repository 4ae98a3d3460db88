namespace GarXface4
{
    internal struct FlightBookRecord
    {
    }
}
