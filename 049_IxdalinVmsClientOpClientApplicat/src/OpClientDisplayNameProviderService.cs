/*
 * Builds display names by prefixing the single-site display name with site or server information.
 * Named objects whose instance id has an empty server id, and that the unmonitored site registry
 * knows, get their site name as prefix, led by the owning server name when multisite is enabled.
 * All other objects take their prefix from the prefix caption provider, but only when they are
 * named objects and multisite is on. Each prefix part ends in ".".
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    internal class OpClientDisplayNameProviderService : IDisplayNameProviderService
    {
        private readonly IPrefixCaptionProvider prefixCaptionProvider;
        private readonly IDisplayNameProviderService singlesiteDisplayNameProviderService;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;
        private readonly IUnmonitoredSiteNameRegistry unmonitoredSiteNameRegistry;
        private const string PrefixSeperator = ".";

        public OpClientDisplayNameProviderService(IPrefixCaptionProvider prefixCaptionProvider, IDisplayNameProviderService singlesiteDisplayNameProviderService, IMultisiteStatusProvider multisiteStatusProvider, IUnmonitoredSiteNameRegistry unmonitoredSiteNameRegistry)
        {
            this.prefixCaptionProvider = prefixCaptionProvider;
            this.singlesiteDisplayNameProviderService = singlesiteDisplayNameProviderService;
            this.multisiteStatusProvider = multisiteStatusProvider;
            this.unmonitoredSiteNameRegistry = unmonitoredSiteNameRegistry;
        }

        public string GetDisplayName(object forObject)
        {
            string name = singlesiteDisplayNameProviderService.GetDisplayName(forObject);
            string siteAndServerPrefix = GetSiteAndServerPrefixForUnmonitoredObjects(forObject);

            // For example, name "Cam1" with unmonitored site "North" on server "Srv" and multisite
            // on gives "Srv.North.Cam1". With no site prefix and multisite off, the result is just
            // "Cam1".
            return (string.IsNullOrEmpty(siteAndServerPrefix) ? GetManagmentServerNameWithSeparator(forObject) : siteAndServerPrefix) + name;
        }

        private string GetSiteAndServerPrefixForUnmonitoredObjects(object forObject)
        {
            string siteNamePrefix = string.Empty;
            IDisplayable displayable = forObject as IDisplayable;

            if (displayable != null)
            {
                // Only objects whose server id is empty are looked up in the registry, and they
                // must also be INamedObject.
                if (displayable.InstanceId.ServerId.Equals(Guid.Empty) && forObject is INamedObject)
                {
                    SiteData siteData;
                    if (unmonitoredSiteNameRegistry.TryGetSiteName(displayable.InstanceId, out siteData) && siteData != null)
                    {
                        // The owning server name is added only in multisite mode and when it is
                        // not null. Otherwise the prefix is the site name alone.
                        if (multisiteStatusProvider.IsMultisiteEnabled && siteData.OwningServerName != null)
                        {
                            siteNamePrefix = siteData.OwningServerName + PrefixSeperator + siteData.SiteName + PrefixSeperator;
                        }
                        else
                        {
                            siteNamePrefix = siteData.SiteName + PrefixSeperator;
                        }
                    }
                }
            }

            return siteNamePrefix;
        }

        private string GetManagmentServerNameWithSeparator(object forObject)
        {
            string managementServerName = string.Empty;
            string unmonitoredSiteResult = prefixCaptionProvider.Prefix(forObject);
            
            // All three conditions must hold; an empty caption gives no prefix at all.
            if (forObject is INamedObject && !string.IsNullOrEmpty(unmonitoredSiteResult) && multisiteStatusProvider.IsMultisiteEnabled)
            {
                managementServerName = unmonitoredSiteResult + PrefixSeperator;
            }

            return managementServerName;
        }
    }
}
