using System;
using System.Linq;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator
{
    public static class NetworkAddressValidatorExtensions
    {
        /// <summary>
        /// True when a configured device of the given kinds already uses the address; each such device is
        /// handed to <paramref name="onEqualAddressFound"/> first, which returns true to pass it over.
        /// </summary>
        public static bool Exist(this INetworkAddressValidator validator, string networkAddress, AddressTypes type, Func<ValidationIssue, bool> onEqualAddressFound)
        {
            return validator.Validate(networkAddress, type, cause => cause == ValidationIssue.IssueCause.UsedByDevice)
                            .Any(issue => !onEqualAddressFound(issue));
        }
    }
}
