namespace CrtImplementationDetails
{
    internal class ThisModule
    {
    }
}
