namespace Ixdalin.Cctv.VideoApi.Device
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>A connected device: its data and its numbered components (video inputs, audio in- and outputs).</summary>
    public interface IDeviceProxy
    {
        IDeviceData DeviceData { get; }

        IEnumerable<IDeviceComponent> Components { get; }
    }

    /// <summary>A component of a connected device; its skills are the interfaces it implements.</summary>
    public interface IDeviceComponent
    {
        int Number { get; }

        /// <summary>The device the component belongs to.</summary>
        IDeviceProxy Owner { get; }
    }

    /// <summary>Connects to a device and reports the proxy (or the failure) to the feedback; disposing the result stops a pending attempt.</summary>
    public interface IAsyncDeviceProxyConnector
    {
        IDisposable GetConnected(ConnectingData connectingData, ConnectionFeedback connectionFeedback);
    }

    /// <summary>Connects to a device and returns its proxy.</summary>
    public interface ISyncDeviceProxyConnector
    {
        IDeviceProxy GetConnected(ConnectingData connectingData);
    }

    /// <summary>Watches the connected proxies: a proxy lost its connection or got it back.</summary>
    public interface IDeviceProxyHealthManager
    {
        event EventHandler<DeviceProxyEventArgs> DeviceProxyConnectionLost;

        event EventHandler<DeviceProxyEventArgs> DeviceProxyReconnected;
    }

    public class DeviceProxyEventArgs : EventArgs
    {
        public DeviceProxyEventArgs(IDeviceProxy deviceProxy)
        {
            DeviceProxy = deviceProxy;
        }

        public IDeviceProxy DeviceProxy { get; }
    }

    /// <summary>Where a connection attempt reports to.</summary>
    public class ConnectionFeedback
    {
        public ConnectionFeedback(EventHandler<ConnectionSucceededEventArgs> succeeded, EventHandler<ConnectionFailedEventArgs> failed)
        {
            Succeeded = succeeded;
            Failed = failed;
        }

        public EventHandler<ConnectionSucceededEventArgs> Succeeded { get; }

        public EventHandler<ConnectionFailedEventArgs> Failed { get; }
    }

    public class ConnectionSucceededEventArgs : EventArgs
    {
        public ConnectionSucceededEventArgs(IDeviceProxy deviceProxy)
        {
            DeviceProxy = deviceProxy;
        }

        public IDeviceProxy DeviceProxy { get; }
    }

    public enum ConnectionFailedReason
    {
        ConnectionTargetNotReachable,
        ConnectionTargetNotAuthorized,
    }

    public class ConnectionFailedEventArgs : EventArgs
    {
        public ConnectionFailedEventArgs(ConnectionFailedReason reason, ConnectingData connectingData = null)
        {
            Reason = reason;
            ConnectingData = connectingData;
        }

        public ConnectionFailedReason Reason { get; }

        /// <summary>The connection that failed (120 logs its connection string).</summary>
        public ConnectingData ConnectingData { get; }
    }

    /// <summary>Finds a connected device's component of a number by its skill.</summary>
    public static class DeviceComponentAccessService
    {
        public static bool TryGetComponent<T>(IDeviceProxy deviceProxy, int number, out T component) where T : class
        {
            component = deviceProxy.Components.Where(c => c.Number == number).OfType<T>().FirstOrDefault();
            return component != null;
        }

        /// <summary>The component of the number that has both skills.</summary>
        public static bool TryGetComponent<T, TSkill>(IDeviceProxy deviceProxy, int number, out T component) where T : class
        {
            component = deviceProxy.Components.Where(c => c.Number == number && c is TSkill).OfType<T>().FirstOrDefault();
            return component != null;
        }
    }
}
