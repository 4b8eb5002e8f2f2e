/*
 * Bundles the services and factories that forensic search code needs, so they can be passed around
 * as one object. The constructor stores each argument in a matching property without null checks,
 * with two exceptions: the minute count becomes a TimeSpan, and the method descriptor provider is
 * created here rather than passed in. Some properties have setters and can be swapped after
 * construction, while the rest stay fixed once built.
 */
using System;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device.Stub;
using Ixdalin.Cctv.VideoApi.Search.Engine;
using Ixdalin.Cctv.VideoApi.Search.Query;
using Ixdalin.Cctv.VideoApi.Search.Vca;
using Ixdalin.Cctv.VideoApi.Shared;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Cctv.VideoApi.Timeline;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback;
using Ixdalin.Vms.Client.OpClient.QueryMotionService;
using Ixdalin.Vms.Frontend.OpClient.ForensicSearch.Models;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Ixdalin.Vms.Shared.BvipArchiveAccess;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class ForensicSearchDependencies
    {
        /// <summary>
        /// Two parameters, methodSearchQueryFactory and searchQueryFactory, share the type
        /// ISearchQueryFactory, so swapping them at a call site compiles without complaint. They
        /// land in MethodSearchQueryFactory and SearchQueryFactory respectively.
        /// </summary>
        public ForensicSearchDependencies(
            IArchiveStubAccessorFactory stubAccessorFactory,
            IDeviceConfigurationService deviceConfigService,
            IVrmAccessConfigurationHelper vrmAccessConfigurationHelper,
            ICameraAdapter cameraAdapter,
            ITimeRangeProvider timeRangeProvider,
            IMediaPlayerFactory mediaPlayerFactory,
            IPlaybackStreamAccessorFactory streamAccessorFactory,
            ISearchQueryFactory methodSearchQueryFactory,
            ISearchEngineFactory searchEngineFactory,
            ISearchQueryFactory searchQueryFactory,
            IMarkable markable,
            IVcaMethodService methodService,
            IWorkstationProfileProvider workstationProfileProvider,
            double minimalTimeSpanForVcaConfigSearchInMinutes,
            IStreamStyleFactory streamStyleFactory,
            IStreamStyleDataFactory streamStyleDataFactory,
            IControlMgr controlMgr,
            IImageProviderMgr imageProviderMgr,
            IPlaybackAccessService playbackAccessService,
            IQueryMotionMgr queryMotionMgr,
            CentralServerManager centralServerManager,
            IPresetsModel presetsModel)
        {
            this.TimeRangeProvider = timeRangeProvider;
            this.MediaPlayerFactory = mediaPlayerFactory;
            this.StreamAccessorFactory = streamAccessorFactory;
            this.MethodSearchQueryFactory = methodSearchQueryFactory;
            this.SearchEngineFactory = searchEngineFactory;
            this.SearchQueryFactory = searchQueryFactory;
            this.Markable = markable;
            this.MethodService = methodService;
            this.WorkstationProfileProvider = workstationProfileProvider;
            this.CentralServerManager = centralServerManager;
            this.ControlMgr = controlMgr;
            this.ImageProviderMgr = imageProviderMgr;
            this.PlaybackAccessService = playbackAccessService;
            this.QueryMotionMgr = queryMotionMgr;
            this.PresetsModel = presetsModel;
            this.StreamStyleFactory = streamStyleFactory;
            this.StreamStyleDataFactory = streamStyleDataFactory;
            // TimeSpan.FromMinutes turns the fractional minute count into a span, so 1.5 gives 90
            // seconds. A NaN or out-of-range value throws here, during construction.
            this.MinimalTimeSpan = TimeSpan.FromMinutes(minimalTimeSpanForVcaConfigSearchInMinutes);
            this.StubAccessorFactory = stubAccessorFactory;
            this.DeviceConfigService = deviceConfigService;
            this.VrmAccessConfigurationHelper = vrmAccessConfigurationHelper;
            this.CameraAdapter = cameraAdapter;
            // This provider is not injected: each dependencies object gets its own new provider,
            // and it stays fixed because the property has no setter.
            this.MethodDescriptorProvider = new MethodDescriptorProvider();
        }

        /// <summary>
        /// The settable properties let a caller substitute one service without rebuilding the whole
        /// bundle.
        /// </summary>
        public ITimeRangeProvider TimeRangeProvider { get; set; }

        public IMediaPlayerFactory MediaPlayerFactory { get; set; }

        public IPlaybackStreamAccessorFactory StreamAccessorFactory { get; set; }

        public ISearchQueryFactory MethodSearchQueryFactory { get; set; }

        public ISearchEngineFactory SearchEngineFactory { get; set; }

        public ISearchQueryFactory SearchQueryFactory { get; set; }

        /// <summary>
        /// Markable and the other get-only properties can only be assigned in the constructor,
        /// unlike the settable factories.
        /// </summary>
        public IMarkable Markable { get; }

        public IVcaMethodService MethodService { get; set; }

        public IWorkstationProfileProvider WorkstationProfileProvider { get; set; }

        public CentralServerManager CentralServerManager { get; set; }

        public IControlMgr ControlMgr { get; }

        public IImageProviderMgr ImageProviderMgr { get; }

        public IPlaybackAccessService PlaybackAccessService { get; }

        public IQueryMotionMgr QueryMotionMgr { get; }

        public IPresetsModel PresetsModel { get; }

        public IStreamStyleFactory StreamStyleFactory { get; set; }

        public IStreamStyleDataFactory StreamStyleDataFactory { get; set; }

        /// <summary>
        /// Settable, so a caller can replace the span directly and bypass the minutes conversion
        /// done in the constructor.
        /// </summary>
        public TimeSpan MinimalTimeSpan { get; set; }

        public IArchiveStubAccessorFactory StubAccessorFactory { get; }

        public IDeviceConfigurationService DeviceConfigService { get; }

        public IVrmAccessConfigurationHelper VrmAccessConfigurationHelper { get; }

        public ICameraAdapter CameraAdapter { get; }

        public MethodDescriptorProvider MethodDescriptorProvider { get; }
    }
}
