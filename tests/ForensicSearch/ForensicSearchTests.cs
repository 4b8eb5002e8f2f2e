/*
 * Integration tests for the operator client's forensic search facilities, resolved from the
 * client's own application wiring. The constructor opens an object repository on temporary file
 * storage and points the process-wide repository access at it. It seeds recordings into
 * StandInArchives for tracks of one device and installs the VCA methods they use. It then stacks a
 * small bootstrap context and the ComponentWiring definitions in the service provider and fetches
 * "ForensicSearchFacilities". Tests reach the facilities only by reflection: Range builds their
 * TimeRange, Call runs an async method and blocks for its result, and Get reads a property. Panes
 * are faked with RealProxy classes that answer only the getters the search reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Device.Stub;
using Ixdalin.Cctv.VideoApi.Imp;
using Ixdalin.Cctv.VideoApi.Search.Engine;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.DeviceApi;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Tests.VideoApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ResultDisplay;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ForensicSearch
{
    /// <summary>
    /// The forensic search (157) as 243's ComponentWiring (ForensicSearch.xml) makes it, on a playback pane whose archive
    /// is the Video API stand-in's recorded track 1 of 127.0.0.1 (method 7 recorded, motion in cell 0 or 1).
    /// </summary>
    public class ForensicSearchTests : IDisposable
    {
        /// <summary>
        /// One address serves as the StandInArchives key and as the connect address in every
        /// ArchiveStubSource.
        /// </summary>
        private const string Device = "127.0.0.1";
        /// <summary>
        /// All recordings and ranges are offsets from this UTC time. Using UTC makes the clamping
        /// to DateTime.UtcNow comparable.
        /// </summary>
        private static readonly DateTime Ten = new DateTime(2026, 3, 2, 10, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// A unique directory per test instance, so parallel instances do not share storage.
        /// Dispose deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "forensic-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the access in place
        /// before the override below, and Dispose restores it.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly object facilities;

        public ForensicSearchTests()
        {
            Directory.CreateDirectory(dir);
            // Packages are registered before the storage is opened and the broker is built on it.
            // The transaction is begun before the first Add.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // From here on, repository access anywhere in the process goes through a BrokerAccess
            // proxy over this broker, so wired components see the objects added in the tests.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            // The workstation is shared through VideoLogOn and stored in the broker. The licence
            // theory toggles its EnableForensicSearch flag.
            VideoLogOn.Workstation = new WorkstationDataObject("Desk");
            broker.Add(VideoLogOn.Workstation);
            // Track 1 holds three method-7 recordings: 10:05–10:10 and 10:50–11:20 with {1}, and
            // 10:20–10:30 with {2}. In the tests, search data {1} finds the first and third
            // recordings and {2} finds the second.
            StandInArchives.Add(Device, 1, new StandInRecording(Ten.AddMinutes(5), Ten.AddMinutes(10), 7, new byte[] { 7 }, new byte[] { 1 }));
            StandInArchives.Add(Device, 1, new StandInRecording(Ten.AddMinutes(20), Ten.AddMinutes(30), 7, new byte[] { 7 }, new byte[] { 2 }));
            StandInArchives.Add(Device, 1, new StandInRecording(Ten.AddMinutes(50), Ten.AddMinutes(80), 7, new byte[] { 7 }, new byte[] { 1 }));
            // Recorded method 7 is offered as method id 70 named "Motion+", as the first test
            // asserts. The last flag is false here; the licence theory shows that true restricts a
            // method.
            VcaMethodService.Install(7, 70, "Motion+", 5, false);

            // The log-on's objects; no central server (as in the archive player).
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            // The bootstrap supplies the log-on objects the wiring refers to: a GUI application,
            // LogOn.Instance as permission group provider, NoServer as central server manager, and
            // the workstation profile provider from VideoLogOn. It goes through a temp file
            // because PushContext takes file paths, and the file is deleted only after the context
            // has been pushed.
            string logOn = typeof(VideoLogOn).FullName + ", Ixdalin.Tests";
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='PermissionGroupProvider' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='Instance'/>"
                + $"<object id='CentralServerManager' type='{typeof(ForensicSearchTests).FullName}, Ixdalin.Tests' factory-method='NoServer'/>"
                + $"<object id='WorkstationProfileProvider' type='{logOn}' factory-method='WorkstationProfileProvider'/></objects>");
            // The real client configuration is read relative to the test output directory, and its
            // "WiringDef" section supplies the ComponentWiring definitions under
            // Condition.Allways.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            // The bootstrap context is pushed first, so the ComponentWiring context stacked on top
            // can resolve the log-on objects it names.
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
            // Typed as object because the facilities' type is reached only by reflection in Range
            // and Call.
            facilities = ServiceProvider.GetObject<object>("ForensicSearchFacilities");
        }

        /// <summary>
        /// Named as the factory method for CentralServerManager in the bootstrap. A null result
        /// means no central server, as in the archive player.
        /// </summary>
        public static object NoServer() => null;

        /// <summary>
        /// Restores the original repository access before the broker and storage it pointed at are
        /// disposed, then deletes the directory and everything in it.
        /// </summary>
        public void Dispose()
        {
            StandInArchives.Remove(Device, 1);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>A playback pane's content that has opened the archive of track 1 (through the wired stub accessor).</summary>
        private static IPlaybackVideoCameoContent Content()
        {
            // The descriptor is read right after StartGetArchiveStub returns, so the
            // AccessSucceeded handler must have run during that call, or the next line would throw
            // on null.
            ArchiveDescriptor descriptor = null;
            var stubs = ServiceProvider.GetObject<IArchiveStubAccessorFactory>("ArchiveStubAccessorFactory").DoMake();
            stubs.AccessSucceeded += (s, e) => descriptor = e.ArchiveStub.Desc;
            stubs.StartGetArchiveStub(new ArchiveStubSource(new ConnectingData(Device, "rtsp", "Encoder"), 1, null), null, default(BvipPlaybackMode));
            // The pane's archive access is the source component and locator of track 1's archive
            // descriptor.
            return (IPlaybackVideoCameoContent)new PlaybackContent(new ArchiveAccessData(null, descriptor.SourceComponent, 1, descriptor.ArchiveOwnerLocator)).GetTransparentProxy();
        }

        /// <summary>
        /// Implements IRemotingTypeInfo so that casting the transparent proxy to
        /// IArchiveAccessDataProvider or ICamera succeeds. Only three getters answer:
        /// ArchiveAccessData, Camera, which returns the proxy itself so the pane is its own camera,
        /// and InstanceId. Every other call returns null.
        /// </summary>
        private sealed class PlaybackContent : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
        {
            private readonly ArchiveAccessData data;
            /// <summary>
            /// A fresh id per pane, paired with Guid.Empty. Results are checked to carry this id as
            /// their CameraId.
            /// </summary>
            private readonly InstanceId camera = new InstanceId(Guid.NewGuid(), Guid.Empty);

            public PlaybackContent(ArchiveAccessData data) : base(typeof(IPlaybackVideoCameoContent)) { this.data = data; }
            public string TypeName { get; set; }
            /// <summary>
            /// Only these three types may be cast to. Any other cast on the proxy fails.
            /// </summary>
            public bool CanCastTo(Type fromType, object o) => fromType == typeof(IPlaybackVideoCameoContent) || fromType == typeof(IArchiveAccessDataProvider) || fromType == typeof(ICamera);
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = call.MethodName == "get_ArchiveAccessData" ? data
                    : call.MethodName == "get_Camera" ? GetTransparentProxy()
                    : call.MethodName == "get_InstanceId" ? (object)camera : null;
                // No out arguments are returned, so only property getters and methods without out
                // parameters can be served.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// TimeRange is looked up by full name in the facilities' assembly. The true argument makes
        /// a missing type throw instead of yielding null, and the range is constructed from (from,
        /// to).
        /// </summary>
        private object Range(DateTime from, DateTime to) => Activator.CreateInstance(facilities.GetType().Assembly.GetType("Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels.TimeRange", true), from, to);

        /// <summary>
        /// The method is found by name among public methods and invoked. Wait blocks until the task
        /// ends and rethrows a failure wrapped in AggregateException. Result is read by reflection
        /// because the task's generic argument is not known here.
        /// </summary>
        private object Call(string method, params object[] args)
        {
            var task = (Task)facilities.GetType().GetMethod(method).Invoke(facilities, args);
            task.Wait();
            return task.GetType().GetProperty("Result").GetValue(task);
        }

        /// <summary>
        /// Reads a public property by name and casts it. A missing property throws
        /// NullReferenceException.
        /// </summary>
        private static T Get<T>(object o, string property) => (T)o.GetType().GetProperty(property).GetValue(o);

        [Fact]
        public void APaneSearchedForMotionInACellGivesTheRecordedSpansWithMotionThereCutToTheRange()
        {
            var content = Content();
            // For 10:00–11:00 the only recorded method, 7, is offered as id 70 "Motion+", with the
            // recording's configuration {7}. The archive owner locator is the one StandInArchives
            // hands out.
            var config = Call("SearchConfigAsync", content, Range(Ten, Ten.AddHours(1)), CancellationToken.None);
            var method = Assert.Single(Get<IEnumerable<MethodData>>(config, "Methods"));
            Assert.Equal(70u, method.Id);
            Assert.Equal("Motion+", method.Name);
            Assert.Equal(new byte[] { 7 }, method.Configuration);
            Assert.IsType<StandInArchiveLocator>(Get<IDataSourceLocator>(config, "ArchiveOwnerLocator"));

            var progress = new List<int>();
            // The search uses the TimeRange returned by SearchConfigAsync. Each progress value is
            // collected so the last one can be checked.
            var hits = ((IEnumerable<ForensicSearchResult>)Call("SearchContentAsync", config, content, method.Id, new byte[] { 1 }, Get<object>(config, "TimeRange"), (Action<int>)progress.Add, CancellationToken.None)).ToList();

            // Search data {1} selects 10:05–10:10 and 10:50–11:20. The second is cut to the range
            // end, giving 10:50–11:00, and the {2} recording at 10:20 is left out.
            Assert.Equal(new[] { Ten.AddMinutes(5), Ten.AddMinutes(50) }, hits.Select(h => h.StartTimeUtc));
            Assert.Equal(new[] { Ten.AddMinutes(10), Ten.AddHours(1) }, hits.Select(h => h.EndTimeUtc));
            Assert.All(hits, h => Assert.Equal(content.Camera.InstanceId, h.CameraId));
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public void AVrmCamerasPaneFindsItsArchiveThroughItsRecorderAndIsSearchedThere()
        {
            // A VRM at the same address owns an encoder whose camera uses video input 1. The pane
            // knows only the camera, so the archive of track 1 must be found through this
            // recorder.
            var vrm = new VrmDataObject(Device, "VRM 1");
            broker.Add(vrm);
            var encoder = new VcsEncoderDeviceDataObject { PrimaryParent = vrm };
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate", VideoInputNumber = 1 };
            broker.Add(camera);
            var content = (IPlaybackVideoCameoContent)new PaneOf(camera).GetTransparentProxy();

            var config = Call("SearchConfigAsync", content, Range(Ten, Ten.AddHours(1)), CancellationToken.None);
            // The method id 70 is passed directly, and search data {2} selects the 10:20–10:30
            // recording.
            var hits = (IEnumerable<ForensicSearchResult>)Call("SearchContentAsync", config, content, 70u, new byte[] { 2 }, Get<object>(config, "TimeRange"), (Action<int>)(p => { }), CancellationToken.None);

            var hit = Assert.Single(hits);
            Assert.Equal(Ten.AddMinutes(20), hit.StartTimeUtc);
            Assert.Equal(((ICamera)camera).InstanceId, hit.CameraId);
        }

        /// <summary>A playback pane showing a configured camera, without archive access of its own.</summary>
        private sealed class PaneOf : RealProxy
        {
            private readonly ICamera camera;

            public PaneOf(ICamera camera) : base(typeof(IPlaybackVideoCameoContent)) { this.camera = camera; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(call.MethodName == "get_Camera" ? camera : null, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Rows: without forensic search and outside power-viewer mode, only licence-free 80 is
        /// offered. With either flag set, 81 and then 80 are offered in that order.
        /// </summary>
        [Theory]
        [InlineData(false, false, new uint[] { 80 })]
        [InlineData(true, false, new uint[] { 81, 80 })]
        [InlineData(false, true, new uint[] { 81, 80 })]
        public void AWorkstationWithoutForensicSearchIsOfferedOnlyLicenceFreeMethodsUnlessItIsAPowerViewer(bool forensicSearch, bool powerViewer, uint[] offered)
        {
            // Both ids are offered for recorded method 8. Only 81 is installed with the flag set
            // to true.
            VcaMethodService.Install(8, 80, "Motion", 5, false);
            VcaMethodService.Install(8, 81, "Motion Pro", 9, true);
            StandInArchives.Add(Device, 3, new StandInRecording(Ten, Ten.AddMinutes(5), 8, new byte[] { 8 }, new byte[] { 1 }));
            // EnableForensicSearch has no public setter, so it is set by reflection on the shared
            // workstation.
            typeof(WorkstationDataObject).GetProperty("EnableForensicSearch", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(VideoLogOn.Workstation, forensicSearch);
            // The settings object is created through its non-public constructor and stored in the
            // broker, where the power-viewer flag can be read.
            var settings = (global::ObjectRepository.Packages.SystemSettings.SystemSettingsDataObject)Activator.CreateInstance(typeof(global::ObjectRepository.Packages.SystemSettings.SystemSettingsDataObject), true);
            settings.IsPowerViewerInstallationMode = powerViewer;
            broker.Add(settings);
            // The manager is created without running its constructor. Only _mainServer is set, to
            // an Answering.Of proxy whose GetClient returns the broker. It is then handed to the
            // wired ForensicSearchDependencies, so workstation and settings are read from this
            // broker.
            var server = (CentralServerManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(CentralServerManager));
            typeof(CentralServerManager).GetField("_mainServer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(server,
                Answering.Of<ICentralServerProxy>(new Dictionary<string, Func<object[], object>> { ["GetClient"] = a => broker }));
            var dependencies = ServiceProvider.GetObject<object>("ForensicSearchDependencies");
            dependencies.GetType().GetProperty("CentralServerManager").SetValue(dependencies, server);
            try
            {
                ArchiveDescriptor descriptor = null;
                var stubs = ServiceProvider.GetObject<IArchiveStubAccessorFactory>("ArchiveStubAccessorFactory").DoMake();
                stubs.AccessSucceeded += (s, e) => descriptor = e.ArchiveStub.Desc;
                stubs.StartGetArchiveStub(new ArchiveStubSource(new ConnectingData(Device, "rtsp", "Encoder"), 3, null), null, default(BvipPlaybackMode));
                var content = (IPlaybackVideoCameoContent)new PlaybackContent(new ArchiveAccessData(null, descriptor.SourceComponent, 3, descriptor.ArchiveOwnerLocator)).GetTransparentProxy();

                var methods = Get<IEnumerable<MethodData>>(Call("SearchConfigAsync", content, Range(Ten, Ten.AddHours(1)), CancellationToken.None), "Methods");
                Assert.Equal(offered, methods.Select(m => m.Id));
            }
            finally
            {
                // Track 3 is removed even when an assertion fails, so other tests never see it.
                StandInArchives.Remove(Device, 3);
            }
        }

        [Fact]
        public void AReversedRangeIsSearchedFromItsEarlierEnd()
        {
            var content = Content();
            // The range 10:25→10:00 is passed as given to both calls and is searched as
            // 10:00–10:25.
            var config = Call("SearchConfigAsync", content, Range(Ten.AddMinutes(25), Ten), CancellationToken.None);
            var hits = (IEnumerable<ForensicSearchResult>)Call("SearchContentAsync", config, content, 70u, new byte[] { 2 }, Range(Ten.AddMinutes(25), Ten), (Action<int>)(p => { }), CancellationToken.None);

            // {2} matches the 10:20–10:30 recording. Cut to the earlier range's upper end, it
            // becomes 10:20–10:25.
            var hit = Assert.Single(hits);
            Assert.Equal(Ten.AddMinutes(20), hit.StartTimeUtc);
            Assert.Equal(Ten.AddMinutes(25), hit.EndTimeUtc);
        }

        [Fact]
        public void ARangeReachingIntoTheFutureEndsNowAndOneWhollyAheadIsEmpty()
        {
            var content = Content();
            // before and a second UtcNow read bracket the moment SearchConfigAsync clamps to.
            DateTime before = DateTime.UtcNow;
            var partly = Get<object>(Call("SearchConfigAsync", content, Range(Ten, before.AddHours(2)), CancellationToken.None), "TimeRange");
            var ahead = Get<object>(Call("SearchConfigAsync", content, Range(before.AddHours(1), before.AddHours(2)), CancellationToken.None), "TimeRange");

            // An end beyond now is clamped to the current time while From stays at 10:00. A range
            // that lies wholly ahead collapses to From equal to To at the current time.
            Assert.Equal(Ten, Get<DateTime>(partly, "From"));
            Assert.InRange(Get<DateTime>(partly, "To"), before, DateTime.UtcNow);
            Assert.Equal(Get<DateTime>(ahead, "From"), Get<DateTime>(ahead, "To"));
            Assert.InRange(Get<DateTime>(ahead, "To"), before, DateTime.UtcNow);
        }

        [Fact]
        public void AnArchiveWhoseRecordedMethodsNoPlugInSearchesOffersAnEmptyListAndOneWithoutMethodsNone()
        {
            // Track 2 holds a 10:00–10:05 recording with method 9, for which no method is
            // installed, and a 10:05–10:06 recording with method 0.
            StandInArchives.Add(Device, 2, new StandInRecording(Ten, Ten.AddMinutes(5), 9, new byte[] { 9 }, new byte[] { 1 }));
            StandInArchives.Add(Device, 2, new StandInRecording(Ten.AddMinutes(5), Ten.AddMinutes(6), 0, new byte[] { 0 }, new byte[] { 1 }));
            try
            {
                ArchiveDescriptor descriptor = null;
                var stubs = ServiceProvider.GetObject<IArchiveStubAccessorFactory>("ArchiveStubAccessorFactory").DoMake();
                stubs.AccessSucceeded += (s, e) => descriptor = e.ArchiveStub.Desc;
                stubs.StartGetArchiveStub(new ArchiveStubSource(new ConnectingData(Device, "rtsp", "Encoder"), 2, null), null, default(BvipPlaybackMode));
                var content = (IPlaybackVideoCameoContent)new PlaybackContent(new ArchiveAccessData(null, descriptor.SourceComponent, 2, descriptor.ArchiveOwnerLocator)).GetTransparentProxy();

                // From 10:00 the method-9 recording is in range but nothing can search it, so
                // Methods is an empty list.
                Assert.Empty(Get<IEnumerable<MethodData>>(Call("SearchConfigAsync", content, Range(Ten, Ten.AddHours(1)), CancellationToken.None), "Methods"));
                // From 10:05 Methods is null rather than empty. A recording that ends exactly
                // where the range starts is therefore not counted.
                Assert.Null(Get<IEnumerable<MethodData>>(Call("SearchConfigAsync", content, Range(Ten.AddMinutes(5), Ten.AddHours(1)), CancellationToken.None), "Methods"));
            }
            finally
            {
                StandInArchives.Remove(Device, 2);
            }
        }
    }
}
