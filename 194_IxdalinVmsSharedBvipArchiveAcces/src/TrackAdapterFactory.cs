/*
 * Creates archive objects for tracks, using one of two adapters chosen by the recorder device
 * type. Virtual recorders go to the managed ITrackAdapter. Every other device type goes to the
 * IFactory adapter from interop.VSDKToDiBosAdapter. The two adapters take different argument sets,
 * so some of CreateArchive's parameters reach only one of them.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.VsdkToDibosAdapter;
using interop.VSDKToDiBosAdapter;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    internal class TrackAdapterFactory : ITrackAdapterFactory
    {
        /// <summary>
        /// Fixed at construction, so every call on one instance uses the same adapter.
        /// </summary>
        private readonly RecorderDeviceType recorderDeviceType;
        private readonly IFactory cppAdapter;
        private readonly Vms.VsdkToDibosAdapter.ITrackAdapter cSharpAdapter;
        /// <summary>
        /// Passed only to the managed adapter.
        /// </summary>
        private readonly string progId;

        public TrackAdapterFactory(
            RecorderDeviceType recorderDeviceType,
            IFactory cppAdapter,
            Vms.VsdkToDibosAdapter.ITrackAdapter cSharpAdapter,
            string progId)
        {
            this.recorderDeviceType = recorderDeviceType;
            this.cppAdapter = cppAdapter;
            this.cSharpAdapter = cSharpAdapter;
            this.progId = progId;
        }

        public object CreateArchive(
            string name, 
            int trackId, 
            int timeout, 
            bool coloredTimeline,
            int streamingProtocol,
            string connectionProtocol,
            object mediaDatabase, 
            bool dummyArchive, 
            bool export,
            IVideoSdkThreadExecutionContext videoSdkThreadExecutionContext,
            object synchronizationIdentity)
        {
            // The managed path ignores connectionProtocol. It adds progId and a fixed false as its
            // last argument.
            if (recorderDeviceType == RecorderDeviceType.VirtualRecorder)
            {
                return cSharpAdapter.CreateArchive(
                    name,
                    trackId,
                    timeout,
                    coloredTimeline,
                    streamingProtocol,
                    mediaDatabase,
                    export,
                    videoSdkThreadExecutionContext,
                    synchronizationIdentity,
                    progId,
                    dummyArchive,
                    false);
            }

            // The IFactory path ignores export, the execution context and the synchronization
            // identity.
            return cppAdapter.Create(name, trackId, timeout, coloredTimeline, streamingProtocol, connectionProtocol, mediaDatabase, dummyArchive);
        }
    }
}
