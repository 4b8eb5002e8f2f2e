/*
 * Finds the sequence data object for a logical number and chooses the lookup by multisite status:
 * the wrapped single-site provider when multisite is off, otherwise the logical number discovery
 * service.
 */
using ObjectRepository.Packages.Sequence;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Sequence.Imp;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class MultisiteSequenceDataObjectProvider : ISequenceDataObjectProvider
    {
        private readonly ILogicalNumberDiscoveryService logicalNumberDiscoveryService;
        private readonly ISequenceDataObjectProvider singleSiteDataObjectProvider;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        public MultisiteSequenceDataObjectProvider(ILogicalNumberDiscoveryService logicalNumberDiscoveryService, 
            ISequenceDataObjectProvider singleSiteDataObjectProvider, IMultisiteStatusProvider multisiteStatusProvider)
        {
            this.logicalNumberDiscoveryService = logicalNumberDiscoveryService;
            this.singleSiteDataObjectProvider = singleSiteDataObjectProvider;
            this.multisiteStatusProvider = multisiteStatusProvider;
        }

        /// <summary>
        /// The status is read on every call, so turning multisite on or off takes effect at the
        /// next lookup without rebuilding this object.
        /// </summary>
        public SequenceDataObject FindSequenceByLogicalNumber(int logicalNumber)
        {
            if (!multisiteStatusProvider.IsMultisiteEnabled)
            {
                return singleSiteDataObjectProvider.FindSequenceByLogicalNumber(logicalNumber);
            }

            // In multisite mode the number is looked up as a multisite logical number, and the
            // single-site provider is not consulted.
            return logicalNumberDiscoveryService.FindObjectByMultisiteLogicalNumer<SequenceDataObject>(logicalNumber);
        }
    }
}
