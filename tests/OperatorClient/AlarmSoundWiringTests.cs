/*
 * Plays an alarm's sound through the operator client's own alarm wiring. The test stores a
 * generated WAV file in a file-backed object store. It hands that store to the multisite object
 * broker as the main server's configuration and starts the test application. It then passes a New
 * alarm whose descriptor names the sound to the alarms processor. Finally it reads the audio
 * player's current audio by reflection, pumping Windows messages while it waits, and checks the
 * sound's length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository;
using ObjectRepository.Packages.Resources;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// The alarm sound (046) as 243 wires it: the log-on's objects (Authentication.xml: the file resources and options on
    /// the main server's configuration) and the component wiring (Alarms.xml, AlarmAudio.xml).
    /// </summary>
    public class AlarmSoundWiringTests : IDisposable
    {
        /// <summary>
        /// Backing file for the object store; Dispose deletes it after each test.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "alarmsound-" + Guid.NewGuid() + ".gartevo");
        private readonly StorageManager storage = new StorageManager(new FileStorage());

        public void Dispose()
        {
            // The store is disposed before its file is deleted.
            storage.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void ANewAlarmPlaysTheSoundOfItsSettingFromTheMainServersConfiguration()
        {
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            storage.Open(file);
            var broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // A WAV file of 5 s of 8 kHz 8-bit mono sound, as the configuration holds it.
            var wav = new MemoryStream();
            using (var w = new BinaryWriter(wav))
            {
                // RIFF size 36 + 40000 covers the rest of the header plus the data. The fmt chunk
                // has 16 bytes: PCM (1), mono (1), 8000 Hz, byte rate 8000 × 1 × 8 / 8 = 8000,
                // block align 1, and 8 bits per sample. The data chunk holds 40000 zero bytes, so
                // 40000 / 8000 = 5 s.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 40000); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data".ToCharArray()); w.Write(40000); w.Write(new byte[40000]);
            }
            var sound = new AudioResourceDataObject("bell.wav", wav.ToArray(), DateTime.UtcNow, null);
            broker.Add(sound);

            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            // The GuiApplication object comes from the bootstrap context pushed first; the file is
            // deleted once all contexts are pushed.
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestApplication).FullName}, Ixdalin.Tests'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
            // The main server's configuration, as the central server manager hands it to the multisite broker at the log-on.
            var server = Answering.Of<ICentralServerProxyInfo>(new Dictionary<string, Func<object[], object>> { ["get_ServerId"] = a => sound.ServerId });
            // Registers the local broker as the main server's single-site client under the sound's
            // ServerId, so the alarm's MediaResourceId can be looked up in it.
            ServiceProvider.GetObject<IMultisiteClient>("MultisiteObjectBroker").SetMainServerSingleSiteClient(server, new ObjectBrokerClient(broker, null, Guid.Empty));

            // The controller is resolved before the application starts and before the alarm is
            // raised.
            object controller = ServiceProvider.GetObject<object>("AlarmAudioController");
            ServiceProvider.GetObject<TestApplication>().Start();
            var alarm = new Alarm { Id = new InstanceId(Guid.NewGuid(), sound.ServerId), State = AlarmState.New, TriggeringEventTimeUtc = DateTime.UtcNow };
            alarm.Descriptor.MediaResourceId = sound.Id;
            // A new alarm (New, as a server hands one that nobody handles), as the alarm processing hands it on after its filters.
            object processor = ServiceProvider.GetObject<object>("PackageAlarmsProcessor");
            // The processor is resolved as a plain object, so OnAlarm is invoked through
            // reflection with a one-alarm list.
            processor.GetType().GetMethod("OnAlarm").Invoke(processor, new object[] { new List<Vms.Frontend.OpClient.Wcf.Alarms.IAlarmItem> { alarm } });

            // Reads the controller's private audioPlayer field and its non-public CurrentAudio
            // property.
            object player = controller.GetType().GetField("audioPlayer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            PropertyInfo current = player.GetType().GetProperty("CurrentAudio", BindingFlags.Instance | BindingFlags.NonPublic);
            // Polls for up to 100 × 50 ms = 5 s; DoEvents lets work posted to the Windows message
            // loop run while the test waits.
            for (int i = 0; i < 100 && current.GetValue(player) == null; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }

            var audio = (Ixdalin.QuartzLib.Audio)current.GetValue(player);
            Assert.NotNull(audio);
            // The expected 5.0 is the 40000 data bytes divided by 8000 bytes per second.
            Assert.Equal(5.0, audio.Duration);
        }
    }
}
