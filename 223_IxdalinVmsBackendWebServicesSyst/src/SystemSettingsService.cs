/*
 * Exposes machine settings (system clock, time zone, time servers, computer name, network
 * adapters) and a reboot command as a per-session WCF service. The caller's access level is worked
 * out once, when a session's instance is created, and kept in a readonly field. Every operation
 * goes through GetSystemParameter, SetSystemParameter or RunAction. These check that level before
 * running a delegate and turn any exception the delegate throws into a FaultException carrying a
 * SystemSettingsFault, so clients receive typed faults rather than raw errors.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using Ixdalin.Net;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.WebServices.SystemSettings
{
    /// <summary>
    /// PerSession gives each client session its own instance and therefore its own access level.
    /// Multiple lets calls within one session run concurrently, and the only instance state they
    /// share is the readonly level field.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SystemSettingsService : ISystemSettingsService, IVersion
    {
        #region Private static readonly log4net.ILog Logger

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof (SystemSettingsService));

        #endregion

        #region Private variables

        /// <summary>
        /// Set once in the constructor; RunAction compares it with the level each operation
        /// requires.
        /// </summary>
        private readonly SystemSettingsAccessLevel accessLevel;

        #endregion

        #region Constructors

        public SystemSettingsService()
        {
            // When the process fails the administrator check, every caller gets Unknown whatever
            // their identity. Only when it passes does the user's admin flag choose between
            // ReadAndWrite and Read.
            if (!PrivilegeUtil.IsRunAsAdministrator())
            {
                accessLevel = SystemSettingsAccessLevel.Unknown;
            }
            else
            {
                // WcfAuthenticationData.Current is read during instance creation, so the level
                // reflects the identity that opened the session.
                accessLevel = WcfAuthenticationData.Current.IsAdminUser
                                  ? SystemSettingsAccessLevel.ReadAndWrite
                                  : SystemSettingsAccessLevel.Read;
            }
        }

        #endregion

        #region Methods

        #region Implementation of IVersion

        public Version GetVersion()
        {
            return ServiceVersions.SystemSettingsCurrentVersion;
        }

        #endregion

        #region Implementation of ISystemSettingsService

            #region Permissions

        /// <summary>
        /// Needs no permission check, so clients can query their level before trying other calls.
        /// </summary>
        public SystemSettingsAccessLevel GetAccessLevel()
        {
            return accessLevel;
        }

            #endregion

            #region Time services

        public DateTime GetSystemTimeUtc()
        {
            // Reads local time and converts it to UTC; needs Read permission.
            return GetSystemParameter(() => DateTime.Now.ToUniversalTime());
        }

        public void SetSystemTimeUtc(DateTime dt)
        {
            SetSystemParameter(() => TimeUtil.SetSystemTimeUtc(dt));
        }

        public string GetSerializedCurrentSystemTimeZone()
        {
            string serializedSystemTimeZone = GetSystemParameter(() => TimeUtil.GetCurrentSystemTimeZone().ToSerializedString());
            return serializedSystemTimeZone;
        }

        public string[] GetSerializedSystemTimeZones()
        {
            return GetSystemParameter(GetSerializedSystemTimeZonesImpl);
        }

        public void SetSystemTimeZone(string timeZoneId, bool disableDaylightSavingTimeAdjustments)
        {
            SetSystemParameter(() => TimeUtil.SetSystemTimeZone(timeZoneId, disableDaylightSavingTimeAdjustments));
        }

        public string[] GetTimeServers()
        {
            return GetSystemParameter(TimeUtil.GetTimeServers);
        }

        public void SetTimeServers(string[] timeServers)
        {
            SetSystemParameter(() => TimeUtil.SetTimerServers(timeServers));
        }

        public void SynchronizeSystemTimeWithTimeServers()
        {
            // Takes no input but changes the clock, so it counts as a write and requires
            // ReadAndWrite.
            SetSystemParameter(TimeUtil.SynchronizeSystemTimeWithTimeServers);
        }

            #endregion

            #region Network services
        public string GetComputerName()
        {
            return GetSystemParameter(() => NetworkManagementService.HostName);
        }

        public void SetComputerName(string name)
        {
            SetSystemParameter(() => SetComputerNameImpl(name));
        }

        public NetworkAdapterConfigurationData[] GetNetworkAdapterConfigurations()
        {
            return GetSystemParameter(GetAdapterConfigurationsImpl);
        }

        public void SetNetworkAdapterConfiguration(string adapterName, NetworkAdapterConfigurationData newConfiguration)
        {
            SetSystemParameter(() => SetNetworkAdapterConfigurationImpl(adapterName, newConfiguration));
        }

                #endregion

            #region Device settings

        public void Reboot()
        {
            // Calls RunAction directly with ReadAndWrite because a reboot is neither a read nor a
            // parameter set.
            RunAction(RebootImpl, SystemSettingsAccessLevel.ReadAndWrite);
        }

            #endregion

        #endregion

        #endregion

        #region Static methods

        private static string[] GetSerializedSystemTimeZonesImpl()
        {
            // Serializes each TimeZoneInfo one-to-one, keeping the order from
            // TimeUtil.GetSystemTimeZones; an empty array gives an empty result.
            TimeZoneInfo[] tzArray = TimeUtil.GetSystemTimeZones();
            string[] serializedTzArray = new string[tzArray.Length];

            for (int index = 0; index < tzArray.Length; index++)
            {
                serializedTzArray[index] = tzArray[index].ToSerializedString();
            }

            return serializedTzArray;
        }

        private static bool SetComputerNameImpl(string name)
        {
            // The comparison ignores case and short-circuits. With host "CAM01" and name "cam01"
            // the result is true and SetComputerName is never called.
            return NetworkManagementService.HostName.Equals(name, StringComparison.OrdinalIgnoreCase)
                   ||
                   NetworkManagementService.SetComputerName(name);
        }

        private static NetworkAdapterConfigurationData[] GetAdapterConfigurationsImpl()
        {
            // GetAllNetworkInterfaces is passed as a method group, so NetworkManagementService
            // decides when interfaces are enumerated.
            var configurations = NetworkManagementService.GetAllAdapterConfigurations(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces);

            var configurationsData = new NetworkAdapterConfigurationData[configurations.Count];

            for (int index = 0; index < configurationsData.Length; index++)
            {
                var configuration = configurations[index];
                // Copies each configuration's fields into the data contract at the same index, so
                // the result keeps the adapter order.
                configurationsData[index] = new NetworkAdapterConfigurationData
                                                {
                                                    Name = configuration.Name,
                                                    DhcpModeEnabled = configuration.IsDHCPMode,
                                                    IpAddress = configuration.IpAddress,
                                                    SubnetMask = configuration.SubnetMask,
                                                    DefaultGateway = configuration.DefaultGateway,
                                                    DnsServer = configuration.DNSServer,
                                                    AdapterId = configuration.AdapterId,
                                                    AdapterType = configuration.AdapterType
                                                };
            }

            return configurationsData;
        }

        private static bool SetNetworkAdapterConfigurationImpl(string adapterName,
                                                               NetworkAdapterConfigurationData newConfiguration)
        {
            // The adapter is looked up by the Name carried in newConfiguration.
            var netMgmt = NetworkManagementService.Create(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces, newConfiguration.Name);
            // When DHCP is enabled, the address, mask, gateway and DNS values in newConfiguration
            // are not applied. Otherwise all four are set, in this order.
            if (newConfiguration.DhcpModeEnabled)
            {
                netMgmt.EnableDHCPMode();
            }
            else
            {
                netMgmt.SetIPAndMask(newConfiguration.IpAddress, newConfiguration.SubnetMask);
                netMgmt.SetGateway(newConfiguration.DefaultGateway);
                netMgmt.SetDNS(newConfiguration.DnsServer);
            }

            // Returns true whenever it finishes; failures show up only as exceptions, which
            // RunAction converts into faults.
            return true;
        }

        private static bool RebootImpl()
        {
            // Runs the Windows shutdown command with /r (restart), /f (force-close applications)
            // and /t 0 (no delay). Process.Start does not wait for the restart to happen.
            Process.Start("ShutDown", "/r /f /t 0");
            return true;
        }

        private T RunAction<T>(Func<T> action, SystemSettingsAccessLevel requiredPermission)
        {
            // Enum values compare numerically, so a caller passes when its level's underlying
            // value is at least the required one. The access fault is thrown outside the try, so
            // it reaches the client with code AccessViolation and the required level as detail,
            // without being rewrapped.
            if (accessLevel < requiredPermission)
            {
                throw GetSystemSettingsFault("User hasn't permission for this operation.",
                                             SystemSettingsFaultCode.AccessViolation, requiredPermission.ToString());
            }
            try
            {
                return action();
            }
            catch (Exception e)
            {
                // Any exception from the delegate, including a FaultException it throws itself, is
                // logged and replaced by a fault with code Unknown.
                throw GetUnexpectedException(e);
            }
        }

        private T GetSystemParameter<T>(Func<T> action)
        {
            return RunAction(action, SystemSettingsAccessLevel.Read);
        }

        /// <summary>
        /// Setters return values only to fit Func&lt;T&gt;; the result is discarded, and
        /// ReadAndWrite is required.
        /// </summary>
        private void SetSystemParameter<T>(Func<T> action)
        {
            RunAction(action, SystemSettingsAccessLevel.ReadAndWrite);
        }

        private static FaultException<SystemSettingsFault> GetUnexpectedException(Exception e)
        {
            // For example, an IOException with message "disk full" is logged and becomes detail
            // "Received IOException, message: disk full".
            Logger.Error(string.Format("Received {0} error", e.GetType().Name), e);
            return GetSystemSettingsFault("Exception caught while processing!",
                                          SystemSettingsFaultCode.Unknown,
                                          string.Format("Received {0}, message: {1}", e.GetType().Name, e.Message));
        }

        private static FaultException<SystemSettingsFault> GetSystemSettingsFault(string msg, SystemSettingsFaultCode fc, string detail)
        {
            // The same message is used both in the fault body and as the FaultException reason
            // text.
            return new FaultException<SystemSettingsFault>(new SystemSettingsFault {Message = msg, FaultCode = fc, Detail = detail}, msg);
        }

        #endregion
    }
}
