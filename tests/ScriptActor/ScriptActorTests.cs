/*
 * Checks end to end that a motion event from a fake device runs a compiled script method. The
 * constructor pushes the wiring file as the service-provider context and stores a schedule, an
 * event script and a MotionEvent setting that references the script's scriptlet in a fresh
 * file-backed repository, then persists them. The test attaches a device to the event manager,
 * loads the device index from the broker, prepares the script actor and forwards raised events to
 * the index. The script writes its result to a temp file, which the test polls for and then
 * compares.
 */
using System;
using System.IO;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.EventActors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ScriptActor
{
    /// <summary>
    /// The script actor (181) as P1's wiring (Wiring\CentralServer.xml) builds it, on the server's own SDK API (189's
    /// LocalServerApi), under the wiring's event/action engine: the configuration's event script is compiled when the
    /// engine starts, and an event whose setting names a scriptlet runs that script method with the event's data.
    /// </summary>
    public class ScriptActorTests : IDisposable
    {
        /// <summary>
        /// {0} is replaced with the output path before storing, and the doubled quotes form one
        /// quote inside this verbatim string. The script writes the event type, device id, device
        /// name and whether the API has a device manager, joined by bars, so a single file read
        /// checks all four.
        /// </summary>
        private const string Code = @"using System.IO;
using Ixdalin.Vms.SDK;
public class ServerScript
{
    private readonly IServerApi api;
    public ServerScript(IServerApi api) { this.api = api; }
    public void OnMotion(EventData e) { File.WriteAllText(@""{0}"", e.Type + ""|"" + e.Device.Id + ""|"" + e.DeviceName + ""|"" + (api.DeviceManager != null)); }
}";

        /// <summary>
        /// A unique name per test instance keeps runs from sharing a repository file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "scripts-" + Guid.NewGuid() + ".gartevo");
        private readonly string output = Path.Combine(Path.GetTempPath(), "script-" + Guid.NewGuid() + ".txt");
        private readonly StorageManager storage;
        private readonly ObjectBroker broker;

        public ScriptActorTests()
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup()
                .PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            // Registers the repository's object packages before any storage is opened or objects
            // are added.
            RegisterCorePackages.Register();
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            // All objects go into one transaction and are stored only when Persist is called.
            broker.Transaction.Begin();
            var schedule = new ScheduleDataObject { DisplayName = "Always" };
            broker.Add(schedule);
            // The substituted path makes the compiled script write exactly where the test later
            // reads.
            var script = new ScriptObject { ScriptName = "Server script", ScriptType = ScriptType.Event, ScriptCode = Code.Replace("{0}", output) };
            script.ReferencedAssemblies.Add("System.dll");
            script.ReferencedAssemblies.Add("Ixdalin.Vms.SDK.Internal.dll");
            // ScriptletClass names the class inside the script and DisplayName the method to run,
            // matching ServerScript.OnMotion in Code.
            var scriptlet = new ScriptletObject { ScriptletClass = "ServerScript", DisplayName = "OnMotion" };
            script.Scriptlets.Add(scriptlet);
            broker.Add(script);
            // Ties MotionEvent to the scriptlet through its default setting, under the schedule
            // added above.
            broker.Add(new EventStateConditionDataObject
            {
                EventType = new EventTypeDataObject { MemberName = "MotionEvent" },
                DefaultEventSetting = new EventSettingItem { ScriptSchedule = schedule, ReferencedScriptlet = scriptlet }
            });
            broker.Transaction.Persist();
        }

        public void Dispose()
        {
            // The broker is disposed before the storage it wraps, and then both temp files are
            // removed.
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
            File.Delete(output);
        }

        [Fact]
        public void AnEventRunsTheScriptletMethodOfItsSettingWithTheEventsDevice()
        {
            var camera = new MotionDevice(Guid.NewGuid());
            var manager = ServiceProvider.GetObject<EventManager>("EventManager");
            manager.AddDevice(camera);
            var index = ServiceProvider.GetObject<DeviceIndex>("DeviceIndex");
            index.InitializeModule();
            index.Load(broker, new EventActors.Schedules());
            // The actor is prepared before the event handler is attached, so the first event finds
            // the script ready.
            ServiceProvider.GetObject<IEventActor>("ScriptActor").PrepareForPerformingActions();
            // Subscribed last, so the event fired below is the first one the index handles.
            manager.EventRaised += index.Perform;

            camera.Sink.Fire(camera, new LogContainer(DateTime.UtcNow));

            // Waits for at most 100 tries of 100 ms, about ten seconds, for the script to create
            // the file.
            for (int i = 0; i < 100 && !File.Exists(output); i++)
            {
                Thread.Sleep(100);
            }

            // The file can exist before the script has finished writing it, so the test pauses
            // once more before reading.
            Thread.Sleep(100);
            // The device name Camera comes from MotionDevice, and True shows that the script got a
            // server API whose DeviceManager is set.
            Assert.Equal("MotionEvent|" + camera.Id + "|Camera|True", File.ReadAllText(output));
        }
    }
}
