/*
 * User profile contract with the user name, the profile Guid, and string-keyed profile data.
 */
namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    public interface IUserProfile
    {
        string UserName { get; }
        System.Guid ProfileId { get; }
        /// <summary>
        /// The caller chooses the value type for each call.
        /// </summary>
        IUserProfileDataDictionary<Value> ProfileData<Value>();
    }

    public interface IUserProfileDataDictionary<Value>
    {
        Value this[string key] { get; set; }
    }
}
