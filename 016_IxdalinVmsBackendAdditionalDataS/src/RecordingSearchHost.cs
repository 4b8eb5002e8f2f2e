/*
 * Hosts the recording search WCF service. When the host opens, it sets a short close timeout and
 * installs an instance provider built on a VRM search controller provider, so service instances
 * get their search controllers from that provider. Pause and Continue do nothing.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal class RecordingSearchHost : ServiceHostMgr<RecordingSearchService>, IGartevoWebService
    {
        public string Name { get { return "Additional Data Recording Search Service"; } }
        public string Description { get { return "Provides access to the additional data stored in VRM based video recordings."; } }
        public void Pause() { }
        public void Continue() { }

        protected override void OnOpening(ServiceHostEx serviceHostEx)
        {
            // With no host there is nothing to configure, and base.OnOpening is skipped as well.
            if (serviceHostEx == null)
            {
                return;
            }

            // Limits how long closing the host may wait before it gives up.
            serviceHostEx.CloseTimeout = TimeSpan.FromSeconds(5);

            var cp = new RecordingSearchServiceInstanceProvider(new VrmRecordingSearchControllerProvider());
            // The behaviour is added before base.OnOpening so that it is part of the description
            // when WCF builds the host's runtime.
            serviceHostEx.Description.Behaviors.Add(new CustomInstanceProviderServiceBehavior(cp));

            base.OnOpening(serviceHostEx);
        }
    }
}
