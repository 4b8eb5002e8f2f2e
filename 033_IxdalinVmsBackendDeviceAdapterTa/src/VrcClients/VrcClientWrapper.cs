/*
 * Wraps an SDK VRCClient for one camera address. Open connects and then immediately secures the
 * link with TLS. Login writes the user, password and access mode into a command buffer and sends
 * the login command. GetDeviceInfo and the configuration methods exchange buffers in the same way.
 * Each operation creates a fresh command executor, so no buffer contents carry over from one
 * operation to the next. Transport failures in Login, TLS and configuration throw
 * InvalidOperationException. Open, Close, Nop and GetDeviceInfo instead log and return false or
 * null. Camera error codes are turned into readable text by GetCameraErrorString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Codes;

using Ixdalin.Utilities;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{
    internal class VrcClientWrapper : IVrcClient
    {
        /// <summary>
        /// Fallback names for camera error codes that the CameraError enum does not define.
        /// Consulted only by GetCameraErrorString.
        /// </summary>
        static readonly IDictionary<int,string> CameraErrorCodes = new Dictionary<int, string>()
        {
            {16046, "SC_ERR_WRONG_PARAMETER"},
            {16052, "SC_ERR_USER_NOT_LOGGED_IN"},
            {16053, "SC_ERR_USER_UNKNOWN "},
            {16054, "SC_ERR_USER_LOGIN_DENIED"},
            {16076, "SC_ERR_COMMAND_UNKNOWN"},
            {16109, "SC_ERR_USER_WRONG_GROUP"},
            {16138, "SC_ERR_USER_LOGOUT_FAILED"},
            {16140, "SC_ERR_LOGOUT_NOT_NEEDED"},
        };

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VrcClientWrapper));

        #region Constants

        /// <summary>
        /// Sent as Data_AccessMode in Login.
        /// </summary>
        private const int AccessModeGetParameters = 3;
        /// <summary>
        /// The three file codes below are read and rewritten by ChangeConfigServerCredentials. Each
        /// one serves as the key when reading and as the data code when writing.
        /// </summary>
        private const int CfgEvtMatchB = 2097170;
        private const int CfgEvtMatchA = 2097168;
        private const int CfgEvtRead = 2097162;

        #endregion

        #region Constructor
        public VrcClientWrapper(string remoteIp, int port, int timeout, IVrcCommandExecutorFactory commandExecutorFactory)
        {
            this.remoteIp = remoteIp;
            this.port = port;
            this.handshakeTimeout = timeout;
            this.client = new VRCClient("0.0.0.0", remoteIp, (ushort)port, timeout);
            this.commandExecutorFactory = commandExecutorFactory;
        }

        #endregion

        #region IVrcClient Members

        public bool Open()
        {
            // The SDK returns an int, which is cast so it can be compared with the NtcpError
            // values.
            NtcpError error = (NtcpError)client.Open();
            if (error == NtcpError.Error_NTCP_NO_ERROR)
            {
                // TlsHandshake throws on failure. So Open returns true only with TLS established,
                // and returns false only when the plain open failed.
                TlsHandshake();
                return true;
            }
            else
            {
                Logger.ErrorFormat("Open connection to a camera '{0}:{1}' failed with an error code: {2}", this.remoteIp, this.port, error.ToString());
                return false;
            }
        }

        public LoginResultEnum Login(string username, string password)
        {
            // A fresh executor starts with an empty buffer. The three Set calls below add fields
            // to that one buffer, which SendExecutionCommand then sends.
            var commandExecutor = this.commandExecutorFactory.CreateExecutor(client);

            var error =  commandExecutor.SetString((int)VrcDataCode.Data_User, username);

            if (error != NtcpError.Error_NTCP_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Failed to write username to a buffer for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
            }
            
            error = commandExecutor.SetString((int)VrcDataCode.Data_Password, password);
            
            if (error != NtcpError.Error_NTCP_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Failed to write password to a buffer for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
            }

            error =  commandExecutor.SetInt32(VrcDataCode.Data_AccessMode, AccessModeGetParameters);
            
            if (error != NtcpError.Error_NTCP_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Failed to write access mode to a buffer for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
            }
            
            CameraError cameraError;
            // Errors come at two levels. A transport (NtcpError) failure throws. A camera-side
            // error does not throw and is handled below.
            error = commandExecutor.SendExecutionCommand(VrcCommandCode.Cmd_UserLogin, out cameraError);

            if (error != NtcpError.Error_NTCP_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Login operation failed for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
            }

            if (cameraError != CameraError.Error_CAMERA_NO_ERROR)
            {
                Logger.ErrorFormat("Login command for camera '{0}:{1}' returned error code: {2}", remoteIp, port, GetCameraErrorString(cameraError));
                // Any camera error is reported as Unauthorized, not just a denied login.
                return LoginResultEnum.Unauthorized;
            }
            else
            {
                return LoginResultEnum.Success;
            }
        }

        /// <summary>
        /// An enum-defined value uses its enum name. An undefined value is looked up in
        /// CameraErrorCodes and otherwise falls back to ToString. For example, an undefined 16054
        /// yields "SC_ERR_USER_LOGIN_DENIED".
        /// </summary>
        private string GetCameraErrorString(CameraError cameraError)
        {
            if (!EnumUtils.IsDefined(cameraError))
            {
                if (!CameraErrorCodes.TryGetValue((int)cameraError, out string value))
                {
                    return cameraError.ToString();
                }
                else return value;
            }
            else
            {
                return cameraError.ToString();
            }
        }

        /// <summary>
        /// Mirrors Open: logs the SDK error and returns false rather than throwing.
        /// </summary>
        public bool Close()
        {
            NtcpError error = (NtcpError)client.Close();
            if (error == NtcpError.Error_NTCP_NO_ERROR)
            {
                return true;
            }
            else
            {
                Logger.ErrorFormat("Close connection to a camera '{0}:{1}' failed with an error code: {2}",this.remoteIp, this.port, error.ToString());
                return false;
            }
        }

        public bool IsConnected
        {
            get { return client.IsConnected(); }
        }

        /// <summary>
        /// Sends the SDK NOP command. Failures are logged and reported as false.
        /// </summary>
        public bool Nop()
        {
            NtcpError error = (NtcpError)client.NOP();
            if (error == NtcpError.Error_NTCP_NO_ERROR)
            {
                return true;
            }
            else
            {
                Logger.ErrorFormat("Send NOP command to camera '{0}:{1}' failed with an error code: {2}", remoteIp, port, error);
                return false;
            }
        }

        public TattileCameraData GetDeviceInfo()
        {
            // Uses the receive-only exchange, so the executor's empty buffer is never sent.
            NtcpError ntcpError = commandExecutorFactory
                .CreateExecutor(client)
                .SendDataRequestCommand(VrcCommandCode.Cmd_GetCameraInfo, out byte[] payload, out CameraError cameraError);

            if (ntcpError != NtcpError.Error_NTCP_NO_ERROR || cameraError != CameraError.Error_CAMERA_NO_ERROR)
            {
                Logger.ErrorFormat("Cannot receive info from camera {0}:{1}. NTCP error: {2}, Camera error: {3}", remoteIp, port, ntcpError, GetCameraErrorString(cameraError));
                return null;
            }

            // Both error codes can report success while no payload arrives. That case is treated
            // as a failure too.
            if (payload == null)
            {
                Logger.ErrorFormat("Failed to read device info for camera {0}:{1}. Payload is empty", remoteIp, port);
                return null;
            }
            
            // Parsing the camera data out of the raw payload is left to VrcHelper.
            return VrcHelper.GetCameraDataFromBuffer(payload);
        }
        #endregion

        #region Private Methods

        private void TlsHandshake()
        {
            // Starts as an error value. If the client is not connected, the TLS steps are skipped
            // and the final check throws.
            NtcpError error = NtcpError.Error_NTCP_NOT_INITIALIZED;
            if (client.IsConnected())
            {
                // The order is: initialise TLS, require at least TLS 1.2, disable certificate and
                // host-name verification, then handshake. Any step that fails throws at once.
                error = (NtcpError)client.TLS_Init();
                if (error != NtcpError.Error_NTCP_NO_ERROR)
                {
                    throw new InvalidOperationException(string.Format("Failed to initialize TLS for camera '{0}:{1}' connection. Error code: {2}", remoteIp, port, error));
                }
                error = (NtcpError)client.TLS_SetMinVersion(VrcTlsVersion.TLS_VERSION_V12);
                if (error != NtcpError.Error_NTCP_NO_ERROR)
                {
                    throw new InvalidOperationException(string.Format("Failed to set TLS version for camera '{0}:{1}' connection. Error code: {2}", remoteIp, port, error));
                }
                error = (NtcpError)client.TLS_SetVerify(VrcTlsVerify.TLS_VERIFY_DISABLED);
                if (error != NtcpError.Error_NTCP_NO_ERROR)
                {
                    throw new InvalidOperationException(string.Format("Failed to set TLS certificate check for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
                }
                error = (NtcpError)client.TLS_SetVerifyHost(VrcTlsVerifyHost.TLS_VERIFYHOST_DISABLED);
                if (error != NtcpError.Error_NTCP_NO_ERROR)
                {
                    throw new InvalidOperationException(string.Format("Failed to set TLS CA certificate check for camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
                }
                // Uses the same timeout that was given to the VRCClient constructor.
                error = (NtcpError)client.TLS_Handshake(this.handshakeTimeout);
                if (error != NtcpError.Error_NTCP_NO_ERROR)
                {
                    throw new InvalidOperationException(string.Format("Failed to perform TLS handshake with camera '{0}:{1}'. Error code: {2}", remoteIp, port, error));
                }
            }

            // Reached with an error only when the client was not connected, because every failure
            // inside the block has already thrown.
            if (error != NtcpError.Error_NTCP_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format(
                    "Failed to establish secure connection to a camera {0}:{1}. Error code: {2}",
                    remoteIp,
                    port,
                    error
                ));
            }
        }

        /// <summary>
        /// Reads the three event configuration files in one request, sets the server username and
        /// password in each through VrcHelper, and writes all three back in one request. Assigning
        /// into a Dictionary while enumerating its Keys can throw, so ToList takes a copy of the
        /// keys first.
        /// </summary>
        public void ChangeConfigServerCredentials(string userName, string password)
        {
            IDictionary<int, string> configs = ReadConf(new[]{CfgEvtRead, CfgEvtMatchA, CfgEvtMatchB});
            foreach (int key in configs.Keys.ToList())
            {
                configs[key] = VrcHelper.SetServerUserNameAndServerPassword(configs[key], userName, password);
            }

            this.WriteConf(configs);
        }
        private IDictionary<int, string> ReadConf(int[] fileCodes)
        {
            var commandExecutor = commandExecutorFactory.CreateExecutor(client);

            // Sent with the fresh executor's empty buffer. The single reply buffer is then parsed
            // once for each requested file code.
            NtcpError ntcpError = commandExecutor.SendReceiveBufferCommand(VrcCommandCode.Cmd_FileRead, out byte[] rxBuffer, out CameraError cameraError);
            if (ntcpError != NtcpError.Error_NTCP_NO_ERROR || cameraError != CameraError.Error_CAMERA_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Cannot read configuration from camera {0}:{1}. NTCP error: {2}, Camera error: {3}", remoteIp, port, ntcpError, GetCameraErrorString(cameraError)));
            }
            
            var result = new Dictionary<int, string>();
            foreach (var fileCode in fileCodes)
            {
                String s = VrcHelper.GetConfigDataFromBuffer(fileCode, rxBuffer);
                // Dictionary.Add throws if fileCodes contains the same code twice.
                result.Add(fileCode, s);
            }

            return result;
        }

        private void WriteConf(IDictionary<int, string> configs)
        {
            var commandExecutor = commandExecutorFactory.CreateExecutor(client);
            foreach(var config in configs)
            {
                // Each configuration is added to the one shared buffer, using its file code as the
                // data code, before the single FileWrite.
                commandExecutor.SetString(config.Key, config.Value);
            }
            
            // The reply buffer is discarded. Only the two error codes are checked.
            NtcpError ntcpError = commandExecutor.SendReceiveBufferCommand(VrcCommandCode.Cmd_FileWrite, out _, out CameraError cameraError);
            if (ntcpError != NtcpError.Error_NTCP_NO_ERROR || cameraError != CameraError.Error_CAMERA_NO_ERROR)
            {
                throw new InvalidOperationException(string.Format("Cannot write configuration for camera {0}:{1}. NTCP error: {2}, Camera error: {3}", remoteIp, port, ntcpError, GetCameraErrorString(cameraError)));
            }
        }

        #endregion

        #region Private Fields
        private readonly string remoteIp;
        private readonly int port;
        private readonly int handshakeTimeout;
        /// <summary>
        /// Created and owned by this wrapper. Every executor made from commandExecutorFactory sends
        /// through it.
        /// </summary>
        private readonly VRCClient client;
        private readonly IVrcCommandExecutorFactory commandExecutorFactory;

        #endregion
    }
}
