namespace GarXface4
{
    internal struct SemicirclePosition
    {
    }
}
