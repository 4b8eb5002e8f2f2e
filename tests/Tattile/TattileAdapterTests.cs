/*
 * Runs the Tattile adapter end to end inside a separate AppDomain, and separately checks stored
 * credentials. TattileAdapterRun derives from MarshalByRefObject so the test can create it in the
 * new domain and call it through a proxy, and the wiring set up there is discarded when that
 * domain is unloaded. Run writes canned answers into a per-camera directory under
 * NTCP_STANDIN_DIR, wires the adapter, and returns the proxy result and two capabilities.
 */
using System;
using System.IO;
using System.Text;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using ntcpsdk.NET;
using ntcpsdk.NET.Codes;
using Xunit;

namespace Ixdalin.Tests.Tattile
{
    public class TattileAdapterRun : MarshalByRefObject
    {
        /// <summary>
        /// Makes a camera on the ntcp stand-in (its camera info and configuration answers), wires the adapter from
        /// P1's wiring (Wiring\CentralServer.xml) and asks its service for a device proxy to the camera.
        /// </summary>
        public string[] Run(string standInDir, int port)
        {
            Environment.SetEnvironmentVariable("NTCP_STANDIN_DIR", standInDir);
            string camera = Path.Combine(standInDir, "127.0.0.1_" + port);
            Directory.CreateDirectory(camera);
            byte[] info = null;
            int infoSize = 0;
            // Both buffers start as null and zero and are grown through ref by each
            // Interpreter_Set call. The serial number 4711 and the version 11.4.4 are the values
            // the test expects back as SerialNumber and FirmwareVersion.
            BufferInterface.Interpreter_SetInt32(ref info, ref infoSize, 4711, (int)VrcDataCode.DataCode_SerialNumber);
            BufferInterface.Interpreter_SetString(ref info, ref infoSize, "11.4.4", (int)VrcDataCode.DataCode_Ocr_SoftwareVersion, Encoding.UTF8);
            File.WriteAllBytes(Path.Combine(camera, "ch0_cmd" + (int)VrcCommandCode.Cmd_GetCameraInfo + ".bin"), info);
            byte[] config = null;
            int configSize = 0;
            foreach (int fileCode in new[] { 2097162, 2097168, 2097170 })
            {
                // The same template text is added under each of the three file codes into one
                // buffer, which becomes the single answer file for Cmd_FileRead.
                BufferInterface.Interpreter_SetString(ref config, ref configSize, "[Template Message]\nServerUsername=\nServerPassword=", fileCode, Encoding.ASCII);
            }

            File.WriteAllBytes(Path.Combine(camera, "ch0_cmd" + (int)VrcCommandCode.Cmd_FileRead + ".bin"), config);

            ServiceProviderSetting<StackedApplicationContextProvider>.Setup()
                .PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            // The returned object is discarded, so this call only makes the wiring build
            // TattileAdapterWebService in this domain before the service is used.
            ServiceProvider.GetObject<object>("TattileAdapterWebService");

            var service = new TattileAdapterService();
            DeviceProxyInfo proxy = service.CreateDeviceProxy("127.0.0.1:" + port, "admin", "secret", null);
            string result = proxy.Result.ToString();
            DeviceCapability[] capabilities = service.GetDeviceCapabilities(proxy.ProxyToken);
            service.ReleaseDeviceProxy(proxy.ProxyToken);
            // Array.Find returns null when a capability is missing, and reading Value on that null
            // throws NullReferenceException.
            return new[] { result, Array.Find(capabilities, c => c.Name == "SerialNumber").Value, Array.Find(capabilities, c => c.Name == "FirmwareVersion").Value };
        }
    }

    public class TattileAdapterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory, which
        /// Dispose removes.
        /// </summary>
        private readonly string standInDir = Path.Combine(Path.GetTempPath(), "ntcp-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(standInDir))
            {
                Directory.Delete(standInDir, true);
            }
        }

        [Fact]
        public void TheWiredAdapterConnectsAProxyToACameraAndReadsItsSerialNumberAndFirmware()
        {
            var domain = AppDomain.CreateDomain("P1-Tattile", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var run = (TattileAdapterRun)domain.CreateInstanceAndUnwrap(typeof(TattileAdapterRun).Assembly.FullName, typeof(TattileAdapterRun).FullName);
                string[] result = run.Run(standInDir, 31001);

                Assert.Equal(new[] { "Successfull", "4711", "11.4.4" }, result);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void StoredCredentialsPassOnlyFromTheirAddressWithTheRightPasswordAndUntilRemoved()
        {
            using (var storage = new CredentialsStorage())
            {
                storage.AddOrUpdateCredentials("127.0.0.5", "Camera", "s3cret");

                // The user name matches regardless of case ("camera" for "Camera"), while the
                // password must match exactly and the address must be the stored one.
                Assert.True(storage.CheckCredentials("127.0.0.5", "camera", "s3cret"));
                Assert.False(storage.CheckCredentials("127.0.0.5", "Camera", "S3cret"));
                Assert.False(storage.CheckCredentials("127.0.0.5", "Other", "s3cret"));
                Assert.False(storage.CheckCredentials("127.0.0.6", "Camera", "s3cret"));

                storage.RemoveCredentials("127.0.0.5");
                Assert.False(storage.CheckCredentials("127.0.0.5", "Camera", "s3cret"));
            }
        }
    }
}
