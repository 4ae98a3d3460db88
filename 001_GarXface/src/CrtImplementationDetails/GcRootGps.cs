namespace CrtImplementationDetails
{
    internal struct GcRootGps
    {
    }
}
