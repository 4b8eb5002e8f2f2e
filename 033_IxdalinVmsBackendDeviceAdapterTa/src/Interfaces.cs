/*
 * Declares the contracts that connect the adapter's parts: the signal event types and a credential
 * store keyed by camera IP address. It also declares an events manager that proxies subscribe to
 * by token and that receives fired events. The client, client factory and command executor
 * declared here talk to a camera through the NTCP SDK, and a proxy manager creates, looks up and
 * removes camera proxies by token.
 */
using System;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients;
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Codes;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    /// <summary>
    /// Unknown is the default value and is what VrcHelper.MapEventType returns for unrecognised
    /// event names; the REST controller drops events of this type.
    /// </summary>
    internal enum TattileCameraSignalEventType
    {
        Unknown = 0,
        Detected = 1,
        Identified = 2
    }

    /// <summary>
    /// Credentials are held per IP address; the Basic authentication handler passes the caller's
    /// remote IP, together with the decoded username and password, to CheckCredentials.
    /// </summary>
    public interface ICredentialsStorage : IDisposable
    {
        void AddOrUpdateCredentials(string ipAddress, string username, string password);
        void RemoveCredentials(string ipAddress);
        bool CheckCredentials(string ipAddress, string username, string password);
    }
}

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events
{
    /// <summary>
    /// The REST controller calls FireEvent once for each accepted camera post; subscribing and
    /// unsubscribing are done by proxy token.
    /// </summary>
    internal interface ITattileEventsManager : IDisposable
    {
        bool Subscribe(Guid proxyToken);
        bool Unsubscribe(Guid proxyToken);
        void FireEvent(ReceivedVrcEventArgs vrcEventArgs);
        TattileCameraEventBase[] TakeEvents();
        int Count();
    }
}

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{
    internal enum LoginResultEnum
    {
        Success,
        Unauthorized,
    }

    internal interface IVrcClient
    {
        bool Open();
        LoginResultEnum Login(string username, string password);
        bool Close();
        bool Nop();
        TattileCameraData GetDeviceInfo();
        bool IsConnected { get; }
        void ChangeConfigServerCredentials(string userName, string password);
    }

    internal interface IVrcFactory
    {
        IVrcClient CreateVrcClient(string remoteIp, int port, int timeout);
    }

    /// <summary>
    /// Each call returns an NTCP error code, and the command methods also report a separate
    /// camera-side error through an out parameter.
    /// </summary>
    internal interface IVrcCommandExecutor
    {
        NtcpError SetString(int dataCode, string value);
        NtcpError SetInt32(VrcDataCode dataCode, int value);
        NtcpError SendExecutionCommand(VrcCommandCode commandCode, out CameraError cameraError);
        NtcpError SendDataRequestCommand(VrcCommandCode commandCode, out byte[] payload, out CameraError cameraError);
        NtcpError SendReceiveBufferCommand(VrcCommandCode commandCode, out byte[] rxBuffer, out CameraError cameraError);
    }

    internal interface IVrcCommandExecutorFactory
    {
        IVrcCommandExecutor CreateExecutor(VRCClient client);
    }
}

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal interface ITattileCameraProxyManager : IDisposable
    {
        TattileCameraProxy CreateProxy(string connectionString, string username, string password);
        bool TryGetProxy(Guid proxyToken, out TattileCameraProxy proxy);
        bool RemoveProxy(Guid proxyToken);
    }
}
