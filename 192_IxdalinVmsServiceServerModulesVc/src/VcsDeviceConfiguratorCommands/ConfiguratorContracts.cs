using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands
{
    /// <summary>One step of a configuration job: adds its RCP+ calls to the job's session.</summary>
    internal interface IConfiguratorCommand
    {
        void Execute(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, bool isWritingSession, ICollection<ISequencerCall> requiredCalls);
    }
}

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Capabilities
{
    /// <summary>
    /// A named capability of the configurator: whether a job fits it and how well (the best score wins). An empty
    /// list of values matches any value.
    /// </summary>
    internal abstract class DcsCapabilityAwareBase
    {
        protected DcsCapabilityAwareBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public abstract bool IsCompatible(IConfigurationJob configurationJob);

        public abstract int GetDcsMatching(IConfigurationJob configurationJob, out bool validMatch);

        /// <summary>factor when the list holds the item, 0 otherwise; validMatch also when the list is empty.</summary>
        protected static int Matches<T>(IEnumerable<T> items, T item, out bool validMatch, int factor)
        {
            if (!items.Any())
            {
                validMatch = true;
                return 0;
            }

            validMatch = items.Contains(item);
            return validMatch ? factor : 0;
        }

        protected static ChipSet GetChipset(IVcsDevice device)
        {
            return device.ChipSet;
        }
    }
}

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Commons
{
    internal static class IpEndPointHelper
    {
        /// <summary>"address[:port]" as an endpoint (port 0 when none is given); null for an empty or bad string.</summary>
        public static IPEndPoint FromString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            int colon = text.LastIndexOf(':');
            IPAddress address;
            int port = 0;
            if (colon > 0 && text.IndexOf(':') == colon && int.TryParse(text.Substring(colon + 1), out port))
            {
                text = text.Substring(0, colon);
            }

            return IPAddress.TryParse(text, out address) ? new IPEndPoint(address, port) : null;
        }
    }
}
