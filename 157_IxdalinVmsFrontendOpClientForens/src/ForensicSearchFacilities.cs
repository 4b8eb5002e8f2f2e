/*
 * Runs forensic video-analytics searches over recorded video shown in a playback cameo and marks
 * the hits on the timeline. A search has two steps. SearchConfigAsync resolves the archive, opens
 * a playback stream and asks the search engine which search methods the recording supports.
 * SearchContentAsync then runs one method's configuration over a time range and turns the result
 * intervals into ForensicSearchResult items, which DisplayResult shows. Export or DiBos content
 * instead uses a default configuration and a motion query. Each event-based device API is wrapped
 * into a Task by the WaitEventsAsync helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Device.Stub;
using Ixdalin.Cctv.VideoApi.Search.Engine;
using Ixdalin.Cctv.VideoApi.Search.Query;
using Ixdalin.Cctv.VideoApi.Search.Result;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.QueryMotionService;
using Ixdalin.Vms.Client.OpClient.VideoApi.Playback;
using Ixdalin.Vms.Core.ProgressNotificationInterface;
using Ixdalin.Vms.Dvs.Api;
using Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ResultDisplay;
using Ixdalin.Vms.Shared.BvipArchiveAccess;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    /// <summary>
    /// Holds the dependency bundle plus three nullable flags that stay null until first needed and
    /// are then cached for the lifetime of the instance.
    /// </summary>
    internal class ForensicSearchFacilities
    {
        private readonly ForensicSearchDependencies services;
        /// <summary>
        /// Set together with isArchivePlayer on the first call to GetSortedAndFilteredMethods, so
        /// after that call both have values.
        /// </summary>
        private bool? isPowerViewer;
        private bool? isArchivePlayer;
        /// <summary>
        /// Cached result of IsLicenseFreeMethodsOnly; the workstation profile is read at most once.
        /// </summary>
        private bool? licenseFreeMethodsOnly;

        public ForensicSearchFacilities(ForensicSearchDependencies services)
        {
            this.services = services;
        }

        /// <summary>
        /// For non-export content, the archive descriptor is awaited first because GetStreamAsync
        /// needs it to open the stream. The stream's source device IP address and track id form the
        /// producer component, which is used to discover methods and is also stored in the result
        /// for SearchContentAsync to reuse.
        /// </summary>
        public async Task<ConfigSearchResult> SearchConfigAsync(IPlaybackVideoCameoContent content, TimeRange range, CancellationToken cancellationToken)
        {
            if (ExportHandler.IsExportOrDiBos(content))
            {
                // Export content needs no archive or stream: locator and producer are null and the
                // only method offered is the default configuration.
                return new ConfigSearchResult(range, null, null, new[] {ExportHandler.CreateDefaultConfig(services.ImageProviderMgr, content)});
            }

            var archiveDescriptor = await GetArchiveDescriptorAsync(content, cancellationToken);
            var args = await GetStreamAsync(content, archiveDescriptor, cancellationToken);
            // A completed stream access without a stream falls through to the
            // InvalidOperationException below.
            if (args.Data.Stream != null)
            {
                var archiveProducerComponent = new ArchiveProducerQueryComponent(args.Data.SourceComponent.Owner.DeviceData.IpAddress, args.Data.TrackId);
                var vcaSearchResult = await SearchVcaAlgorithmAsync(args, archiveProducerComponent, range, cancellationToken);

                // The method list may be null, empty or filled, depending on
                // ProcessVcaSearchResult.
                return new ConfigSearchResult(range, archiveDescriptor.ArchiveOwnerLocator, archiveProducerComponent, ProcessVcaSearchResult(vcaSearchResult));
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Expects configSearchResult from SearchConfigAsync for the same content, because it reads
        /// its ArchiveOwnerLocator and ArchiveProducerComponent. The query combines the normalized
        /// time range, that producer, an empty MdsQueryComponent and the caller's configuration
        /// object, and the engine is chosen by the concrete query type.
        /// </summary>
        public async Task<IEnumerable<ForensicSearchResult>> SearchContentAsync(ConfigSearchResult configSearchResult, IPlaybackVideoCameoContent content, uint searchMethodId, object configuration, TimeRange range, Action<int> onProgress, CancellationToken cancellationToken)
        {
            // Clears additional-data marks left by an earlier search before either search path
            // runs.
            services.Markable.RemoveAllAdditionalDataMarks();

            if (ExportHandler.IsExportOrDiBos(content))
            {
                return await SearchExportContentAsync(content, configuration, range, onProgress, cancellationToken);
            }

            var timeQueryComponent = GetTimeQueryComponent(range);
            IMdsQueryComponent mdsQueryComponent = new MdsQueryComponent();
            ISearchQueryData searchQueryData = new VcaSearchQueryData(timeQueryComponent, configSearchResult.ArchiveProducerComponent, mdsQueryComponent, configuration);
            var query = ((IGenericFactory) services.SearchQueryFactory).DoMake<ISearchQuery, ISearchQueryData>(searchQueryData);

            var searchEngine = services.SearchEngineFactory.DoMake(query.GetType());
            if (searchEngine != null)
            {
                var resultProvider = services.SearchEngineFactory.DoMake(searchEngine);
                // Only intermediate results of type VcaSearchProgressResult carry a percentage;
                // any other intermediate result reports 0.
                EventHandler<SingleTypedObjectEventArgs<ISearchResult>> progressHandler = (obj, args) =>
                {
                    onProgress(((args.Stub as VcaSearchProgressResult)?.Progress) ?? 0);
                };
                resultProvider.IntermediateResultAvailable += progressHandler;

                try
                {
                    // The content search targets the archive owner locator from the configuration
                    // step, not the stream's own archive locator.
                    IList<IDataSourceLocator> locators = new List<IDataSourceLocator> { configSearchResult.ArchiveOwnerLocator };
                    // The engine has no failure event here, so only SearchCompleteRaised or
                    // cancellation, which calls Stop, ends the wait.
                    await WaitEventsAsync<ISearchEngine, SingleTypedObjectEventArgs<object>, object>(searchEngine,
                        (s, handler) => s.SearchCompleteRaised += handler,
                        ev => ev.Stub,
                        (s, handler) => s.SearchCompleteRaised -= handler,
                        s => s.Start(locators, query, null),
                        s => s.Stop(),
                        cancellationToken);

                    var instanceId = content.Camera.InstanceId;
                    // Each interval's key and value become the start and end time. Results that
                    // are not VcaSearchResult are ignored. ToArray builds the list before the
                    // finally block removes the progress handler.
                    return searchEngine.SearchResult.OfType<VcaSearchResult>().SelectMany(s => s.Intervals).Select(s => new ForensicSearchResult(instanceId, s.Key, s.Value)).ToArray();
                }
                finally
                {
                    // Removed in finally so a cancelled or failed search does not leave the
                    // provider calling onProgress.
                    resultProvider.IntermediateResultAvailable -= progressHandler;
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// The configuration must be a byte array; it is decoded into the motion mask. Unlike the
        /// VCA path, range.From and range.To go to InitQuery as given, without reordering.
        /// </summary>
        private async Task<IEnumerable<ForensicSearchResult>> SearchExportContentAsync(IPlaybackVideoCameoContent content, object configuration, TimeRange range, Action<int> onProgress, CancellationToken cancellationToken)
        {
            var mask = ExportHandler.DecodeMask((byte[]) configuration);
            var archiveInfo = services.PlaybackAccessService.PlaybackArchiveInfoService(content).ArchiveInfo(content);
            var query = services.QueryMotionMgr.GetQuery(archiveInfo);
            query.InitQuery(range.From, range.To, mask);
            // The query object is cast to IProgressNotification, so the query type returned by
            // QueryMotionMgr must implement it.
            IProgressNotification progress = (IProgressNotification) query;
            ProgressHandler progressHandler = percent => { onProgress(percent); };
            progress.Progress += progressHandler;
            // Waits for Complete; cancellation calls StopQuery and surfaces as a cancelled task.
            await WaitSimpleEventsAsync(query,
                (s, handler) => s.Complete += handler,
                (s, handler) => s.Complete -= handler,
                s => s.StartQuery(),
                s => s.StopQuery(),
                cancellationToken);
            progress.Progress -= progressHandler;

            // Results are read only after Complete, so they cover the whole range.
            var queryResults = query.GetResults();
            var instanceId = content.Camera.InstanceId;
            return queryResults.Select(s => new ForensicSearchResult(instanceId, s.StartTime, s.EndTime)).ToArray();
        }

        /// <summary>
        /// Display search result in timeline
        /// </summary>
        /// <param name="results">Results to be highlighted in the timeline</param>
        /// <param name="content">The player in which markers and search subsets are added</param>
        public void DisplayResult(IEnumerable<ForensicSearchResult> results, IVideoCameoContent content)
        {
            // Materialized once because the results are enumerated twice, for the marks and for
            // the result view.
            var searchResults = results.ToList();

            // Every mark is cleared, not just additional-data marks, so marks from the previous
            // result never mix with the new ones.
            services.Markable.RemoveAllMarks();
            services.Markable.AddVcaMarks(searchResults.Select(s => new KeyValuePair<DateTime, DateTime>(s.StartTimeUtc, s.EndTimeUtc)), content);

            // First throws if no SmartSearchResultDisplay control is registered with the control
            // manager.
            var searchView = services.ControlMgr.FindControlsByType(typeof(SmartSearchResultDisplay)).OfType<SmartSearchResultDisplay>().First();
            searchView.ShowResult(searchResults);
        }

        /// <summary>
        /// Returns null when there is no result or no method with a non-zero key, an empty array
        /// when methods exist but none passes filtering, and otherwise the ranked list. Only the
        /// first result is examined, and it must be a VcaAlgorithmSearchResult or the cast throws.
        /// </summary>
        private IEnumerable<MethodData> ProcessVcaSearchResult(IEnumerable<ISearchResult> searchResults)
        {
            var vcaSearchResult = searchResults.FirstOrDefault();
            if (vcaSearchResult != null)
            {
                var methods = ((VcaAlgorithmSearchResult)vcaSearchResult).GetSearchMethods().Where(s => s.Key != 0).ToList();
                var methodsSorted = GetSortedAndFilteredMethods(methods);
                if (methodsSorted.Count > 0)
                {
                    return methodsSorted;
                }

                if (methods.Any())
                {
                    return new MethodData[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Maps each method id reported by the recording to its implementations and keeps those
        /// allowed by licensing, ordered by descriptor ranking with the highest first. Each
        /// implementation's MethodData receives the recording's per-method value, which must be a
        /// byte array.
        /// </summary>
        private IList<MethodData> GetSortedAndFilteredMethods(IEnumerable<KeyValuePair<uint, object>> methods)
        {
            var methodList = new SortedList<int, MethodData>();

            // A central server manager means a server-connected client: the power-viewer flag is
            // asked from the object broker. Without one, the client counts as an archive player.
            if (isPowerViewer == null)
            {
                if (services.CentralServerManager != null)
                {
                    var objectBroker = services.CentralServerManager.MainServer.GetClient<ObjectRepository.IObjectBroker>();
                    isPowerViewer = ObjectRepository.Packages.PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker);
                    isArchivePlayer = false;
                }
                else
                {
                    isPowerViewer = false;
                    isArchivePlayer = true;
                }
            }

            foreach (var method in methods)
            {
                foreach (var searchMethodImplementation in services.MethodService.GetMethods(method.Key))
                {
                    var methodDescriptor = services.MethodDescriptorProvider.GetDescriptorByPluginId(searchMethodImplementation.Key);
                    // License filtering applies only to a client that is neither power viewer nor
                    // archive player and whose workstation has forensic search disabled; then only
                    // methods without NeedsLicense are added. Short-circuiting means the
                    // workstation profile is read only in that case.
                    var addIt = isPowerViewer.Value || isArchivePlayer.Value || !IsLicenseFreeMethodsOnly() || !methodDescriptor.NeedsLicense;
                    if (addIt)
                    {
                        // Reverses the ranking order in the ascending SortedList: ranking 10 gives
                        // key int.MaxValue-10, which sorts before ranking 3's key int.MaxValue-3,
                        // so higher rankings come first.
                        var key = int.MaxValue - methodDescriptor.Ranking;
                        // Two implementations with the same ranking share a key; the first one
                        // seen keeps the slot and the other is dropped.
                        if (!methodList.ContainsKey(key))
                        {
                            methodList.Add(key, new MethodData(searchMethodImplementation.Key, searchMethodImplementation.Value, (byte[]) method.Value));
                        }
                    }
                }
            }

            // Walks the list in ranking order and keeps only the first entry for each Id.
            var sortedMethods = new List<MethodData>();
            foreach (var methodData in methodList)
            {
                if (!HasMethodData(methodData.Value.Id, sortedMethods))
                {
                    sortedMethods.Add(methodData.Value);
                }
            }

            return sortedMethods;
        }

        /// <summary>
        /// True when the local workstation profile has forensic search disabled.
        /// </summary>
        private bool IsLicenseFreeMethodsOnly()
        {
            if (licenseFreeMethodsOnly == null)
            {
                licenseFreeMethodsOnly = !services.WorkstationProfileProvider.LocalWorkstation.EnableForensicSearch;
            }

            return licenseFreeMethodsOnly.Value;
        }

        /// <summary>
        /// A linear scan, so the deduplication loop above is quadratic in the number of methods,
        /// which stays small.
        /// </summary>
        private static bool HasMethodData(uint id, IEnumerable<MethodData> container)
        {
            foreach (var mdata in container)
            {
                if (mdata.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks the engine which search algorithms the recording holds for the range. This uses
        /// MethodSearchQueryFactory and the stream's archive locator, while the content search uses
        /// SearchQueryFactory and the owner locator. It returns the engine's SearchResult once the
        /// search completes.
        /// </summary>
        private async Task<IEnumerable<ISearchResult>> SearchVcaAlgorithmAsync(ArchiveAccessEventArgs archiveAccessArgs, ArchiveProducerQueryComponent archiveProducerComponent, TimeRange timeRange, CancellationToken cancellationToken)
        {
            var timeQueryComponent = GetTimeQueryComponent(timeRange);
            ISearchQueryData searchQueryData = new VcaAlgorithmSearchQueryData(timeQueryComponent, archiveProducerComponent);
            var query = ((IGenericFactory) services.MethodSearchQueryFactory).DoMake<ISearchQuery, ISearchQueryData>(searchQueryData);
            var searchEngine = services.SearchEngineFactory.DoMake(query.GetType());
            if (searchEngine != null)
            {
                IList<IDataSourceLocator> locators = new List<IDataSourceLocator> { archiveAccessArgs.Data.ArchiveLocator };
                await WaitEventsAsync<ISearchEngine, SingleTypedObjectEventArgs<object>, object>(searchEngine,
                    (s, handler) => s.SearchCompleteRaised += handler,
                    ev => ev.Stub,
                    (s, handler) => s.SearchCompleteRaised -= handler,
                    s => s.Start(locators, query, null),
                    s => s.Stop(),
                    cancellationToken);

                return searchEngine.SearchResult;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reorders a reversed range: From 10:05 and To 10:00 gives a component from 10:00 to
        /// 10:05. Equal ends are kept as they are.
        /// </summary>
        private TimeStampQueryComponent GetTimeQueryComponent(TimeRange timeRange)
        {
            var to = timeRange.To;
            if (to >= timeRange.From)
            {
                return new TimeStampQueryComponent(timeRange.From, to, false);
            }

            return new TimeStampQueryComponent(to, timeRange.From, false);
        }

        /// <summary>
        /// Opens a playback stream on the camera's normal encoder number. Trick mode is set on the
        /// media player before the stream accessor is built on it. The event arguments are returned
        /// whole, and the caller tests Data.Stream to see whether a stream was obtained.
        /// </summary>
        private async Task<ArchiveAccessEventArgs> GetStreamAsync(IPlaybackVideoCameoContent content, ArchiveDescriptor descriptor, CancellationToken cancellationToken)
        {
            var encoderNum = services.DeviceConfigService.EncoderStreamConfiguration.NormalEncoderNumber(content.Camera);
            var mediaPlayer = services.MediaPlayerFactory.DoMake();
            services.MediaPlayerFactory.ConvertToTrickable(mediaPlayer).TrickMode = true;
            var streamAccessor = services.StreamAccessorFactory.DoMake(mediaPlayer);
            var streamStyle = services.StreamStyleFactory.DoMakePlaybackStreamStyle(services.StreamStyleDataFactory.DoMakePlaybackStreamStyleData((EncoderNumber) encoderNum));

            var args = await WaitEventsAsync<IPlaybackStreamAccessor, ArchiveAccessEventArgs, ArchiveAccessEventArgs>(streamAccessor,
                (s, handler) => s.StreamAccessCompleteRaised += handler,
                ev => ev,
                (s, handler) => s.StreamAccessCompleteRaised -= handler,
                s => s.StartGetStream(descriptor, streamStyle, null),
                s => s.StopGetStream(),
                cancellationToken);

            return args;
        }

        /// <summary>
        /// Turns a start action plus success and failure events into a Task. Whichever of success,
        /// failure or cancellation comes first completes the task; TrySet calls make later outcomes
        /// no-ops. A failure event becomes an InvalidOperationException without its event data, and
        /// cancellation calls cancelAction and ends as a cancelled task.
        /// </summary>
        public static async Task<TResult> WaitEventsAsync<T, TSuccess, TFail, TResult>(T obj,
            Action<T, EventHandler<TSuccess>> subscribeSuccess,
            Action<T, EventHandler<TFail>> subscribeFail,
            Func<TSuccess, TResult> processSuccess,
            Action<T, EventHandler<TSuccess>> unsubscribeSuccess,
            Action<T, EventHandler<TFail>> unsubscribeFail,
            Action<T> startAction,
            Action<T> cancelAction,
            CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<TResult>();
            Action unsubscribeAction = null;

            // Registered before start. If the token is already cancelled, Register runs the
            // callback at once, so cancelAction runs before startAction.
            var cancellationRegistration = cancellationToken.Register(() =>
            {
                cancelAction(obj);
                tcs.TrySetCanceled();
            });

            EventHandler<TSuccess> successHandler = (sender, e) =>
            {
                // Either handler detaches both handlers, so one outcome never triggers a second
                // callback from the same object.
                unsubscribeAction();
                // processSuccess runs on the thread that raised the event, before awaiting code
                // resumes.
                tcs.TrySetResult(processSuccess(e));
            };

            EventHandler<TFail> failHandler = (sender, e) =>
            {
                unsubscribeAction();
                tcs.TrySetException(new InvalidOperationException());
            };

            // Handlers are attached and unsubscribeAction is assigned before startAction, so an
            // event raised synchronously during start is caught and the handler does not find
            // unsubscribeAction null.
            subscribeSuccess(obj, successHandler);
            subscribeFail(obj, failHandler);
            unsubscribeAction = () =>
            {
                unsubscribeSuccess(obj, successHandler);
                unsubscribeFail(obj, failHandler);
            };

            startAction(obj);

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Disposing the registration after the task finishes keeps a later cancellation
                // from calling cancelAction on finished work.
                cancellationRegistration.Dispose();
            }
        }

        /// <summary>
        /// Same pattern for a plain EventHandler completion with no failure event. The result is
        /// always true, and a cancellation is thrown as a cancelled task.
        /// </summary>
        public static async Task<bool> WaitSimpleEventsAsync<T>(T obj, Action<T, EventHandler> subscribeSuccess, Action<T, EventHandler> unsubscribeSuccess, Action<T> startAction, Action<T> cancelAction, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            Action unsubscribeAction = null;

            var cancellationRegistration = cancellationToken.Register(() =>
            {
                cancelAction(obj);
                tcs.TrySetCanceled();
            });

            EventHandler successHandler = (sender, e) =>
            {
                unsubscribeAction();
                tcs.TrySetResult(true);
            };
            subscribeSuccess(obj, successHandler);
            unsubscribeAction = () => { unsubscribeSuccess(obj, successHandler); };

            startAction(obj);

            try
            {
                return await tcs.Task;
            }
            finally
            {
                cancellationRegistration.Dispose();
            }
        }

        /// <summary>
        /// Overload for sources without a failure event. It passes no-op subscribe and unsubscribe
        /// delegates and uses bool as a placeholder failure type, so only success or cancellation
        /// can finish the wait.
        /// </summary>
        public static Task<TResult> WaitEventsAsync<T, TSuccess, TResult>(T obj,
            Action<T, EventHandler<TSuccess>> subscribeSuccess,
            Func<TSuccess, TResult> processSuccess,
            Action<T, EventHandler<TSuccess>> unsubscribeSuccess,
            Action<T> startAction,
            Action<T> cancelAction,
            CancellationToken cancellationToken)
        {
            return WaitEventsAsync<T, TSuccess, bool, TResult>(obj, subscribeSuccess, (s, h) => { }, processSuccess, unsubscribeSuccess, (s, h) => { }, startAction, cancelAction, cancellationToken);
        }

        /// <summary>
        /// A VRM export camera already carries its stub source. Otherwise the source is built from
        /// the camera's recorder for the given playback mode: network address and protocol of the
        /// recording source, camera credentials, device type, input number and VRM connecting data.
        /// Without a recorder it throws InvalidOperationException.
        /// </summary>
        private ArchiveStubSource GetArchiveStubSource(IVideoCameoContent selectedContent, BvipPlaybackMode playbackMode)
        {
            if (selectedContent.Camera is ObjectRepository.Packages.Nvr.VrmExportCameraDataObject vrmExportCamera)
            {
                return vrmExportCamera.ArchiveStubSource;
            }

            var recorder = services.DeviceConfigService.GetRecorder(selectedContent.Camera, playbackMode);
            var localCamera = services.CameraAdapter.AdaptCamera(selectedContent.Camera, recorder);
            var recordingCamera = BvipArchiveRecordingSourceLocator.GetRecordingCamera(localCamera);
            if (recorder != null)
            {
                var type = recordingCamera.Type;
                var data = BvipArchiveRecordingSourceLocator.GetRecordingSourceNetworkAddress(recordingCamera, recorder, playbackMode);
                var connectingData = new ConnectingData(data.NetworkAddress, data.Protocol, recordingCamera.Credentials, type.DeviceType);
                var vrmData = services.VrmAccessConfigurationHelper.GetRecordingConnectingData(localCamera, recorder, playbackMode);
                return new ArchiveStubSource(connectingData, recordingCamera.InputNumber, vrmData);
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Content that provides archive access data directly yields a descriptor without any
        /// network access. Otherwise the archive stub is fetched, and a failure event becomes an
        /// InvalidOperationException.
        /// </summary>
        private async Task<ArchiveDescriptor> GetArchiveDescriptorAsync(IPlaybackVideoCameoContent content, CancellationToken cancellationToken)
        {
            var sourceProvider = content as IArchiveAccessDataProvider;
            // Defaults to the enum's default value unless the displayable is a VRM displayable
            // with its own playback mode.
            var playbackMode = default(BvipPlaybackMode);
            if (content.CameoDisplayable is IVrmCameoDisplayable vrmCameoDisplayable)
                playbackMode = vrmCameoDisplayable.PlaybackMode;

            if (sourceProvider != null)
            {
                return new ArchiveDescriptor(sourceProvider.ArchiveAccessData.SourceComponent, sourceProvider.ArchiveAccessData.ArchiveLocator, playbackMode);
            }

            var stubSource = GetArchiveStubSource(content, playbackMode);
            // The cancel action is empty, so cancellation only ends the wait with a cancelled task
            // and does not stop the stub request.
            var descriptor = await WaitEventsAsync<IArchiveStubAccessor, StubAccessSucceededEventArgs, StubAccessFailedEventArgs, ArchiveDescriptor>(services.StubAccessorFactory.DoMake(),
                (o, handler) => o.AccessSucceeded += handler,
                (o, handler) => o.AccessFailed += handler,
                ev => ev.ArchiveStub.Desc,
                (o, handler) => o.AccessSucceeded -= handler,
                (o, handler) => o.AccessFailed -= handler,
                o => o.StartGetArchiveStub(stubSource, null, playbackMode),
                o => { },
                cancellationToken);
            return descriptor;
        }
    }
}
