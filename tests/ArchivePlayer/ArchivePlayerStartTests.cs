using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.ObjectRepository;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.ArchivePlayer
{
    /// <summary>
    /// The archive player (050) as its entry point wires it: its own configuration names the Bootstrap wiring (the
    /// application) and the Authentication wiring (the object broker on a local file storage).
    /// </summary>
    public class ArchivePlayerStartTests
    {
        private static StackedApplicationContextProvider PushPlayerWiring(params string[] phases)
        {
            GartevoConfigurationManager.AddConfiguration(@"..\AppData\Client\OpClient\ApplicationWiring\NvrArchivePlayer\NvrArchivePlayerOnly.config");
            var section = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            foreach (string phase in phases)
            {
                provider.PushContext(section.ObjectDefinitions(phase, Condition.Allways));
            }

            return provider;
        }

        /// <summary>
        /// The licence dialog is the player's log-on: the licence source refuses, so the dialog says so, the start
        /// ends there and no session begins.
        /// </summary>
        [Fact]
        public void TheLicenceDialogRefusesAndThePlayerEndsBeforeItsSessionStarts()
        {
            var captions = new List<string>();
            IApplication application = null;
            var thread = new Thread(() =>
            {
                var provider = PushPlayerWiring("Bootstrap");
                application = ServiceProvider.GetObject<IGuiApplication>();
                provider.PushContext(GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef").ObjectDefinitions("Authentication", Condition.Allways));
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in new List<Form>(System.Windows.Forms.Application.OpenForms.Cast<Form>()))
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                application.Start();
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000));

            Assert.Equal("Archive Player", application.Name);
            Assert.Contains("Archive Player licence", captions);
            Assert.Equal(ApplicationStatus.Stopped, application.Status);
            Assert.Equal(UIState.None, UIStatemachine.Instance.State);
        }

        /// <summary>
        /// The object broker of the Authentication wiring stores what is committed in its local file storage, and
        /// the wiring hands out that one broker.
        /// </summary>
        [Fact]
        public void TheWiredObjectBrokerKeepsCommittedObjects()
        {
            TypeManager.RegisterPackage(typeof(RepositoryTestPackage));
            PushPlayerWiring("Bootstrap", "Authentication");

            var broker = ServiceProvider.GetObject<ObjectBroker>("ObjectBroker");
            broker.Add(new RepositoryTestItem { Name = "archive", Number = 50 });
            broker.Transaction.Commit();

            var names = new List<string>();
            using (broker.Transaction.Begin())
            {
                foreach (RepositoryTestItem item in ServiceProvider.GetObject<ObjectBroker>("ObjectBroker")[typeof(RepositoryTestItem)])
                {
                    names.Add(item.Name);
                }
            }

            Assert.Equal(new[] { "archive" }, names);
        }

        /// <summary>
        /// After the log-on (behind the licence) the player's wired loader, called as the application does when it is
        /// ready to add its forms, gives monitor 1 a full-screen form of the player's layout "Control" with its toolbar.
        /// </summary>
        [Fact]
        public void ThePlayersLoaderGivesMonitorOneAFullScreenFormOfItsControlLayout()
        {
            PushPlayerWiring("Bootstrap", "Authentication", "ComponentWiring");
            var application = (GuiApplication)ServiceProvider.GetObject<IGuiApplication>();
            try
            {
                typeof(GuiApplication).GetMethod("OnReadyToAddForms", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(application, null);
                using (Form form = ((IGuiApplication)application).Forms().Single())
                {
                    form.Show();
                    System.Windows.Forms.Application.DoEvents();
                    OperatorClient.ApplicationUITests.Screenshot("archive-player");

                    Assert.Equal("Archive Player - Control", form.Text);
                    Assert.Equal(Screen.PrimaryScreen.Bounds, form.Bounds);
                    Assert.Equal(new[] { "TabControl", "Toolbar" }, form.Controls.Cast<Control>().Select(c => c.GetType().Name).OrderBy(n => n));
                }
            }
            finally
            {
                OperatorClient.UserOptionsRestartTests.Unhook(application);
            }
        }
    }
}
