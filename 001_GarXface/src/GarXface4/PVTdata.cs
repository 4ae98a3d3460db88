namespace GarXface4
{
    internal struct PVTdata
    {
        internal enum FixTypes
        {
        }
    }
}
