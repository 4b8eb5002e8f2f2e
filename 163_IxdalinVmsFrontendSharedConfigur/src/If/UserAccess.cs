// The configuration API's user access contracts, written from their callers (the Config Wizard's save task 134 and its
// user accounts page 140): the user group tree, its groups and their users.
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess
{
    /// <summary>Kind of a user group of the configuration API.</summary>
    public enum UserGroupType
    {
        None,
        Normal,
    }

    /// <summary>The root of the user group tree.</summary>
    public interface IUserGroupRoot : Base.IConfigApiItem
    {
        string DisplayName { get; }

        IEnumerable<IUserGroupBase> GetUserGroups(Func<IUserGroupBase, bool> predicate);
    }

    /// <summary>A user group of any kind.</summary>
    public interface IUserGroupBase : Base.IConfigApiItem
    {
        UserGroupType UserGroupType { get; }
    }

    /// <summary>A user group holding users.</summary>
    public interface IUserGroup : IUserGroupBase
    {
        string DisplayName { get; }

        string Description { get; set; }

        IEnumerable<IUser> GetAllUser();

        IUser CreateUser(string logonName, string fullName, string description);
    }

    /// <summary>A user: its logon name and the logon password set for it and not yet saved.</summary>
    public interface IUser : Base.IConfigApiItem
    {
        string LogonName { get; }

        bool HasNewLogonPassword { get; }

        string NewLogonPassword { get; }
    }
}
