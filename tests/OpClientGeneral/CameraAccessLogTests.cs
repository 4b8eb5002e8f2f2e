/*
 * Builds the operator client's component wiring from OpClientOnly.config on top of a small
 * bootstrap of test objects. It creates the camera access log controller and raises FormsAdded
 * through FormsApplication. It then shows cameras in a one-pane space and checks what Logbook
 * recorded as text. The bootstrap context is pushed first and the component wiring above it, and
 * the controller is fetched before AddForms raises the event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Shared.LogbookWriter;
using Xunit;

namespace Ixdalin.Tests.OpClientGeneral
{
    /// <summary>The application once its forms are added (243's raises FormsAdded after its UI loader).</summary>
    public class FormsApplication : TestGuiApplication, IGuiApplication
    {
        /// <summary>
        /// Hides the base event with new; within this code it is raised only by AddForms.
        /// </summary>
        public new event EventHandler FormsAdded;
        public void AddForms() => FormsAdded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The servers' logbook writer client (from the log-on's wiring): the camera entries it was given.</summary>
    public class Logbook : ILogbookWriter
    {
        /// <summary>
        /// One shared instance, which the wiring obtains through factory-method Instance, so the
        /// test reads the same Entries the controller writes to.
        /// </summary>
        public static Logbook Instance { get; } = new Logbook();
        public readonly List<string> Entries = new List<string>();
        public void CallupCamera(CameraItem camera) => Entries.Add("call-up " + camera.DisplayName);
        public void CloseCamera(CameraItem camera) => Entries.Add("close " + camera.DisplayName);
        /// <summary>
        /// Only camera call-up and close are recorded; the other logbook calls do nothing.
        /// </summary>
        public void PtzAction(CameraItem camera, string securityContext) { }
        public void RelayOpen(RelayItem relay) { }
        public void RelayClose(RelayItem relay) { }
        public void Logon(Guid serverId, string computerName) { }
        public void ExecuteScript(Guid serverId, Guid scriptletId, string scriptName) { }
        public void SetReferenceImage(CameraItem camera, string text) { }
    }

    /// <summary>The camera logbook entries of the general controller (064) as 243's ComponentWiring (General.xml) makes it.</summary>
    public class CameraAccessLogTests
    {
        [Fact]
        public void ACameraShownInAVisiblePaneIsLoggedAsCalledUpAndTheCameraItReplacesAsClosed()
        {
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(FormsApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='LogbookWriter' type='{typeof(Logbook).FullName}, Ixdalin.Tests' factory-method='Instance'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
            // Fetching the controller makes the container create it, and the returned object is
            // not kept.
            ServiceProvider.GetObject<object>("CameraAccessLogController");
            ServiceProvider.GetObject<FormsApplication>("GuiApplication").AddForms();

            // The content factory answers CameoDisplayable with the displayable itself and
            // DisplayName with its name, the text the log entries print.
            var space = new Space(1, 1, d => Answering.Of<IVideoCameoContent>(new Dictionary<string, Func<object[], object>>
            {
                ["get_CameoDisplayable"] = a => d, ["get_DisplayName"] = a => d.DisplayName,
            }));
            using (var form = new Form())
            {
                form.Controls.Add(space);
                // The form is shown before any camera is set, so the pane is visible when the
                // cameras arrive.
                form.Show();
                // Gate is shown first and Yard then replaces it in the same pane. The expected
                // entries are Gate's call-up, Yard's call-up, then Gate's close.
                space[0].Displayable = CameoServiceTests.Camera("Gate");
                space[0].Displayable = CameoServiceTests.Camera("Yard");
            }

            Assert.Equal(new[] { "call-up Gate", "call-up Yard", "close Gate" }, Logbook.Instance.Entries);
        }
    }
}
