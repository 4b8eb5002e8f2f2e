using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using Ixdalin.Vms.Shared.Communication.Client;
using log4net;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    ///     Allocates ssh port mappings for a remote server service.
    /// </summary>
    public class SshPortMappingFactory : IDisposable
    {
        /// <summary>
        /// Allocates local ports for the server's service ports and its network devices' ports
        /// through one allocator session, which this instance owns and disposes.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SshPortMappingFactory));
        private readonly string serverName;
        private readonly ISshPortAllocatorSession sshPortAllocatorSession;

        /// <summary>
        ///     Creates a new instance of the <see cref="SshPortMappingFactory" /> class for the given server name.
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="sshPortAllocator">Ssh port allocator.</param>
        public SshPortMappingFactory(string serverName, ISshPortAllocator sshPortAllocator)
        {
            ArgumentGuard.VerifyNullOrEmpty(serverName, "serverName");
            ArgumentGuard.VerifyNullObject(sshPortAllocator, "sshPortAllocator");
            this.serverName = serverName;
            // The session is bound to this server name and this factory, and every later
            // allocation goes through it.
            sshPortAllocatorSession = sshPortAllocator.CreateSession(serverName, this);
        }

        /// <summary>
        ///     Creates the local to remote VMS service port mappings.
        /// </summary>
        /// <param name="serverPorts">
        ///     The collection containing the remote ports of the vms services, which shall be mapped to a
        ///     local port.
        /// </param>
        /// <param name="vmsServicePortMapping">
        ///     Represents the mapping information to map to the allocated local ports.
        /// </param>
        /// <returns>
        ///     A collection which contains a port mapping for each service port, which could be
        ///     allocated by a local port.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The object is already disposed.</exception>
        public IEnumerable<SshPortMapping> CreateVmsServicePortMappings(IEnumerable<int> serverPorts, out IVmsServicePortMapping vmsServicePortMapping)
        {
            ArgumentGuard.VerifyNullObject(serverPorts, "serverPorts");
            if (IsDisposed)
            {
                throw new ObjectDisposedException("SshPortMappingFactory");
            }

            // The local ports are allocated first; the resulting mapping then decides which SSH
            // mappings are built, so both outputs agree.
            vmsServicePortMapping = CreateVmsServicePortMappings(serverPorts);
            return CreateVmsServiceSshPortMappings(vmsServicePortMapping, serverPorts);
        }

        /// <summary>
        ///     Creates the local to remote device port mappings using the given VMS port mapper.
        /// </summary>
        /// <param name="vmsPortMapper">The VMS port mapper.</param>
        /// <param name="mappableDeviceProvider">The mappable device provider.</param>
        /// <returns>
        ///     A collection which contains a port mapping for each network device, which could be
        ///     allocated by a local port.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">The object is already disposed.</exception>
        public IEnumerable<SshPortMapping> CreateDevicePortMappings(IVmsPortMapper vmsPortMapper, IVmsMappableDeviceProvider mappableDeviceProvider)
        {
            ArgumentGuard.VerifyNullObject(vmsPortMapper, "vmsPortMapper");
            ArgumentGuard.VerifyNullObject(mappableDeviceProvider, "mappableDeviceProvider");
            if (IsDisposed)
            {
                throw new ObjectDisposedException("SshPortMappingFactory");
            }

            IEnumerable<DeviceInformation> networkDevices = mappableDeviceProvider.GetMappableNetworkDevices();
            // The devices are materialized once, so the count used for allocation and the list
            // that receives mapping entries are the same devices.
            var devicePortMappings = CreatePortMappingsForNetworkDevices(networkDevices.ToList());
            // The port mapper receives the raw data objects before they are converted to SSH
            // mappings.
            vmsPortMapper.CreatePortMappings(devicePortMappings);
            return ConvertToSshPortMappings(devicePortMappings);
        }

        private IVmsServicePortMapping CreateVmsServicePortMappings(IEnumerable<int> serverPorts)
        {
            ArgumentGuard.VerifyNullOrEmptyEnumerable(serverPorts, "serverPorts");
            // serverPorts is enumerated three times (Count, PortEnumerator, foreach), so a lazily
            // built sequence is evaluated anew each time.
            int numberOfPortsToMap = serverPorts.Count();
            PortRange[] portRanges = sshPortAllocatorSession.AllocateNetworkPorts(
                SshProxyPortTarget.VmsService,
                numberOfPortsToMap)
                .Select(ConvertSshPortRange)
                .ToArray();
            var portEnumerator = new PortEnumerator(serverPorts, portRanges);
            var vmsServicePortMappings = new Dictionary<int, int>();
            foreach (int serverPort in serverPorts)
            {
                int localPort;
                if (portEnumerator.TryGetNextFreePort(out localPort))
                {
                    Logger.InfoFormat("Server Proxy {0}: adding entry {1,5} --> {2,5}.", serverName, serverPort, localPort);
                    // Indexer assignment means a duplicate server port overwrites its earlier
                    // entry instead of throwing; the last local port assigned wins.
                    vmsServicePortMappings[serverPort] = localPort;
                }
                else
                {
                    Logger.ErrorFormat("Server Proxy {0}: adding {1,5} --> {2,5} (out of local ports)", serverName, serverPort, localPort);
                    // A server port with no free local port is still recorded, mapped to 0, so the
                    // mapping covers every requested port and 0 marks "not mapped".
                    vmsServicePortMappings[serverPort] = 0;
                }
            }

            return new VmsServicePortMapping(vmsServicePortMappings);
        }

        private static IEnumerable<SshPortMapping> CreateVmsServiceSshPortMappings(IVmsServicePortMapping vmsServicePortMapping, IEnumerable<int> serverPorts)
        {
            ArgumentGuard.VerifyNullObject(vmsServicePortMapping, "vmsServicePortMapping");
            ArgumentGuard.VerifyNullOrEmptyEnumerable(serverPorts, "serverPorts");
            var sshPortMappings = new List<SshPortMapping>();
            if (vmsServicePortMapping == null)
            {
                return sshPortMappings;
            }

            foreach (int serverPort in serverPorts)
            {
                int localPort;
                if (vmsServicePortMapping.TryGetMappedPort(serverPort, out localPort))
                {
                    // Entries mapped to 0 are skipped, so the result can hold fewer mappings than
                    // serverPorts.
                    if (localPort > 0)
                    {
                        var sshPortMapping = new SshPortMapping
                        {
                            LocalPort = localPort,
                            TargetHostName = "127.0.0.1",
                            TargetPort = serverPort
                        };
                        sshPortMappings.Add(sshPortMapping);
                    }
                }
            }

            return sshPortMappings;
        }

        private static IEnumerable<SshPortMapping> ConvertToSshPortMappings(IEnumerable<PortMappingDataObject> devicePortMappings)
        {
            var sshPortMappings = new List<SshPortMapping>();
            foreach (var mapping in devicePortMappings)
            {
                string hostName = mapping.LocalAddress;
                // PublicPort becomes the local listening port and PrivatePort the port on the
                // device.
                int localPort = mapping.PublicPort;
                int targetPort = mapping.PrivatePort;
                // An address starting with "<server>", in any case, means the server itself and is
                // forwarded to its loopback.
                if (hostName.StartsWith("<server>", StringComparison.OrdinalIgnoreCase))
                {
                    hostName = "127.0.0.1";
                }
                else
                {
                    int index = hostName.IndexOf(":", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        hostName = hostName.Substring(0, index);
                    }
                }

                var sshPortMapping = new SshPortMapping
                {
                    LocalPort = localPort,
                    TargetHostName = hostName,
                    TargetPort = targetPort
                };
                sshPortMappings.Add(sshPortMapping);
            }

            return sshPortMappings;
        }

        private List<PortMappingDataObject> CreatePortMappingsForNetworkDevices(IList<DeviceInformation> networkDevices)
        {
            PortRange[] devicePortRanges =
                sshPortAllocatorSession.AllocateNetworkPorts(SshProxyPortTarget.NetworkDevice, networkDevices.Count).Select(ConvertSshPortRange)
                    .ToArray();
            var portMappingManager = new PortMappingManager();
            portMappingManager.UpdatePortMappings(networkDevices, devicePortRanges, "127.0.0.1");
            // UpdatePortMappings sets MappingEntry on the devices it could map; devices left
            // without one are dropped here.
            var portMappingDataObjects = networkDevices.Where(deviceInformation => deviceInformation.MappingEntry != null)
                .Select(deviceInformation => deviceInformation.MappingEntry)
                .ToList();
            return portMappingDataObjects;
        }

        private static PortRange ConvertSshPortRange(SshPortRange sshPortRange)
        {
            return new PortRange(sshPortRange.Min, sshPortRange.Max);
        }

        #region IDisposable

        /// <summary>
        ///     Determines whether the object instance is already disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        ///     Disposes the <see cref="Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping.SshPortMappingFactory" /> object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes the <see cref="Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping.SshPortMappingFactory" /> object.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="Dispose()" />, <c>false</c> if called from finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose is a no-op.
            if (IsDisposed)
            {
                return;
            }

            // On the finalizer path the session is left alone, as it may already have been
            // finalized.
            if (disposing)
            {
                if (sshPortAllocatorSession != null)
                {
                    sshPortAllocatorSession.Dispose();
                }
            }

            IsDisposed = true;
        }

        #endregion
    }
}
