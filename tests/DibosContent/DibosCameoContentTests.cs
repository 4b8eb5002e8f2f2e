/*
 * Shows a DiBos camera in a pane through the content services of the pushed component wiring,
 * first live and then in playback, against a station registered with the connection manager. The
 * constructor gives the station camera 1, named Entrance, with a matching archive. The Camera
 * helper builds configuration objects that point at that station, and Show runs the steps a pane
 * performs. Setup and teardown both clear the cached DiBos server manager, so that it is resolved
 * from this wiring.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using interop.connectionserver;
using interop.dbserver;
using interop.DomeCameraUnit;
using interop.jobserver;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Dvs.Dibos;
using ObjectRepository.Packages;
using Xunit;

namespace Ixdalin.Tests.DibosContent
{
    /// <summary>
    /// A DiBos camera shown in an image pane through the content services of 243's ComponentWiring
    /// (DibosCameoContent.xml), on a DiBos station of the connection manager's stand-in.
    /// </summary>
    public class DibosCameoContentTests : IDisposable
    {
        private static readonly Assembly DibosPackage = Assembly.Load("ObjectRepository.Packages.Dibos");
        /// <summary>
        /// The same string is given to the recorder's NetworkAddress in Camera, which ties the
        /// configured camera to this station.
        /// </summary>
        private readonly string station = "dibos-cameo-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly LiveImageClass live = new LiveImageClass();
        private readonly ArchiveViewerClass archives = new ArchiveViewerClass();
        /// <summary>
        /// Camera 1 and its archive are kept so the test can push pictures to it and compare the
        /// archive that the playback content uses.
        /// </summary>
        private readonly VideoCtrlClass entrance;
        private readonly ArchiveClass entranceArchive;

        public DibosCameoContentTests()
        {
            entrance = live.AddCamera(1, "Entrance");
            entranceArchive = archives.AddArchive(1, "Entrance");
            // Cameras and archives are added before the station is registered, and the credentials
            // are the ones Camera sets on the recorder.
            ConnectionMgr.AddStation(station, "admin", "secret", live, archives, new DatabaseInfoClass(), new VersionMgrClass(new Version(9, 0, 0, 0)), new DomeCameraManagerClass());
            ComponentWiring.Push();
            // Cleared after the wiring is pushed, so the next lookup resolves the manager from it.
            ForgetDibosServerManager();
        }

        public void Dispose()
        {
            ConnectionMgr.RemoveStation(station);
            ForgetDibosServerManager();
        }

        /// <summary>The process keeps the DiBos server manager it first resolved (P1's, in other tests): resolve it again.</summary>
        private static void ForgetDibosServerManager() =>
            typeof(Ixdalin.Vms.Core.DibosManager.DibosServerManager).GetField("dibosServerManagerImpl", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        private static object New(string name) => Activator.CreateInstance(DibosPackage.GetType("ObjectRepository.Packages.Dibos." + name), true);

        private static void Set(object o, string property, object value) => o.GetType().GetProperty(property).SetValue(o, value, null);

        /// <summary>A camera of a DiBos recorder at the given station, as the configuration holds it.</summary>
        private static Ixdalin.Cctv.DeviceApi.IDisplayable Camera(string recorderAddress, string name, long dibosId)
        {
            // Registration runs on every call, before any package object is created. The recorder
            // is never added to a broker, so the camera exists only in memory.
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(DibosPackage);
            object recorder = New("DiBosServerDeviceDataObject");
            Set(recorder, "NetworkAddress", recorderAddress);
            Set(recorder, "UserName", "admin");
            Set(recorder, "UserPassword", "secret");
            object camera = New("DiBosCameraDataObject");
            Set(camera, "DisplayName", name);
            Set(camera, "DibosId", dibosId);
            object cameras = recorder.GetType().GetProperty("Cameras").GetValue(recorder, null);
            cameras.GetType().GetMethod("Add").Invoke(cameras, new[] { camera });
            // The package camera itself is the displayable, and its DibosId selects the station
            // camera: 1 is Entrance, and 7 matches none.
            return (Ixdalin.Cctv.DeviceApi.IDisplayable)camera;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Pumps window messages between 20 ms sleeps, at most 250 times (about 5 seconds), so
            // messages posted to this thread are processed while waiting. It does not assert, so
            // callers check the condition themselves afterwards.
            for (int i = 0; i < 250 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>What a pane does when a displayable is dropped on it: the service's stream, content and view.</summary>
        private static ICameoContent Show(string service, ICameoDisplayable displayable, out ICameoContentStream stream)
        {
            var contentService = ServiceProvider.GetObject<CameoContentServiceBase>(service);
            // Fails the test early if the service does not take this camera, before any stream or
            // content is created.
            Assert.True(contentService.WorksWith(displayable));
            stream = contentService.CreateStream(displayable);
            ICameoContent content = contentService.CreateContent(displayable);
            // The stream is connected to the content before the content is set up, and
            // ReplaceView(null) supplies the view passed to SetUp.
            contentService.ConnectStream(content, stream);
            content.SetUp(content.ReplaceView(null));
            return content;
        }

        [Fact]
        public void ADibosCameraInAPaneShowsTheStationsLiveVideoAndInPlaybackItsArchiveOnTheTimeline()
        {
            var factory = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
            ICameoDisplayable displayable = factory.CreateCameoDisplayable(Camera(station, "Entrance", 1));

            ICameoContent liveContent = Show("DibosLiveCameoContentService", displayable, out ICameoContentStream liveStream);
            // The test waits for availability before pushing a picture; the pushed picture's
            // timestamp must then appear on the decoder control.
            WaitFor(() => ((DibosCameoContent)liveContent).IsAvailable);
            var picture = new DateTime(2026, 12, 14, 7, 30, 0, DateTimeKind.Utc);
            entrance.PushPicture(new PictureRecordClass(1, picture, new byte[] { 1 }));

            Assert.True(((DibosCameoContent)liveContent).IsAvailable);
            Assert.Equal("Entrance", liveContent.DisplayName);
            Assert.Equal(picture, ((ImageDecoderControl)liveContent.Control).ImageTimeStamp);
            Assert.True(ServiceProvider.GetObject<IAudioControlFactory>("DibosLiveAudioControlFactory").WorksWith(liveContent));

            // Switched to playback: the live content goes, the playback service shows the camera's archive.
            liveContent.TearDown(null);
            ((IDisposable)liveStream).Dispose();
            // The same displayable is reused, and the playback service gives a content that
            // exposes the archive it decodes.
            var archiveContent = (IDibosArchiveCompatibleCameoContent)Show("DibosPlaybackCameoContentService", displayable, out ICameoContentStream archiveStream);
            WaitFor(() => ((DibosCameoContent)archiveContent).IsAvailable);
            var timeline = ServiceProvider.GetObject<ITimelineService>("TimelineService");

            // The same instance, not just an equal one: the decoder works on the ArchiveClass the
            // constructor added for camera 1.
            Assert.Same(entranceArchive, archiveContent.ImageDecoder.Archive);
            Assert.Equal(PlaybackSourceType.PlaybackLocal, archiveContent.PlaybackSourceType);
            // The timeline knows the archive while the content is shown, and forgets it once the
            // content is torn down and its stream disposed.
            Assert.NotNull(timeline.FindArchive(archiveContent));
            archiveContent.TearDown(null);
            ((IDisposable)archiveStream).Dispose();
            Assert.Null(timeline.FindArchive(archiveContent));
        }

        [Fact]
        public void ACameraTheStationDoesNotHaveShowsNoVideo()
        {
            var factory = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
            // The station has only camera 1, so camera 7, named Yard, does not exist there.
            ICameoDisplayable displayable = factory.CreateCameoDisplayable(Camera(station, "Yard", 7));

            ICameoContent content = Show("DibosLiveCameoContentService", displayable, out ICameoContentStream stream);
            var dibosStream = (AbstractDibosCameoContentStream)stream;
            // Availability starts as Unknown; once it changes it must be NotAvailable, and after
            // Dispose it must read Disposed.
            WaitFor(() => dibosStream.Availability != DibosStreamAvailability.Unknown);

            Assert.Equal(DibosStreamAvailability.NotAvailable, dibosStream.Availability);
            Assert.False(((DibosCameoContent)content).IsAvailable);
            content.TearDown(null);
            dibosStream.Dispose();
            Assert.Equal(DibosStreamAvailability.Disposed, dibosStream.Availability);
        }
    }
}
