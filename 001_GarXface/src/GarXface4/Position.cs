namespace GarXface4
{
    internal struct Position
    {
    }
}
