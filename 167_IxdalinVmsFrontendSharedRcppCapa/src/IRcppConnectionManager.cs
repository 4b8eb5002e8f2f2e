using System;
using System.Net;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    /// <summary>
    /// The result of the connection attempt.
    /// </summary>
    public enum ConnectResultEnum
    {
        /// <summary>
        /// The connection attempt succeeded.
        /// </summary>
        Succeeded,
        /// <summary>
        /// The connection attempt failed due to an authentication failure.
        /// </summary>
        AuthenticationFailed,
        /// <summary>
        /// The connection attempt failed since a connection could not be established.
        /// </summary>
        ConnectFailed,
        /// <summary>
        /// The connection attempt failed due to a timeout.
        /// </summary>
        Timeout
    }

    /// <summary>
    /// Signature of the callbacks that report the outcome of a password write, carrying the
    /// protocol and address the request was made for.
    /// </summary>
    public delegate void FeedbackAction(string protocol, string ipAddress, bool success, ConnectResultEnum result);

    /// <summary>
    /// Queues RCPP requests per device and runs them when Execute or ExecuteAllAsync is called; the
    /// Get and Set methods only add requests, and their callbacks receive a success flag first,
    /// followed by the retrieved values.
    /// </summary>
    public interface IRcppConnectionManager
    {
        /// <summary>
        /// Disables/enables the disconnect before starting the command execution.
        /// </summary>
        bool DoDisconnectBeforeExecute { get; set; }

        /// <summary>
        /// Returns true if the current instance of the IRcppConnectionManager is running.
        /// </summary>
        /// <returns>True if running. False otherwise.</returns>
        bool IsExecutionRunning();

        /// <summary>
        /// This event fires whenever a password check finished.
        /// </summary>
        event EventHandler<RcppSucceededEventArgs> CheckPasswordFeedback;

        /// <summary>
        /// Add a validation request to confirm the device password.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Password you want to validate.</param>
        void CheckPassword(string protocol, string ip, string password);

        /// <summary>
        /// Gets the HW Version of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetHardwareVersion(string protocol, string ip, string password, Action<bool, int> callback);

        /// <summary>
        /// Gets the HW Version of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <returns>The result and the hardware version.</returns>
        Task<(bool, int)> GetHardwareVersionAsync(string protocol, string ip, string password);

        /// <summary>
        /// Gets the SW Version of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetSoftwareVersion(string protocol, string ip, string password, Action<bool, Version> callback);

        /// <summary>
        /// Gets the SW Version of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <returns>The result and the software version.</returns>
        Task<(bool, Version)> GetSoftwareVersionAsync(string protocol, string ip, string password);

        /// <summary>
        /// Gets the CTN number of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetCtn(string protocol, string ip, string password, Action<bool, string> callback);

        /// <summary>
        /// Gets the video operation mode of an encoder.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetVideoOperationModeEncoder(string protocol, string ip, string password, Action<bool, VcsVideoOperationMode> callback);

        /// <summary>
        /// Gets the RCPP device capabilities.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetDeviceCapabilities(string protocol, string ip, string password, Action<bool, RcppSubdevice> callback);

        /// <summary>
        /// Gets the storage medium type of the device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetStorageMediumTypeAvailable(string protocol, string ip, string password, Action<bool, VcsStorageMedia> callback);

        /// <summary>
        /// Get the list of RCPP capabilities.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetCapabilityList(string protocol, string ip, string password, Action<bool, RcppCapabilityList> callback);

        /// <summary>
        /// Get cross dependencies.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="numDes">Number of outputs (video).</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetCrossDependencies(string protocol, string ip, string password, int numDes, Action<bool, int, System.Collections.Generic.List<RcppCodecPair>> callback);

        /// <summary>
        /// Gets the current codecs.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="numDes">Number of outputs (video).</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetCurrentCodecs(string protocol, string ip, string password, int numDes, Action<bool, uint, uint> callback);

        /// <summary>
        /// Gets a value indicating if PTZ is available on this device (if false, device is still maybe PTZ capable).
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetPtzAvailable(string protocol, string ip, string password, Action<bool, bool> callback);

        /// <summary>
        /// Gets the attached Hw module name and identifiers.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetDeviceTypeIds(string protocol, string ip, string password, Action<bool, int, int, int> callback);

        /// <summary>
        /// Gets the list of layouts and source panels.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="channel">The channel to get the list of layouts for.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetDecoderLayoutList(string protocol, string ip, string password, int channel, Action<bool, VcsDecoderLayout> callback);

        /// <summary>
        /// Gets the local HTTPS port.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetLocalHttpsPort(string protocol, string ip, string password, Action<bool, int> callback);

        /// <summary>
        /// Gets the VideoJetConnect IP address.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetVideoJetConnectIpAddress(string protocol, string ip, string password, Action<bool, IPAddress> callback);

        /// <summary>
        /// Set Password Enforcement of device
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="enforce">Enforcement mode activation - calling with TRUE activates enforcement mode, calling with FALSE deactivates enforcement mode.</param>
        /// <param name="callback">The callback to invoke when retrieving data.</param>
        void SetPasswordEnforcement(string protocol, string ip, string password, bool enforce, FeedbackAction callback);

        /// <summary>
        /// Set Password for the different levels.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="level">User password level.</param>
        /// <param name="newPassword">New password to set, String format.</param>
        /// <param name="callback">The callback to invoke when retrieving data.</param>
        void SetPassword(string protocol, string ip, string password, int level, string newPassword, FeedbackAction callback);

        /// <summary>
        /// Gets the discovered iscsi devices.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Device password.</param>
        /// <param name="iscsiIp">The IP that the client device must contact to perform the discovery.</param>
        /// <param name="iscsiPassword">The password used to communicate with the iSCSI device.</param>
        /// <param name="callback">The callback to invoke when the data is retrieved.</param>
        void GetIscsiDiscovery(string protocol, string ip, string username, string password, string iscsiIp, string iscsiPassword, Action<bool, string> callback);

        /// <summary>
        /// Gets the result of the multipath check.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Device password.</param>
        /// <param name="iscsiIp">The IP of the iscsi node.</param>
        /// <param name="alternativeIp">Alternative IP that will be used to communicate with the iscsi node.</param>
        /// <param name="callback">The callback to invoke when the data is retrieved.</param>
        void GetMultipathCheck(string protocol, string ip, string username, string password, string iscsiIp, string alternativeIp, Action<bool, uint, string> callback);

        /// <summary>
        /// Enables or disables VIPROC Fixed Direct Mode.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ipAddress">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="enableVca">False to disable the mode, true to enable.</param>
        /// <param name="line">Video line.</param>
        /// <param name="callback">The callback to invoke when the data is retrieved.</param>
        void SetViprocOnOff(string protocol, string ipAddress, string password, bool enableVca, int line, Action<bool> callback);

        /// <summary>
        /// Switches the encoder video mode to Standard or VCA Mode.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ipAddress">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="vcsViprocMode">Switch to vca mode or to standard mode.</param>
        /// <param name="line">Video line.</param>
        /// <param name="callback">The callback to invoke when the data is retrieved.</param>
        void SetViprocMode(string protocol, string ipAddress, string password, VcsViprocMode vcsViprocMode, int line, Action<bool> callback);

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="password">Device password.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetDeviceId(string protocol, string ip, string password, Action<bool, Guid> callback);

        /// <summary>
        /// Gets the password enforcement mode for a specific user level: disabled or enabled.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="level">The user level - service or user.</param>
        /// <param name="userData">User data to be returned at the end of the call.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetPasswordEnforcement(string protocol, string ip, string username, string password, int level, object userData, Action<bool, bool, bool, bool?, object> callback);

        /// <summary>
        /// Gets the password settings of a device.
        /// </summary>
        /// <param name="protocol">Protocol being used 'http' or 'https'.</param>
        /// <param name="ip">Device IP address.</param>
        /// <param name="userName">The username.</param>
        /// <param name="password">The device password.</param>
        /// <param name="level">The level of access.</param>
        /// <param name="userData">User data to be returned at the end of the call.</param>
        /// <param name="callback">The callback to invoke when retrieving the data.</param>
        void GetPasswordSettings(string protocol, string ip, string userName, string password, int level, object userData, Action<bool, bool, object> callback);

        /// <summary>
        /// Raised when a run started by Execute or ExecuteAllAsync has processed its queued
        /// requests.
        /// </summary>
        event EventHandler<EventArgs> ExecutionFinished;

        /// <summary>
        /// Start executing service requests.
        /// </summary>
        void Execute();

        /// <summary>
        /// Start executing service requests and invoke a callback when finished.
        /// </summary>
        /// <param name="finishCallback">The callback to invoke at the end of the execution.</param>
        void Execute(Action finishCallback);

        /// <summary>
        /// Execute all requests asynchronously.
        /// </summary>
        /// <returns>The task to await for.</returns>
        Task ExecuteAllAsync();
    }
}
