using System;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Configuration capabilities of a predefined user group, checked flag by flag by
    /// UserGroupPredefinedDataObject.HasConfigurationCapability.
    /// </summary>
    [Flags]
    public enum UserGroupConfigurationCapabilities
    {
        None = 0,
        ClassicTypes = 1,
        All = ClassicTypes
    }
}
