using System;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>The state of a decoder as a monitor group sees it.</summary>
    public enum DecoderConnectionState
    {
        Unknown,
        Ok,
        NotAuthorized,
        Error
    }

    /// <summary>Drives one decoder channel: sends it the jobs of its monitor and tells its state.</summary>
    public interface IDecoderProxy : IDisposable
    {
        bool UpdateDecoderAsynchronously(DecoderControlJob decoderControlJob);
        DecoderVideoSource GetConnectedVideoSource(int quadPos);
        int Volume { get; }
        uint AudioSessionId { get; set; }
        bool UseAnyStream { get; set; }
        event EventHandler<DecoderConnectionStateChangedEventArgs> ConnectionStateChanged;
        event EventHandler<DecoderUpdateFinishedEventArgs> DecoderUpdateFinished;
    }

    /// <summary>The decoders of one kind: which channels and cameras it works with, and what it knows of a channel.</summary>
    public interface IDecoderService
    {
        void Init();
        bool WorksWith(IDecoderChannel decoderChannel);
        bool WorksWith(AmgCameraData camera);
        IDecoderProxy Create(IDecoderChannel decoderChannel);
        int[] GetSupportedLayouts(IDecoderChannel decoderChannel);
        int GetInitialLayout(IDecoderChannel decoderChannel);
        bool SupportsAudioVolumeSetting(IDecoderChannel decoderChannel);
        bool IsDisplayOsdOnBottomConfigured(IDecoderChannel decoderChannel);
        bool DisplayOsdCameraNameInLiveMode(IDecoderChannel decoderChannel);
        bool DisplayOsdCameraNrInLiveMode(IDecoderChannel decoderChannel);
        int[] LogicalMonitorNumbers(IDecoderChannel decoderChannel);
        Guid[] StartupCamIds(IDecoderChannel decoderChannel);
        string GetVideoSourceConnectionString(AmgCameraData camera);
        string GetAudioSourceConnectionString(AmgCameraData camera);
    }

    /// <summary>Finds the decoder service of a channel or camera.</summary>
    public interface IDecoderServiceProvider
    {
        void Init();
        bool HasCompatibleDecoderService(AmgCameraData cam);
        IDecoderService DecoderService(IDecoderChannel decChannel);
    }
}
