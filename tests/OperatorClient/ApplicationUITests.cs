using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>The GUI application of the log-on (the licence refuses a real one), keeping the forms added to it.</summary>
    public class FormsApplication : TestGuiApplication, IGuiApplication
    {
        private readonly List<Form> forms = new List<Form>();

        public new ReadOnlyCollection<Form> Forms() => forms.AsReadOnly();

        public new void AddForm(Form newForm) => forms.Add(newForm);
    }

    /// <summary>
    /// The operator's forms after a log-on (243's ApplicationUI.xml): the wired loader gives the control monitor a
    /// full-screen form of the layout the user's monitor setup names, holding the controls the plug-ins' factories make.
    /// </summary>
    public class ApplicationUITests : IDisposable
    {
        private readonly StorageManager storage = new StorageManager(new FileStorage());

        public void Dispose()
        {
            LogOnObjects.Configuration = null;
            LogOnObjects.AlarmDisplay = true;
            storage.Dispose();
        }

        /// <summary>A run with IXDALIN_SHOT set saves a screenshot of the (Xvfb) screen, once drawn, as that file.</summary>
        internal static void Screenshot(string name)
        {
            string shot = Environment.GetEnvironmentVariable("IXDALIN_SHOT");
            if (shot != null)
            {
                for (int i = 0; i < 20; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                Process.Start("import", $"-window root {shot}-{name}.png").WaitForExit();
            }
        }

        /// <summary>
        /// 243's wiring pushed as the application does after a log-on, on a configuration with the user group's monitor
        /// setup as the configuration client makes it; the objects made as OperatorClientApplication.Authenticated does,
        /// then its forms loaded as its OnReadyToAddForms does. Gives the control monitor's form and the alarm connector.
        /// </summary>
        private Form LoadForms(out object connector)
        {
            RegisterCorePackages.Register();
            storage.Open(string.Empty);
            var configuration = new ObjectBroker(storage);
            configuration.Transaction.Begin();
            var monitorSetup = new MonitorSetupDataObject();
            Helper.SetDefaultLayout(monitorSetup);
            configuration.Add(monitorSetup);
            LogOnObjects.Configuration = configuration;
            LogOnObjects.MonitorSetupId = monitorSetup.DataObjectId;
            LogOnObjects.Push<FormsApplication>();

            connector = ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
            ServiceProvider.GetObject<object>("AlarmListController");
            ServiceProvider.GetObject<object>("AlarmListAlarmTabController");
            ServiceProvider.GetObject<IApplicationUILoader>("ApplicationUILoader").Load();
            return ((FormsApplication)ServiceProvider.GetObject<IGuiApplication>("GuiApplication")).Forms().Single();
        }

        private static Dictionary<string, string> PaneControls(Form form) =>
            AlarmListWiringTests.All(form).Where(c => c.Parent is Infragistics.Win.UltraWinDock.DockableWindow).ToDictionary(c => c.Name, c => c.GetType().Name);

        [Fact]
        public void TheControlMonitorsFormHoldsTheAlarmListAndMapDisplayOfThePlugIns()
        {
            using (Form form = LoadForms(out object connector))
            {
                form.Show();
                ServiceProvider.GetObject<FormsApplication>().Start();
                LogOnObjects.Raise(connector, AlarmState.New, null);
                var grid = AlarmListWiringTests.All(form).OfType<DataGridView>().Single();
                AlarmListWiringTests.Pump(() => grid.Rows.Count > 0);
                Screenshot("operator-client");

                Assert.Equal("OperatorClient - Control", form.Text);
                Assert.Equal(Screen.PrimaryScreen.Bounds, form.Bounds);
                Assert.Equal(new Dictionary<string, string> { ["MapDisplay"] = "OptionalMapContentDisplay", ["AlarmList"] = "AlarmList" }, PaneControls(form));
                Assert.Contains(grid, AlarmListWiringTests.All(ServiceProvider.GetObject<IControlFactory>("AlarmListControlFactory").Create(null)));
                Assert.Contains("Door", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)));
            }
        }

        /// <summary>A user without the alarm display permission gets the form without the alarm list (its factory refuses).</summary>
        [Fact]
        public void WithoutTheAlarmDisplayPermissionTheFormOpensWithoutTheAlarmList()
        {
            LogOnObjects.AlarmDisplay = false;
            using (Form form = LoadForms(out _))
            {
                form.Show();
                Assert.Equal(new Dictionary<string, string> { ["MapDisplay"] = "OptionalMapContentDisplay" }, PaneControls(form));
            }
        }
    }
}
