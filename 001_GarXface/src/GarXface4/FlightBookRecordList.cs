namespace GarXface4
{
    internal struct FlightBookRecordList
    {
    }
}
