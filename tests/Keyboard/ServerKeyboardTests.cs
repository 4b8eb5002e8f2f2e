/*
 * Starts the central server's start coordinator with only the server keyboard plug-in named and
 * checks that it configures a decoder's keyboard serial port. The test stores a serial port, a
 * keyboard on that port, a decoder owning the keyboard and a decoder without one. It then points
 * repository access at the broker, saves a copy of CentralServer.xml with the coordinator's
 * argument changed, and pushes that copy as the container context. Finally it waits for the value
 * written to the registered device.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.Keyboard
{
    /// <summary>The server keyboards (208) as P1's start coordinator (217's CentralServer.xml) starts them.</summary>
    public class ServerKeyboardTests : IDisposable
    {
        /// <summary>
        /// A unique temporary name; the changed wiring is saved beside it as file + ".xml", and
        /// Dispose removes both.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "keyboard208_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
            File.Delete(file + ".xml");
        }

        [Fact]
        public void AtStartTheKeyboardPortOfADecoderIsSwitchedToTransparentData()
        {
            StandInRcpDevice decoderDevice = StandInRcpDevices.Add("decoder.keyboard.server");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    RegisterCorePackages.Register();
                    // Registers the package holding the decoder types on top of the core packages,
                    // so the broker can store them.
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                    broker.Transaction.Begin();
                    var port = new SerialPortDataObject("COM3") { Port = 2 };
                    broker.Add(port);
                    var keyboard = new IntuiKeyDataObject(port);
                    broker.Add(keyboard);
                    broker.Add(new VcsDecoderDeviceDataObject { DisplayName = "Desk decoder", NetworkAddress = "decoder.keyboard.server", Keyboard = keyboard });
                    broker.Add(new VcsDecoderDeviceDataObject { DisplayName = "Wall decoder", NetworkAddress = "decoder.wall.server" });
                    // The configuration is committed before startup, and a new transaction is
                    // opened for the reads that follow.
                    broker.Transaction.Commit();
                    broker.Transaction.Begin();
                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new AmgServerComponentTests.Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Replaces the value of the StartCoordinator definition's first constructor
                    // argument so that it names only ServerKeyboardPlugIn.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                        .SetAttributeValue("value", "ServerKeyboardPlugIn");
                    wiring.Save(file + ".xml");
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        // Port 2 is the decoder's serial port 3; 255 is the transparent data application.
                        for (int i = 0; i < 100 && decoderDevice.GetValue((OpCode)SequencerOpCodes.ConfSerialPortAppVal, 3) == null; i++)
                        {
                            Thread.Sleep(100);
                        }
                        Assert.Equal(new byte[] { 255 }, decoderDevice.GetValue((OpCode)SequencerOpCodes.ConfSerialPortAppVal, 3));
                        // Serial port 1 of the same decoder stays unset, so only the keyboard's
                        // port is written.
                        Assert.Null(decoderDevice.GetValue((OpCode)SequencerOpCodes.ConfSerialPortAppVal, 1));
                    }
                    finally
                    {
                        // Shutdown and the restoring of repository access run even when an assert
                        // fails.
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
