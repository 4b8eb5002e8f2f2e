using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider
{
    /// <summary>
    /// The dome protocols a camera can be set to, as a wiring object names them ("DomeProtocolProvider", and
    /// "DomeProtocolProviderOnvif" for ONVIF cameras): the protocols in order, each optionally with the aux command set
    /// it uses ("protocol:set", separated by ";"; the list's format is ours), the default protocol and the protocol
    /// that gives region-of-interest control.
    /// </summary>
    public class DomeProtocolProvider
    {
        private readonly List<KeyValuePair<string, string>> protocols;

        public DomeProtocolProvider(string protocols, string defaultProtocol, string roiProtocol)
        {
            this.protocols = (protocols ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { ':' }, 2))
                .Select(p => new KeyValuePair<string, string>(p[0].Trim(), p.Length > 1 ? p[1].Trim() : null))
                .ToList();
            Default = defaultProtocol;
            RoiProtocol = roiProtocol;
        }

        public IEnumerable<string> Protocols => protocols.Select(p => p.Key);

        public string Default { get; private set; }

        public string RoiProtocol { get; private set; }

        public string GetDisplayText(string protocol) => protocol;

        /// <summary>The aux command set of the protocol; null for a protocol without aux commands (or not listed).</summary>
        public string GetAuxCommandSetName(string protocol)
        {
            return protocols.FirstOrDefault(p => string.Equals(p.Key, protocol, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public bool SupportsAuxCommands(string protocol) => GetAuxCommandSetName(protocol) != null;
    }
}
