using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.RefImage.Command;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.UserService;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ReferenceImage
{
    /// <summary>What the log-on's wiring gives the reference image: the operator's permissions (no live image) and the logbook.</summary>
    public static class RefImageLogOn
    {
        /// <summary>
        /// Static and shared by all tests. NoMenuWithoutTheCapabilityOrThePermission sets it to
        /// false, and Dispose sets it back to true.
        /// </summary>
        internal static bool MaySetReferenceImage = true;

        /// <summary>
        /// A new object on each read. Both permission members read MaySetReferenceImage when
        /// called, so objects already handed out see a later change to the flag.
        /// </summary>
        public static IUserPermissions UserPermissions => Answering.Of<IUserPermissions>(new Dictionary<string, Func<object[], object>>
        {
            ["get_IsSetReferenceImage"] = a => MaySetReferenceImage, ["HasCameraReferenceImagePermission"] = a => MaySetReferenceImage,
        });

        /// <summary>
        /// Built with an empty answer map, so none of the logbook writer's members is given an
        /// answer here.
        /// </summary>
        public static ILogbookWriter LogbookWriter => Answering.Of<ILogbookWriter>(new Dictionary<string, Func<object[], object>>());
    }

    /// <summary>The GUI application with its look (the application's forms take it when they load).</summary>
    public class StyledGuiApplication : TestGuiApplication, Ixdalin.HostApplication.GuiHost.IGuiApplication
    {
        /// <summary>
        /// new hides the base class's Appearance. Because the class lists IGuiApplication again,
        /// interface calls map to this standard-style appearance.
        /// </summary>
        public new Ixdalin.HostApplication.Api.Appearance Appearance { get; } = new Ixdalin.HostApplication.Gui.StandardAppearance(Ixdalin.HostApplication.Api.WindowStyle.Standard);
    }

    /// <summary>
    /// The reference image (078) as 243's ComponentWiring (ReferenceImage.xml) makes it: a camera's context menu opens the
    /// reference image view, which shows the image the encoder stores as its reference (RCP+ stand-in device for the
    /// encoder, an HTTP server on this machine for its images).
    /// </summary>
    public class ReferenceImageTests : IDisposable
    {
        private readonly HttpListener http = new HttpListener();
        private readonly int port;
        private readonly StandInRcpDevice encoder;

        public ReferenceImageTests()
        {
            // Port 0 lets the system choose a free port; it is read back and the probe stopped so
            // HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Serve blocks in GetContext, so it needs a thread of its own.
            ThreadPool.QueueUserWorkItem(s => Serve());

            encoder = StandInRcpDevices.Add("127.0.0.1");
            // The three values the reference image code reads over the device protocol. The second
            // is the image file name, big-endian UTF-16 with a trailing zero, which Serve answers
            // under /ext/vol_2/.
            encoder.SetValue((OpCode)0x0A230C30, 1, new byte[] { 1 });
            encoder.SetValue((OpCode)0x08061030, 1, Encoding.BigEndianUnicode.GetBytes("REF1.PNG\0"));
            encoder.SetValue((OpCode)0x08020C30, 1, new byte[] { 0, 1, 2, 3 });

            // The bootstrap file is needed only while PushContext reads it, so it is deleted right
            // after.
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            string logOn = typeof(RefImageLogOn).FullName + ", Ixdalin.Tests";
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(StyledGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='UserPermissions' type='{logOn}' factory-method='UserPermissions'/>"
                + $"<object id='LogbookWriter' type='{logOn}' factory-method='LogbookWriter'/></objects>");
            // The path is relative to the test binary's directory.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            // Pushed second, on top of the bootstrap context.
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
        }

        public void Dispose()
        {
            http.Close();
            StandInRcpDevices.Clear();
            RefImageLogOn.MaySetReferenceImage = true;
        }

        /// <summary>The encoder's images: the reference image (ext/vol_2/REF1.PNG, 40x30) and the current image (snap.jpg, 20x30).</summary>
        private void Serve()
        {
            // Handles one request per pass. Any GetContext failure, such as Dispose closing the
            // listener, ends the thread.
            while (http.IsListening)
            {
                HttpListenerContext context;
                try { context = http.GetContext(); }
                catch (Exception) { return; }
                // Only the exact reference path gets the 40x30 image; every other path, such as
                // snap.jpg, gets 20x30. This lets the fetch test tell the two apart by size.
                bool reference = context.Request.Url.AbsolutePath == "/ext/vol_2/REF1.PNG";
                using (var image = new Bitmap(reference ? 40 : 20, 30))
                using (var png = new MemoryStream())
                {
                    // Every reply is PNG data, even for a .jpg path.
                    image.Save(png, ImageFormat.Png);
                    context.Response.ContentLength64 = png.Length;
                    context.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Each call builds a new camera with a fresh InstanceId. Its NetworkAddress carries the
        /// HTTP port, and its type answers only the protocol and the reference-image capability.
        /// </summary>
        private ICamera Camera(bool referenceImageCapable) => Answering.Of<ICamera>(new Dictionary<string, Func<object[], object>>
        {
            ["get_DisplayName"] = a => "Gate", ["get_NetworkAddress"] = a => "127.0.0.1:" + port, ["get_InputNumber"] = a => 1,
            ["get_InstanceId"] = a => new Ixdalin.Utilities.InstanceId(Guid.NewGuid(), Guid.Empty),
            ["get_Type"] = a => Answering.Of<ICameraType>(new Dictionary<string, Func<object[], object>>
            {
                ["get_Protocol"] = a2 => "rcpp", ["get_IsReferenceImageCapable"] = a2 => referenceImageCapable,
            }),
        });

        /// <summary>
        /// Returns null when the provider offers no menu for the camera.
        /// </summary>
        private static Menu Menu(ICamera camera) => ServiceProvider.GetObject<MenuProviderBase>("ReferenceImageTreeContextMenuProvider").Menu(camera);

        /// <summary>
        /// The reference image command's building blocks as wired: the encoder confirms its reference image check over RCP+,
        /// and the target accessor fetches the reference image under the name the encoder gives.
        /// </summary>
        [Fact]
        public void TheEncoderConfirmsTheCheckAndItsStoredReferenceImageIsFetched()
        {
            ICamera camera = Camera(true);
            var verifier = ServiceProvider.GetObject<IReferenceImageStateVerifier>("ReferenceImageStateVerifier");
            bool? enabled = null;
            var verified = new ManualResetEvent(false);
            verifier.VerifySucceeded += (s, e) => { enabled = e.ReferenceImageState; verified.Set(); };
            // Both steps report through events, which are hooked before each start so that an
            // early result is not missed.
            verifier.VerifyReferenceImageStateAsynchronously(CameraConnectingData.DoMake(camera), null);

            var accessor = ServiceProvider.GetObject<IViewBuildingBlocksFactory>("ReferenceImageBuildingBlocksFactory").DoMakeTargetAccessor();
            object content = null;
            var fetched = new ManualResetEvent(false);
            accessor.ContentAccessSucceeded += (s, e) => { content = e.Content; fetched.Set(); };
            accessor.GetContentAsynchronously(camera, null);

            // Waits up to five seconds; false means the event never fired.
            Assert.True(verified.WaitOne(5000));
            Assert.True(enabled);
            Assert.True(fetched.WaitOne(5000));
            // Serve sends 40x30 only for the reference path, so this size shows the accessor used
            // the name REF1.PNG read from the encoder.
            Assert.Equal(new Size(40, 30), ((Image)content).Size);
        }

        /// <summary>The menu is offered only for a reference-image capable camera whose reference image the user may set.</summary>
        [Fact]
        public void NoMenuWithoutTheCapabilityOrThePermission()
        {
            // A capable camera with permission gets the menu; taking away either condition alone
            // leaves none.
            Assert.Equal("Reference Image", Menu(Camera(true)).MenuItems[0].Text);
            Assert.Null(Menu(Camera(false)));
            // Dispose restores the flag for later tests.
            RefImageLogOn.MaySetReferenceImage = false;
            Assert.Null(Menu(Camera(true)));
        }
    }
}
