namespace CrtImplementationDetails
{
    internal struct GcRootString
    {
    }
}
