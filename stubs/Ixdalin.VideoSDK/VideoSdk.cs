// Stand-in for the video SDK's root namespace (media sessions and renderer views), Ixdalin.VideoSDK.Live (VCA
// configuration of a live picture) and Ixdalin.VideoSDK.CameoLib (renderer settings). Only the members the callers
// use; the objects keep the settings written to them.
using System;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.VideoSDK
{
    public enum ViewEnum
    {
        None = 0,
        Camera,
        Playback,
    }

    /// <summary>A playback session: the video and audio streams it was opened with.</summary>
    public class MediaSession : IMediaSession
    {
        private readonly object videoStream;
        private readonly object audioStream;

        public MediaSession(object videoStream, object audioStream)
        {
            this.videoStream = videoStream;
            this.audioStream = audioStream;
        }

        public object GetVideoStream() { return videoStream; }
        public object GetAudioStream() { return audioStream; }
    }

    /// <summary>The zoom window of a view: centre (fractions 0..1) and factor.</summary>
    public class ZoomView : IZoomView
    {
        public double X { get; private set; } = 0.5;
        public double Y { get; private set; } = 0.5;
        public double Factor { get; private set; } = 1.0;

        public void Set(double x, double y, double factor)
        {
            X = x;
            Y = y;
            Factor = factor;
        }
    }

    /// <summary>What a renderer shows.</summary>
    public class View
    {
        public View(ViewEnum type)
        {
            Type = type;
        }

        public ViewEnum Type { get; }
        public IZoomView Zoom { get; } = new ZoomView();
    }
}

namespace Ixdalin.VideoSDK.Live
{
    public enum VcaDisplayModes
    {
        None = 0,
    }

    public enum VcaConfigStates
    {
        vcaConfigUninitialized = 0,
        vcaConfigInitialized,
        vcaConfigPluginAttached,
    }

    public interface VcaConfigData
    {
        byte[] Buffer { get; set; }
    }

    public class VcaConfigDataClass : VcaConfigData
    {
        public byte[] Buffer { get; set; }
    }

    public delegate void _IVcaConfigEvents_StateChangedEventHandler(VcaConfig source, VcaConfigStates state);

    /// <summary>The VCA configuration of a live picture: its state, plug-in, display mode, options and data.</summary>
    public class VcaConfig : IVcaConfig
    {
        private readonly System.Collections.Generic.Dictionary<string, string> options = new System.Collections.Generic.Dictionary<string, string>();

        public event _IVcaConfigEvents_StateChangedEventHandler StateChanged;

        public VcaConfigStates State { get; private set; }
        public VcaDisplayModes DisplayMode { get; set; }
        public VcaConfigData Configuration { get; set; }
        public uint PluginId { get; private set; }

        public void Initialize()
        {
            State = VcaConfigStates.vcaConfigInitialized;
            StateChanged?.Invoke(this, State);
        }

        /// <summary>Attaches a plug-in; plug-in id 0 detaches.</summary>
        public void AttachPlugin(uint viprocId, uint pluginId, int flags, string language)
        {
            PluginId = pluginId;
            if (pluginId == 0) return;
            State = VcaConfigStates.vcaConfigPluginAttached;
            StateChanged?.Invoke(this, State);
        }

        public void SetOption(string name, string value) { options[name] = value; }

        public string GetOption(string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : null;
        }
    }
}

namespace Ixdalin.VideoSDK.CameoLib
{
    public enum RendererEnum
    {
        Default = 0,
        GDI = 1,
        Direct3D = 2,
    }

    public enum OverlayModeEnum
    {
        None = 0,
    }

    public enum ClickModeEnum
    {
        None = 0,
        Pan,
        RubberBandZoom,
    }

    public enum ObjectTrackerModeEnum
    {
        Disabled = 0,
        Preview,
        Track,
    }

    /// <summary>An object the renderer's object tracker follows.</summary>
    public interface IObject
    {
    }

    /// <summary>Events of a renderer's object tracker.</summary>
    public interface _IObjectTrackerEvents
    {
        void TrackModeChanged(ObjectTrackerModeEnum mode);
    }

    /// <summary>A renderer's object tracker: whether the camera supports it and its mode; a mode change is
    /// reported to the registered event interfaces.</summary>
    public class ObjectTracker
    {
        private readonly System.Collections.Generic.List<_IObjectTrackerEvents> sinks = new System.Collections.Generic.List<_IObjectTrackerEvents>();
        private ObjectTrackerModeEnum trackMode;

        public bool IsSupported { get; set; }

        public ObjectTrackerModeEnum TrackMode
        {
            get { return trackMode; }
            set
            {
                if (trackMode == value) return;
                trackMode = value;
                foreach (var sink in sinks.ToArray()) sink.TrackModeChanged(value);
            }
        }

        public void Advise(_IObjectTrackerEvents sink) { sinks.Add(sink); }
        public void Unadvise(_IObjectTrackerEvents sink) { sinks.Remove(sink); }
    }
}

namespace Ixdalin.VideoSDK.Video
{
    // The callers (125 SDKScan.cs) import this namespace but use none of its types; this keeps the namespace present.
    internal static class VideoNamespace
    {
    }
}
