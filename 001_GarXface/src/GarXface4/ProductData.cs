namespace GarXface4
{
    internal struct ProductData
    {
    }
}
