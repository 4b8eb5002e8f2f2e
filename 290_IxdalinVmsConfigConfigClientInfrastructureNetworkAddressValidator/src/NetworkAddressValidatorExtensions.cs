using System;
using System.Linq;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator
{
    /// <summary>
    /// The validator's yes/no questions its callers ask: is an address of an allowed form, and does a configured
    /// device already use it (an error, not a warning, of <see cref="INetworkAddressValidator.Validate(string, AddressTypes, AllowedNetworkAddressesEnum, System.Predicate{ValidationIssue.IssueCause})"/>).
    /// </summary>
    public static class NetworkAddressValidatorExtensions
    {
        /// <summary>Whether the address is well formed (by the validator's default of allowed addresses).</summary>
        public static bool IsValid(this INetworkAddressValidator validator, string networkAddress)
        {
            return !validator.Validate(networkAddress, AddressTypes.Unspecified,
                cause => cause == ValidationIssue.IssueCause.InvalidAddress).Any(issue => issue.IsError);
        }

        public static bool IsValid(this INetworkAddressValidator validator, string networkAddress, AllowedNetworkAddressesEnum allowedAddresses)
        {
            return !validator.Validate(networkAddress, AddressTypes.Unspecified, allowedAddresses,
                cause => cause == ValidationIssue.IssueCause.InvalidAddress).Any(issue => issue.IsError);
        }

        public static bool Exist(this INetworkAddressValidator validator, string networkAddress, AddressTypes type)
        {
            return validator.Validate(networkAddress, type,
                cause => cause == ValidationIssue.IssueCause.UsedByDevice).Any(issue => issue.IsError);
        }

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
