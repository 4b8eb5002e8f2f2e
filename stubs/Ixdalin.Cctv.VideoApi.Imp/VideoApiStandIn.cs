// Stand-in for the Video API's device and streaming layer (a device/renderer layer not in the tree): it reaches no
// device, so a connect finds a device without components, an asynchronous connect fails as not reachable, no proxy
// loses or regains its connection, and no stream can be opened or presented.
namespace Ixdalin.Cctv.VideoApi.Imp
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.StreamPresentation;
    using Ixdalin.Cctv.VideoApi.Streaming;

    public class DeviceProxyConnector : IAsyncDeviceProxyConnector, ISyncDeviceProxyConnector
    {
        public IDisposable GetConnected(ConnectingData connectingData, ConnectionFeedback connectionFeedback)
        {
            connectionFeedback.Failed?.Invoke(this, new ConnectionFailedEventArgs(ConnectionFailedReason.ConnectionTargetNotReachable, connectingData));
            return new Pending();
        }

        public IDeviceProxy GetConnected(ConnectingData connectingData)
        {
            return new NoDevice();
        }

        private class Pending : IDisposable
        {
            public void Dispose()
            {
            }
        }

        private class NoDevice : IDeviceProxy
        {
            public IDeviceData DeviceData => null;

            public IEnumerable<IDeviceComponent> Components => new IDeviceComponent[0];
        }
    }

    public class DeviceProxyHealthManager : IDeviceProxyHealthManager
    {
        public event EventHandler<DeviceProxyEventArgs> DeviceProxyConnectionLost { add { } remove { } }

        public event EventHandler<DeviceProxyEventArgs> DeviceProxyReconnected { add { } remove { } }
    }

    public class LiveStreamAccessor : ILiveStreamAccessor
    {
        public object GetStream(ILiveStreamSkilled component, IStreamStyle streamStyle)
        {
            throw new InvalidOperationException("No device stream can be opened.");
        }

        public object CreateStream(ILiveStreamSkilled component, IStreamStyle streamStyle)
        {
            throw new InvalidOperationException("No device stream can be opened.");
        }
    }

    public class StreamPresenterFactory : IStreamPresenterFactory
    {
        public IStreamPresenter DoMake(Control target, object stream)
        {
            throw new StreamPresenterException("No stream can be presented.");
        }

        public IStreamPresenter DoMake(IDeviceComponent target, object stream)
        {
            throw new StreamPresenterException("No stream can be presented.");
        }

        public IStreamPresenterEventProvider DoMake(IStreamPresenter streamPresenter)
        {
            throw new StreamPresenterException("No stream can be presented.");
        }
    }
}
