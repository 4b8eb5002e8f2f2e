using System;
using ObjectRepository.Types;

namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// The profile of a logged-on user.
    /// </summary>
    public interface IUserProfile
    {
        string UserName { get; }

        /// <summary>
        /// Id of the user's profile data object.
        /// </summary>
        Guid ProfileId { get; }

        /// <summary>
        /// Id of the user group the user belongs to.
        /// </summary>
        ObjectId UserGroupId { get; }

        /// <summary>
        /// True when the user was authenticated through LDAP (its password is not managed here).
        /// </summary>
        bool IsLdapUser { get; }

        /// <summary>
        /// The caller chooses the value type on each call; entries are read and written by string
        /// key. (Carried over from the copy in Ixdalin.Vms.Shared.Infrastructure.Services (206).)
        /// </summary>
        IUserProfileDataDictionary<Value> ProfileData<Value>();
    }

    public interface IUserProfileDataDictionary<Value>
    {
        Value this[string key] { get; set; }
    }
}
