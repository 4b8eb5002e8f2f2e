using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Cctv.VideoApi.Device;

// The Video API's live stream contracts as the configuration client's recording settings page (120) calls them (only
// the members it calls; the operator client's VideoApi client, 084, uses the same names).
namespace Ixdalin.Cctv.VideoApi.Streaming
{
    /// <summary>The encoder stream a live stream is taken from.</summary>
    public enum EncoderNumber
    {
        PrimaryStream = 1,
        SecondaryStream = 2,
        TertiaryStream = 3
    }

    /// <summary>How a stream is to be delivered (which encoder stream or ONVIF profile, transport).</summary>
    public interface IStreamStyleData
    {
    }

    /// <summary>A live stream style made from its data.</summary>
    public interface IStreamStyle
    {
    }

    public interface IStreamStyleDataFactory
    {
        IStreamStyleData DoMakeLiveStreamStyleData(EncoderNumber encoderNumber, StreamingProtocol streamingProtocol);

        IStreamStyleData DoMakeOnvifStreamStyleData(bool isMulticast, string profileToken, StreamingProtocol streamingProtocol);
    }

    public interface IStreamStyleFactory
    {
        IStreamStyle DoMakeLiveStreamStyle(ConnectingData connectingData, IStreamStyleData streamStyleData);

        IStreamStyle DoMakeOnvifLiveStreamStyle(IStreamStyleData streamStyleData);
    }

    /// <summary>A device component that delivers video.</summary>
    public interface IVideoStreamSkilled
    {
    }

    /// <summary>A device component that delivers live video.</summary>
    public interface ILiveStreamSkilled : IVideoStreamSkilled
    {
    }

    /// <summary>Opens the live stream of a component in a style; the result is handed to the decoder.</summary>
    public interface ILiveStreamAccessor
    {
        object GetStream(ILiveStreamSkilled component, IStreamStyle streamStyle);
    }
}

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>A connected device.</summary>
    public interface IDeviceProxy
    {
        /// <summary>The device's component of the given kind at the index (e.g. its video input), or null.</summary>
        object GetComponent(Type componentType, int index);
    }

    /// <summary>Finds a connected device's components.</summary>
    public static class DeviceComponentAccessService
    {
        public static bool TryGetComponent<T>(IDeviceProxy deviceProxy, int index, out T component)
            where T : class
        {
            component = deviceProxy?.GetComponent(typeof(T), index) as T;
            return component != null;
        }
    }

    public class ConnectionSucceededEventArgs : EventArgs
    {
        public ConnectionSucceededEventArgs(IDeviceProxy deviceProxy)
        {
            DeviceProxy = deviceProxy;
        }

        public IDeviceProxy DeviceProxy { get; private set; }
    }

    public class ConnectionFailedEventArgs : EventArgs
    {
        public ConnectionFailedEventArgs(ConnectingData connectingData)
        {
            ConnectingData = connectingData;
        }

        public ConnectingData ConnectingData { get; private set; }
    }

    /// <summary>Whom a connection attempt reports to.</summary>
    public class ConnectionFeedback
    {
        public ConnectionFeedback(EventHandler<ConnectionSucceededEventArgs> succeeded, EventHandler<ConnectionFailedEventArgs> failed)
        {
            Succeeded = succeeded;
            Failed = failed;
        }

        public EventHandler<ConnectionSucceededEventArgs> Succeeded { get; private set; }

        public EventHandler<ConnectionFailedEventArgs> Failed { get; private set; }
    }

    /// <summary>Connects to devices in the background and reports through the feedback.</summary>
    public interface IAsyncDeviceProxyConnector
    {
        void GetConnected(ConnectingData connectingData, ConnectionFeedback feedback);
    }

    /// <summary>Keeps the connected devices' health (the recording settings page's ONVIF profile retriever takes it).</summary>
    public interface IDeviceProxyHealthManager
    {
    }

    /// <summary>A controlled (PTZ) connection to a camera, held while its dome is being controlled.</summary>
    public interface IControlledConnectionProvider
    {
        void Connect(ICameraDeviceData camera);

        void Disconnect(ICameraDeviceData camera);
    }
}
