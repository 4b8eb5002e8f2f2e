/*
 * Wraps another validator for a device that belongs to a composite, and lets its issues through in
 * order. It drops Error issues of cause UsedByDevice or UsedByOtherAddress when the conflicting
 * device is owned by the given composite, directly or through a chain of owners. Warnings and
 * InvalidAddress issues always pass. NetworkAddressValidator's UsedByOtherAddress issues carry no
 * device, so they are never dropped here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class NetworkAddressValidatorForComposite : INetworkAddressValidator
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(NetworkAddressValidatorForComposite));

        private readonly INetworkAddressValidator parent;
        private readonly Composite composite;

        public NetworkAddressValidatorForComposite(INetworkAddressValidator parent, Composite composite)
        {
            this.parent = parent;
            this.composite = composite;
        }

        /// <summary>
        /// Independent of the wrapped validator's own default. It is forwarded explicitly through
        /// the four-argument call.
        /// </summary>
        public AllowedNetworkAddressesEnum DefaultAllowedNetworkAddresses { get; set; }

        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            return Validate(networkAddress, type, DefaultAllowedNetworkAddresses, shouldConsider);
        }

        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     AllowedNetworkAddressesEnum allowedAddresses,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            // Lazy: the wrapped validator runs only as this sequence is enumerated.
            var issues = parent.Validate(networkAddress, type, allowedAddresses, shouldConsider);

            foreach (var validationIssue in issues)
            {
                if (validationIssue.IsError)
                {
                    switch (validationIssue.Cause)
                    {
                        case ValidationIssue.IssueCause.UsedByDevice:
                        case ValidationIssue.IssueCause.UsedByOtherAddress:
                            if (IsCompositeDeviceToBeIgnored(validationIssue.Device))
                            {
                                continue;
                            }
                            break;
                    }
                }

                yield return validationIssue;
            }
        }

        /// <summary>
        /// Walks up the ownership chain and returns true once an owner equals the composite. The
        /// device itself is never compared, only its owners. Example: device A owned by B, and B
        /// owned by the composite, gives true on the second step. A device that is not a Composite,
        /// or is null, gives false immediately.
        /// </summary>
        private bool IsCompositeDeviceToBeIgnored(object device)
        {
            var deviceComposite = device as Composite;
            while (deviceComposite != null)
            {
                var owner = deviceComposite.Owner;
                if (owner == null)
                {
                    return false;
                }

                if (owner.Equals(composite))
                {
                    return true;
                }

                // A composite that owns itself would loop forever, so the walk stops here.
                if (owner.Equals(deviceComposite))
                {
                    Debug.Assert(false, "Owner is compositeDevice");
                    return false;
                }

                deviceComposite = owner as Composite;
            }

            return false;
        }
    }
}
