namespace QvxUserShared.User
{
    public enum ModuleUsageAllowed
    {
        Yes,
        NoQvxLicense,
        DeniedByActualVersion,
        ModuleIsExpired,
        NoLicenseForModuleFound,
        NoLicenseFound
    }
}
