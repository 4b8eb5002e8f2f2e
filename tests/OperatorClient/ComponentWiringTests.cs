using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// The operator client's wiring after the log-on (243's OpClientOnly.config), pushed as GartevoClientApplication
    /// does: an alarm the servers report reaches the client's alarm list on the GUI thread and gets selected.
    /// </summary>
    public class ComponentWiringTests
    {
        [Fact]
        public void AnAlarmFromTheServersReachesTheAlarmListAndIsSelected()
        {
            // The log-on is refused (licence), so a started test application stands in for "GuiApplication".
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestApplication).FullName}, Ixdalin.Tests'/></objects>");
            // The client-only configuration as the entry point adds it (read here without adding it for the other tests).
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("PostAuthentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);

            object connector = ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
            var service = ServiceProvider.GetObject<IAlarmService>();
            var guiThread = Thread.CurrentThread;
            Thread listedOn = null;
            service.Alarm += a => listedOn = Thread.CurrentThread;
            var alarm = new Alarm { Id = new InstanceId(Guid.NewGuid(), Guid.NewGuid()), State = AlarmState.New, TriggeringEventTimeUtc = DateTime.UtcNow };

            // What the connector hands on from a server's pull client.
            connector.GetType().GetMethod("OnAlarmRaised", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(connector, new object[] { new List<Vms.Frontend.OpClient.Wcf.Alarms.IAlarmItem> { alarm } });
            for (int i = 0; i < 100 && service.AlarmCount == 0; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }

            Assert.Same(alarm, service.GetAlarm(alarm.Id));
            Assert.Same(guiThread, listedOn);
            Assert.Same(alarm, ServiceProvider.GetObject<IAlarmSelectionProvider>().FocusedAlarm);
        }
    }
}
