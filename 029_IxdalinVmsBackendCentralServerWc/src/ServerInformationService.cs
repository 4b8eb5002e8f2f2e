/*
 * Answers WCF queries from clients about this central server: its id, time zone, host name,
 * network interfaces and addresses, external address, video network adapter, software version and
 * product name, and whether a calling MVS is in the configuration. All state is static and is
 * filled by Initialize from the object broker, the time service settings and an OEM info provider,
 * so every session's service instance reads the same shared fields. The version and product name
 * are computed on first request through Lazy values. The configuration checker is fetched from the
 * service provider on first use and cached once found. The MVS check takes the caller's address
 * from the WCF operation context, asks the checker, and maps the core result onto the contract
 * enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel;

using Ixdalin.IoCServiceProvider;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;

using Ixdalin.Utilities;

using Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation.Resources;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService;
using MvsConfigurationCheckResult = Ixdalin.Vms.Shared.WebServices.Contracts.Shared.MvsConfigurationCheckResult;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation
{
    /// <summary>
    /// Creates one instance per client session and allows concurrent calls. Because all data lives
    /// in static fields, every instance and thread shares the same values. Messages are accepted
    /// whatever their To address.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     AddressFilterMode = AddressFilterMode.Any)]
    public class ServerInformationService : IServerInformationService, IVersion
    {
        #region Variables
        /// <summary>
        /// Stays Guid.Empty until Initialize succeeds in reading the broker's server id.
        /// </summary>
        private static Guid serverId = Guid.Empty;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerInformationService));
        /// <summary>
        /// Shared by all instances and used only to decide when the missing-checker warning is
        /// logged and which occurrence count it reports.
        /// </summary>
        private static readonly TraceAccumulator TraceAccumulator = new TraceAccumulator();

        /// <summary>
        /// Stays empty unless a port mapping settings object exists when Initialize runs.
        /// </summary>
        private static string remoteServerNameOrIp = String.Empty;
        private static IMvsConfigurationChecker mvsConfigurationChecker;
        private static NetworkAdapterInfo videoNetworkAdapterInfo;

        /// <summary>
        /// Assigned by Initialize and evaluated on first request. In the default Lazy&lt;T&gt; mode
        /// the factory runs once, even under concurrent access.
        /// </summary>
        private static Lazy<string> productName;
        private static Lazy<string> softwareVersion;

        private static IOemInfoProvider oemInfoProvider;

        /// <summary>
        /// Maps a product name to the resource id of its localized display string. Names that are
        /// not keys are returned unchanged.
        /// </summary>
        private static Dictionary<string, string> productNameResourceIdDictionary;
        private const string DefaultProductName = "GARTEVO";
        #endregion Variables

        #region Initialization
        /// <summary>
        /// Overload that reads OEM info through the registry-based provider.
        /// </summary>
        internal static void Initialize(ObjectBroker currentBroker, Dictionary<string, string> productNamesDictionary, ITimeServiceSettingsProvider timeServiceSettingsProvider)
        {
            Initialize(currentBroker, productNamesDictionary, timeServiceSettingsProvider, new RegistryOemInfoProvider());
        }

        /// <summary>
        /// Argument errors throw. Any failure inside the broker transaction is only logged, so
        /// fields already assigned keep their new values and later ones keep their previous values.
        /// For example, if reading the port mapping throws, the adapter info and both Lazy fields
        /// are not set.
        /// </summary>
        internal static void Initialize(ObjectBroker currentBroker, Dictionary<string, string> productNamesDictionary, ITimeServiceSettingsProvider timeServiceSettingsProvider, IOemInfoProvider oemInfoProvider)
        {
            if (currentBroker == null)
            {
                throw new ArgumentNullException("currentBroker");
            }
            if (productNamesDictionary == null)
            {
                throw new ArgumentNullException("productNamesDictionary");
            }
            if (timeServiceSettingsProvider == null)
            {
                throw new ArgumentNullException("timeServiceSettingsProvider");
            }
            ServerInformationService.oemInfoProvider = oemInfoProvider;
            productNameResourceIdDictionary = productNamesDictionary;

            try
            {
                // All broker reads share one transaction, which is disposed at the end of the
                // using block, including when a read throws.
                using (currentBroker.Transaction.Begin())
                {
                    serverId = currentBroker.ServerId;

                    // Only the first port mapping object is used. If none exists, the external
                    // address keeps its current value.
                    PortMappingSettingsDataObject portMapping = (PortMappingSettingsDataObject) currentBroker[typeof(PortMappingSettingsDataObject)].GetFirst();
                    if (portMapping != null)
                    {
                        remoteServerNameOrIp = portMapping.ServerExternalAddressOrDnsName;
                    }

                    // The adapter is resolved once, here, so later network changes are not
                    // reflected in what clients receive.
                    videoNetworkAdapterInfo = InitNetworkAdapterInfo(timeServiceSettingsProvider);
                    softwareVersion = new Lazy<String>(ReadSoftwareVersion);
                    productName = new Lazy<String>(ReadProductName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while creating ServerInformationService!", ex);
            }
        }
        #endregion Initialization

        #region Properties
        internal static IMvsConfigurationChecker MvsConfigurationChecker
        {
            get
            {
                if (mvsConfigurationChecker == null)
                {
                    mvsConfigurationChecker = ServiceProvider.GetObject<IMvsConfigurationChecker>();

                    if (mvsConfigurationChecker == null)
                    {
                        int counter;
                        // While the checker cannot be resolved, the warning is written only when
                        // AccumulateTrace returns false, and it reports the counter that call
                        // returns.
                        if (!TraceAccumulator.AccumulateTrace("IMvsConfigurationCheckerIsNull", TimeSpan.FromMinutes(1), out counter))
                        {
                            Logger.WarnFormat("Could not obtain reference to IMvsConfigurationChecker from ServiceProvider! (This occured {0} times since last trace.)", counter);
                        }
                    }
                }
                return mvsConfigurationChecker;
            }
        }
        #endregion Properties

        #region IServerInformationService interface
        /// <summary>
        /// The server ID is a GUID.
        /// </summary>
        public Guid GetServerId()
        {
            // Returns Guid.Empty if Initialize has not run or failed before reading the broker.
            return serverId;
        }

        /// <summary>
        /// Returns the <see cref="TimeZoneInfo"/> object of the server.
        /// This needs to be wrapped to be exposed via WCF.
        /// </summary>
        public WcfTimeZoneInfo GetTimeZone()
        {
            // Describes the machine running the service, not the caller.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.Local;
            // UtcOffset is taken at the current moment and includes any daylight saving in effect;
            // BaseUtcOffset does not. For example, a zone with base +01:00 during summer time
            // gives +02:00 and +01:00.
            return new WcfTimeZoneInfo
            {
                Id = timeZoneInfo.Id,
                DisplayName = timeZoneInfo.DisplayName,
                StandardName = timeZoneInfo.StandardName,
                DaylightName = timeZoneInfo.DaylightName,
                UtcOffset = timeZoneInfo.GetUtcOffset(DateTime.Now),
                BaseUtcOffset = timeZoneInfo.BaseUtcOffset,
                SupportsDaylightSavingTime = timeZoneInfo.SupportsDaylightSavingTime
            };
        }

        public string GetSerializedTimeZoneInfo()
        {
            // The serialized form includes adjustment rules and can be rebuilt with
            // TimeZoneInfo.FromSerializedString.
            return TimeZoneInfo.Local.ToSerializedString();
        }

        /// <summary>
        /// The operating system HostName
        /// </summary>
        public String GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// A list of all network interface names available on this machine.
        /// </summary>
        public String[] GetInterfaceNames()
        {
            // Leaves out loopback adapters and lists all others, whatever their operational
            // status.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)).Select(
                    adapter => adapter.Name).ToArray();
        }

        /// <summary>
        /// A list of IP's available for the given <code>interfaceName</code>.
        /// </summary>
        public IPAddress[] GetIpsForInterfaceName(String interfaceName)
        {
            // loop through list of network interfaces, and return the IP of the queried interface
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces().Where(
                networkInterface => networkInterface.Name.Equals(interfaceName)))
            {
                // Names are compared exactly and case-sensitively. The first matching interface
                // returns all its unicast addresses, IPv4 and IPv6 alike. If none matches, the
                // result is a one-element array holding IPAddress.None rather than an empty array.
                return networkInterface.GetIPProperties().UnicastAddresses.Select(
                    addressInformation => addressInformation.Address).ToArray();
            }

            // if interface is not found return IPAddress.None
            return new[] { IPAddress.None };
        }

        /// <summary>
        /// Return the remote server name or IP.
        /// </summary>
        public string GetRemoteServerNameOrIp()
        {
            return remoteServerNameOrIp;
        }

        /// <summary>
        /// Check access for the Mobile Video Service based on client address (IPv4 or IPv6).
        /// </summary>
        public MvsConfigurationCheckResult CheckAccessForMobileVideoService()
        {
            // OperationContext.Current is null outside a WCF operation, and the check then runs
            // with an empty address.
            OperationContext operationContext = OperationContext.Current;
            if (operationContext == null)
            {
                Logger.Debug("Cannot retrieve client address because OperationContext.Current is null");
                return CheckAccessForMobileVideoService(string.Empty);
            }

            string mvsClientAddress = WcfUtilities.GetClientAddressAsString(operationContext);
            // A context without a resolvable client address yields Error without consulting the
            // checker.
            if (string.IsNullOrEmpty(mvsClientAddress))
            {
                const string errorMessage = "Could not determine client address of MVS!";
                Logger.Warn(errorMessage);
                return MvsConfigurationCheckResult.Error;
            }

            return CheckAccessForMobileVideoService(mvsClientAddress);
        }

        /// <summary>
        /// Returns information about the network adapter configured for video connections. This is needed due to
        /// the limitation of finding out the hardware MAC address.
        /// </summary>
        /// <returns>Information about the network adapter</returns>
        public NetworkAdapterInfo GetVideoNetworkAdapterInfo()
        {
            return videoNetworkAdapterInfo;
        }

        /// <summary>
        /// Gets the software version of this service
        /// </summary>
        /// <returns>Software version of the service, never null</returns>
        public string GetSoftwareVersion()
        {
            return softwareVersion.Value;
        }

        /// <summary>
        /// Gets the product name of the product based on the OEM information.
        /// </summary>
        /// <returns>Product name</returns>
        public string GetProductName()
        {
            return productName.Value;
        }
        #endregion IServerInformationService interface

        /// <summary>
        /// Check access for the Mobile Video Service with the specified client address (IPv4 or IPv6).
        /// </summary>
        /// <param name="mvsClientAddress">The client address (IPv4 or IPv6) of the MVS.</param>
        internal static MvsConfigurationCheckResult CheckAccessForMobileVideoService(string mvsClientAddress)
        {
            // Read once into a local so the null check and the call use the same reference under
            // concurrent access.
            IMvsConfigurationChecker mvsConfigurationChecker = MvsConfigurationChecker;
            if (mvsConfigurationChecker == null)
            {
                Logger.Warn("Cannot check access for MVS because reference to MvsConfigurationChecker is null!");
                // Unknown marks a missing checker, as distinct from Error, which marks an
                // unresolvable client address.
                return MvsConfigurationCheckResult.Unknown;
            }

            Logger.DebugFormat("Going to check if configuration contains a MVS with client address '{0}'", mvsClientAddress);
            Core.MvsConfigurationCheckResult checkResult = mvsConfigurationChecker.CheckIfConfigurationContainsMvs(mvsClientAddress);
            // Any non-success result, including maintenance mode or disabled, is logged as not
            // found, but the specific result is still returned.
            if (checkResult != Core.MvsConfigurationCheckResult.Success)
            {
                Logger.WarnFormat("Cannot find a MVS with client address '{0}' in current configuration.", mvsClientAddress);
            }
            return Convert(checkResult);
        }

        #region private methods
        /// <summary>
        /// Maps each core result to the contract value of the same name. Any other core value
        /// becomes Unknown.
        /// </summary>
        private static MvsConfigurationCheckResult Convert(Core.MvsConfigurationCheckResult checkResult)
        {
            switch (checkResult)
            {
                case Core.MvsConfigurationCheckResult.Success:
                {
                    return MvsConfigurationCheckResult.Success;
                }
                case Core.MvsConfigurationCheckResult.MvsInMaintenanceMode:
                {
                    return MvsConfigurationCheckResult.MvsInMaintenanceMode;
                }
                case Core.MvsConfigurationCheckResult.MvsDisabled:
                {
                    return MvsConfigurationCheckResult.MvsDisabled;
                }
                case Core.MvsConfigurationCheckResult.Error:
                {
                    return MvsConfigurationCheckResult.Error;
                }
                default:
                {
                    return MvsConfigurationCheckResult.Unknown;
                }
            }
        }
        #endregion//private methods

        #region IVersion interface
        public Version GetVersion()
        {
            return ServiceVersions.ServerInformationCurrentVersion;
        }
        #endregion IVersion interface

        #region private methods

        /// <summary>
        /// The video adapter is identified by the IP the time service connects to, taken from the
        /// first tuple item. The name and MAC then come from the local interface holding that IP.
        /// </summary>
        private static NetworkAdapterInfo InitNetworkAdapterInfo(ITimeServiceSettingsProvider timeServiceSettingsProvider)
        {
            NetworkAdapterInfo networkAdapterInfo = new NetworkAdapterInfo();
            var settings = timeServiceSettingsProvider.GetSettings();
            var ipToConnectTo = settings.Item1;
            // Stored as text so it can be compared with interface addresses as strings.
            networkAdapterInfo.AddressIpV4 = ipToConnectTo.ToString();
            FillNetworkInterfaceInfo(networkAdapterInfo);
            return networkAdapterInfo;
        }

        private static void FillNetworkInterfaceInfo(NetworkAdapterInfo networkAdapterInfo)
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                var iPV4Address = networkInterface.GetIPProperties().UnicastAddresses
                      .FirstOrDefault(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address;

                if(iPV4Address != null && iPV4Address.ToString().Equals(networkAdapterInfo.AddressIpV4, StringComparison.OrdinalIgnoreCase))
                {
                    networkAdapterInfo.AdapterName = networkInterface.Name;
                    // PhysicalAddress.ToString gives the hex bytes without separators, such as
                    // 001122AABBCC.
                    networkAdapterInfo.MacAddress = networkInterface.GetPhysicalAddress().ToString();
                    // The first matching interface wins. Without a match, AdapterName and
                    // MacAddress stay unset while AddressIpV4 is already filled.
                    return;
                }
            }
        }

        private static string ReadSoftwareVersion()
        {
            // Gives the version of the executing assembly as major.minor.build.revision.
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private static string ReadProductName()
        {
            #region Variables
            string productName = DefaultProductName;
            #endregion Variables

            #region Main
            var oemInfo = oemInfoProvider.GetOemInfo();

            string oemProductName = oemInfo.oemProductName;
            bool isUseOemIndicationEnabled = oemInfo.isUseOemIndicationEnabled;

            // The OEM name replaces the default only when the OEM indication flag is set and the
            // name is not empty.
            if (isUseOemIndicationEnabled && !String.IsNullOrEmpty(oemProductName))
            {
                productName = oemProductName;
            }

            // The chosen name is looked up as a key. For example, an entry mapping it to resource
            // id R makes the result the localized string stored under R.
            if (!productNameResourceIdDictionary.ContainsKey(productName))
            {
                return productName;
            }
            return Resource.ResourceManager.GetString(productNameResourceIdDictionary[productName]);
            #endregion Main
        }
        #endregion private methods
    }
}
