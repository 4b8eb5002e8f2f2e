// Type of the web-service contracts' namespace (270, Ixdalin.Vms.Shared.WebServices.Contracts.Shared) that no part
// declares; used by 156 and 066. Kept here until 270 takes it.
using System;
using System.Linq;
using System.Reflection;

namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    /// <summary>
    /// Marks a member of a service contract with the service version that first serves it; an unmarked
    /// member is served by every version of its contract. A client asks IsMethodAvailable /
    /// IsPropertyAvailable with the version the server reports, so it does not call what an older
    /// server lacks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class MinVersion : Attribute
    {
        public MinVersion(int major, int minor)
        {
            Version = new Version(major, minor);
        }

        public Version Version { get; }

        public static bool IsMethodAvailable<TContract>(string methodName, Version serviceVersion)
        {
            return IsAvailable(typeof(TContract), methodName, MemberTypes.Method, serviceVersion);
        }

        public static bool IsPropertyAvailable<TPropertyOwner>(string propertyName, Version serviceVersion)
        {
            return IsAvailable(typeof(TPropertyOwner), propertyName, MemberTypes.Property, serviceVersion);
        }

        /// <summary>
        /// The member has to be declared by the type (or, for a contract interface, by an interface it
        /// extends); when it is marked, the service version must be at least the marked one.
        /// </summary>
        private static bool IsAvailable(Type owner, string memberName, MemberTypes memberType, Version serviceVersion)
        {
            var members = new[] { owner }.Concat(owner.GetInterfaces())
                                         .SelectMany(t => t.GetMember(memberName, memberType, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                                         .ToList();
            if (members.Count == 0 || serviceVersion == null)
            {
                return false;
            }

            return members.Any(m => m.GetCustomAttributes(typeof(MinVersion), true).Cast<MinVersion>().All(a => serviceVersion >= a.Version));
        }
    }
}
