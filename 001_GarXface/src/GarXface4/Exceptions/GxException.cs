namespace GarXface4.Exceptions
{
    internal struct GxException
    {
    }
}
