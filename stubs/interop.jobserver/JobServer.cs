// Stand-in for interop.jobserver, the COM interop assembly of the DiBos job server (live images and the video,
// input and output controls). Only the members the callers use; the GUIDs are the stand-in's own.
using System.Runtime.InteropServices;
using interop.commoninterfaceslib;

namespace interop.jobserver
{
    public enum enumSignalPresence
    {
        SIGNAL_PRESENT = 0,
        SIGNAL_NOT_PRESENT = 1,
        SIGNAL_UNKNOWN = 2,
    }

    public enum enumRecordingMode
    {
        RECORDINGMODE_NONE = 0,
        RECORDINGMODE_CONTINUOUS = 1,
        RECORDINGMODE_ALARM = 2,
        RECORDINGMODE_MOTION = 3,
    }

    /// <summary>Signal state of a video input: presence and a bit set of quality flags.</summary>
    public struct VIDEOSTATUS
    {
        public enumSignalPresence signalPresence;
        public int nSignalQuality;
    }

    [Guid("50392329-6643-44A2-9A9E-6A3CFDF6AE11")]
    public interface IVideoInfo : commoninterfaceslib.IVideoInfo
    {
        bool Dome { get; }
        bool Motion { get; }
        VIDEOSTATUS Status { get; }
        enumRecordingMode RecordingMode { get; }
    }

    [Guid("7709F1FC-0CCF-4973-B538-715AC34E0802")]
    public interface IPictureRecord
    {
        int CameraID { get; }
        System.DateTime Time { get; }
        byte[] Data { get; }
    }

    [Guid("FBC99033-A91C-43FC-9753-C7E02108F792")]
    public interface IAudioCtrl
    {
        int CameraID { get; }
    }

    [Guid("A0A565EE-5381-4159-BF7B-608FB8C76C8C")]
    public interface ISpotMonitorCtrl
    {
        int CameraID { get; }
    }

    [Guid("90D4BE8B-30FC-41D6-A454-9089D36FB389")]
    public interface _IVideoCtrlStatusEvents
    {
        /// <summary>vStatus is an array of IVideoInfo; the last element is the current state.</summary>
        void OnStatus(object vStatus);
    }

    [Guid("4D8A1D83-C8F1-4190-83D3-A486F27C4C2B")]
    public interface _IVideoCtrlPictureEvents
    {
        void OnPicture(IPictureRecord pIPictureRecord);
    }

    [Guid("AE3D7600-BE87-498E-BE0A-704587C1B24D")]
    public interface IVideoCtrl
    {
        /// <summary>An array of the pictures at hand (IPictureRecord).</summary>
        object RequestPicture();
        void Refresh();
        IAudioCtrl GetAudioCtrl();
        ISpotMonitorCtrl GetSpotMonitorCtrl();
        void RegisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents);
        void UnregisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents);
    }

    [Guid("83352D65-13DB-46FA-99F8-F4FCBEFCE30B")]
    public interface _IInputCtrlEvents
    {
        /// <summary>vStatus is an array of IInputInfo; the last element is the current state.</summary>
        void OnChanged(object vStatus);
    }

    [Guid("F4525B46-4FBC-43F9-82CC-7B6EA9431A00")]
    public interface IInputCtrl
    {
        void RegisterEventInterface(_IInputCtrlEvents pEvents);
        void UnregisterEventInterface(_IInputCtrlEvents pEvents);
    }

    [Guid("A8152A25-201B-4C3F-B5DE-39A3731E74AA")]
    public interface IOutputCtrl
    {
        void Activate();
        void Deactivate();
    }

    [Guid("EEF1EE4C-D04A-4F17-9900-5099EC445E0B")]
    public interface _ILiveImage2Events
    {
        void OnReset();
    }

    [Guid("609F7E9B-7B37-4567-BE73-03ED87033E84")]
    public interface ILiveImage2
    {
        void RegisterEventInterface(_ILiveImage2Events pEvents);
        void UnregisterEventInterface(_ILiveImage2Events pEvents);
        void CheckConnection();
        void GetVideoCtrl(int cameraId, out IVideoInfo videoInfo, out IVideoCtrl videoCtrl);
        /// <summary>[n, 4] array per control: [i, 0] the info interface's GUID as string, [i, 1] the info,
        /// [i, 2] unused, [i, 3] the control.</summary>
        void GetControls(out object vControls);
    }

    [Guid("4369951D-67C8-4E2A-9649-1254323C7661")]
    public interface ILiveImage4 : ILiveImage2
    {
    }
}
