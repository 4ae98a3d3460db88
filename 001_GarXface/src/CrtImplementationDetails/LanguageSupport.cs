namespace CrtImplementationDetails
{
    internal struct LanguageSupport
    {
    }
}
