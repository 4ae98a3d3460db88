namespace QvxUserShared.User
{
    public enum ModuleActivationStatus
    {
        Activated,
        Useless,
        Available,
        NotActivated,
        NotAvailable,
        Waiting,
        Error,
        ErrorOtherClient
    }
}
