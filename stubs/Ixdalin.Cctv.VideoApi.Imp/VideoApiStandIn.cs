// Stand-in for the Video API's device and streaming layer (a device/renderer layer not in the tree): it reaches no
// real device. A camera added to StandInDevices at an address answers an asynchronous connect with its video inputs,
// whose live streams open in the style asked for and are presented by setting them into the renderer control
// (stubs/Ixdalin.VideoSDK.AxCameoLib). Any other address: a connect finds a device without components, an
// asynchronous connect fails as not reachable. No proxy loses or regains its connection.
namespace Ixdalin.Cctv.VideoApi.Imp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.StreamPresentation;
    using Ixdalin.Cctv.VideoApi.Streaming;
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.VideoSDK.AxCameoLib;

    /// <summary>The stand-in's cameras: the video inputs a device at an address has.</summary>
    public static class StandInDevices
    {
        private static readonly Dictionary<string, int[]> Devices = new Dictionary<string, int[]>();

        public static void Add(string networkAddress, params int[] videoInputs)
        {
            lock (Devices) Devices[networkAddress] = videoInputs;
        }

        public static void Remove(string networkAddress)
        {
            lock (Devices) Devices.Remove(networkAddress);
        }

        internal static int[] Find(string networkAddress)
        {
            lock (Devices) return networkAddress != null && Devices.TryGetValue(networkAddress, out int[] inputs) ? inputs : null;
        }
    }

    /// <summary>A video input of a stand-in device.</summary>
    public class StandInVideoInput : IDeviceComponent, IVideoStreamSkilled, ILiveStreamSkilled
    {
        public StandInVideoInput(string device, int number)
        {
            Device = device;
            Number = number;
        }

        public string Device { get; }

        public int Number { get; }

        public IDeviceProxy Owner { get; internal set; }
    }

    /// <summary>A live stream of a stand-in video input, opened in a style.</summary>
    public class StandInStream
    {
        public StandInStream(StandInVideoInput input, IStreamStyle style)
        {
            Input = input;
            Style = style;
        }

        public StandInVideoInput Input { get; }

        public IStreamStyle Style { get; }
    }

    /// <summary>What a stream style is made of: encoder, protocol, profile and multicast.</summary>
    public class StreamStyleData : IStreamStyleData
    {
        public EncoderNumber EncoderNumber { get; set; }

        public StreamingProtocol StreamingProtocol { get; set; }

        public string Profile { get; set; }

        public bool IsMulticast { get; set; }
    }

    public class StreamStyle : IStreamStyle
    {
        public StreamStyle(StreamStyleData data)
        {
            Data = data;
        }

        public StreamStyleData Data { get; }
    }

    public class StreamStyleDataFactory : IStreamStyleDataFactory
    {
        public IStreamStyleData DoMakeLiveStreamStyleData(EncoderNumber encoderNumber, StreamingProtocol streamingProtocol) =>
            new StreamStyleData { EncoderNumber = encoderNumber, StreamingProtocol = streamingProtocol };

        public IStreamStyleData DoMakeOnvifLiveStreamStyleData(string profile) => new StreamStyleData { Profile = profile };

        public IStreamStyleData DoMakeOnvifStreamStyleData(bool isMulticast, string profile, StreamingProtocol streamingProtocol) =>
            new StreamStyleData { IsMulticast = isMulticast, Profile = profile, StreamingProtocol = streamingProtocol };

        public IStreamStyleData DoMakePlaybackStreamStyleData(EncoderNumber encoderNumber) => new StreamStyleData { EncoderNumber = encoderNumber };
    }

    public class StreamStyleFactory : IStreamStyleFactory
    {
        public IStreamStyle DoMakeLiveStreamStyle(ConnectingData connectingData, IStreamStyleData streamStyleData) => new StreamStyle((StreamStyleData)streamStyleData);

        public IStreamStyle DoMakeOnvifLiveStreamStyle(IStreamStyleData streamStyleData) => new StreamStyle((StreamStyleData)streamStyleData);

        public IStreamStyle DoMakePlaybackStreamStyle(IStreamStyleData streamStyleData) => new StreamStyle((StreamStyleData)streamStyleData);
    }

    public class DeviceProxyConnector : IAsyncDeviceProxyConnector, ISyncDeviceProxyConnector
    {
        public IDisposable GetConnected(ConnectingData connectingData, ConnectionFeedback connectionFeedback)
        {
            int[] inputs = StandInDevices.Find(connectingData.IpAddress);
            if (inputs != null)
            {
                connectionFeedback.Succeeded?.Invoke(this, new ConnectionSucceededEventArgs(new Device(inputs.Select(i => new StandInVideoInput(connectingData.IpAddress, i)).ToArray())));
                return new Pending();
            }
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

        private class Device : IDeviceProxy
        {
            public Device(StandInVideoInput[] components)
            {
                Components = components;
                foreach (var input in components) input.Owner = this;
            }

            public IDeviceData DeviceData => null;

            public IEnumerable<IDeviceComponent> Components { get; }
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
            return CreateStream(component, streamStyle);
        }

        public object CreateStream(ILiveStreamSkilled component, IStreamStyle streamStyle)
        {
            var input = component as StandInVideoInput;
            if (input == null)
            {
                throw new InvalidOperationException("No device stream can be opened.");
            }
            return new StandInStream(input, streamStyle);
        }
    }

    public class StreamPresenterFactory : IStreamPresenterFactory
    {
        public IStreamPresenter DoMake(Control target, object stream)
        {
            var renderer = target as AxCameo;
            if (renderer == null || !(stream is StandInStream))
            {
                throw new StreamPresenterException("No stream can be presented.");
            }
            return new RendererPresenter(renderer, stream);
        }

        public IStreamPresenter DoMake(IDeviceComponent target, object stream)
        {
            throw new StreamPresenterException("No stream can be presented.");
        }

        public IStreamPresenterEventProvider DoMake(IStreamPresenter streamPresenter)
        {
            if (!(streamPresenter is RendererPresenter))
            {
                throw new StreamPresenterException("No stream can be presented.");
            }
            return new NullPresenterEventProvider();
        }

        /// <summary>Shows its stream in the renderer while activated.</summary>
        private class RendererPresenter : IStreamPresenter
        {
            private readonly AxCameo renderer;
            private readonly object stream;

            public RendererPresenter(AxCameo renderer, object stream)
            {
                this.renderer = renderer;
                this.stream = stream;
            }

            public void Activate()
            {
                renderer.SetVideoStream(stream);
            }

            public void Deactivate()
            {
                if (renderer.VideoStream == stream)
                {
                    renderer.SetVideoStream(null);
                }
            }
        }
    }
}
