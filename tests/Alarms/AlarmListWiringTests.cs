/*
 * Starts the central server from its wiring XML with only the alarm list running, over a temporary
 * file-backed object repository. It then adds one alarm and checks three things: the listener is
 * notified, the alarm can be looked up by id, and clearing removes it. The process-wide repository
 * access is replaced by a proxy over the test broker before the wiring is pushed, and it is
 * restored only after shutdown. The order is fixed: open storage, override access, push wiring,
 * init, startup, test, shutdown, restore.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Tests.EventServices;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventObjects;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>
    /// The server's alarm list (182) as P1's wiring builds and starts it (the coordinator cut to the list): an alarm
    /// added to it reaches the provider's listeners as Active and is served by id; cleared, it leaves the list.
    /// </summary>
    public class AlarmListWiringTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp path, so runs do not share a repository file. The
        /// edited wiring is saved beside it as file + ".xml", and Dispose deletes both.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "alarms182_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
            File.Delete(file + ".xml");
        }

        [Fact]
        public void AnAlarmAddedToTheWiredListReachesItsListenersAndIsClearedFromIt()
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    // The VCS package types are registered with the repository type system before
                    // any wired service reads from the broker.
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                    // Kept so the finally block can put the process-wide access back; otherwise
                    // later code would still reach this test's broker after it is disposed.
                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new AmgServerComponentTests.Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Rewrites the StartCoordinator's constructor argument so only "AlarmList" is
                    // initialised and started; the rest of the wiring is saved unchanged.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg").SetAttributeValue("value", "AlarmList");
                    wiring.Save(file + ".xml");
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        var provider = ServiceProvider.GetObject<IAlarmProvider>("AlarmList");
                        IAlarm received = null;
                        provider.Alarm += a => received = a;
                        var triggeringEvent = new Event(Guid.NewGuid(), Guid.NewGuid(), "MotionDetectedEventId", "MotionDetected", "Motion", DateTime.UtcNow, new Camera());
                        // Alarm's constructor is non-public, so it is called through reflection
                        // with a null first argument and the motion event as the triggering event.
                        var alarm = (Alarm)Activator.CreateInstance(typeof(Alarm), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null, triggeringEvent }, null);

                        ((IAlarmList)provider).Add(alarm);

                        Assert.Same(alarm, received);
                        Assert.Equal(AlarmState.Active, received.State);
                        Assert.Same(alarm, provider[alarm.Id]);
                        // Clearing goes through the same provider cast to
                        // IAlarmStateChangeService. After Success the id lookup returns null,
                        // while the instance the listener captured reports Cleared.
                        Assert.Equal(ChangeStateResult.Success, ((IAlarmStateChangeService)provider).TryChangeState(alarm, AlarmState.Cleared));
                        Assert.Null(provider[alarm.Id]);
                        Assert.Equal(AlarmState.Cleared, received.State);
                    }
                    finally
                    {
                        // Shutdown runs before the access is restored, so services stopping here
                        // still see the test broker.
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
