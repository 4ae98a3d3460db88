namespace QvxUserShared.User
{
    public enum ModuleActivationStatus
    {
        Activated,
        Useless,
        Available,
        NotActivated
    }
}
