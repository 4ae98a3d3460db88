namespace CrtImplementationDetails
{
    internal enum Progress
    {
        NotStarted
    }
}
