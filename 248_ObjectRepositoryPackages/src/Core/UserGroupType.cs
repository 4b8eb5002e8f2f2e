namespace ObjectRepository.Packages.Core
{
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// Types of user groups
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)UserGroupType.Local, (int)UserGroupType.Multisite, (int)UserGroupType.Remote })]
    [EnumFormats(FormatWithPrefix = new string[] { "Local user group", "Multisite user group", "Remote user group" }, FormatWithoutPrefix = new string[] { "Local user group", "Multisite user group", "Remote user group" })]
    public enum UserGroupType : int
    {
        // Local is 0, so a default value means a local group; the display strings are matched to
        // the keys by position.
        Local = 0,
        Multisite = 1,
        Remote = 2,
        // Kinds the event filter tells logon/logoff events by (not in the keys: not stored by the configuration).
        Enterprise = 3,
        Login = 4,
        EnterpriseAccess = 5,
        // The same kinds under the names the authentication code (151, 188, 021) gives them.
        UserGroup = Local,
        Singlesite = Local,
        GARTEVOUserBank = Multisite,
        MapUserGroup = Multisite,
        MultiSiteUserGroup = Multisite,
        Server = Multisite,
        RemoteUserGroup = Remote,
        // The admin group is a class (UserGroupAdminDataObject), not a stored kind: no group has this value.
        AdminUserGroup = 6,
        // The kinds of group 130's user access pages are shown for (UserGroupTabHelper): device and operating
        // permissions (local groups), operating permissions only (remote), device permissions only (Multisite).
        Device = 7,
        Client = 8,
        Configuration = 9,
        // The names the reports (122) give: a standard (local) group, a company (enterprise) group, and kinds no
        // stored group has (the reports' filters on them keep every group).
        Normal = Local,
        CompanyUserGroup = Multisite,
        OperatorClient = 10,
        System = 11,
        ConfigurationClientAll = 12
    }
}
