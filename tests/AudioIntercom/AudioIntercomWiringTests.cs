/*
 * Builds the intercom the way a log-on would and checks what a user without the intercom
 * permission ends up with. A temporary XML file defines the log-on objects, using this class's
 * static Permissions and Options members as factory methods. It is pushed as a context, and the
 * ComponentWiring definitions from the operator client's configuration go on top. With a pane
 * selected and an intercom button enabled, the intercom controller is resolved and the application
 * started. Afterwards the button must be off and the audio service must report audio disabled for
 * the pane.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Tests.DeviceApi;
using Ixdalin.Vms.Client.OpClient.Audio.AudioController;
using Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Xunit;

namespace Ixdalin.Tests.AudioIntercom
{
    /// <summary>The audio intercom (051) as 243's ComponentWiring (AudioIntercom.xml) makes it after a log-on.</summary>
    public class AudioIntercomWiringTests
    {
        /// <summary>
        /// The log-on XML names this member with factory-method='Permissions'; its answer of false
        /// for AudioIntercom is what leaves the user without the intercom permission.
        /// </summary>
        public static object Permissions => Answers<Vms.Shared.UserService.IUserPermissions>.With(new Dictionary<string, object> { { "AudioIntercom", false } });

        /// <summary>
        /// The log-on XML names this member with factory-method='Options'; it answers false for
        /// AudioIntercomUseFullDuplex.
        /// </summary>
        public static object Options => Answers<Vms.Client.OpClient.UserOptions.IUserOptions>.With(new Dictionary<string, object> { { "AudioIntercomUseFullDuplex", false } });

        /// <summary>
        /// Gives the assembly-qualified name for the XML's type attributes, e.g.
        /// "Ixdalin.Tests.AudioIntercom.AudioIntercomWiringTests, Ixdalin.Tests"; it is correct
        /// only for types compiled into the Ixdalin.Tests assembly.
        /// </summary>
        private static string Type<T>() => typeof(T).FullName + ", Ixdalin.Tests";

        [Fact]
        public void AUserWithoutTheIntercomPermissionGetsTheIntercomButtonSwitchedOff()
        {
            // A GUID in the file name keeps repeated or parallel runs from sharing the file.
            string logOn = Path.Combine(Path.GetTempPath(), "logon-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(logOn, "<objects>" +
                $"<object id='GuiApplication' type='{Type<TestApplication>()}'/>" +
                $"<object id='PermissionGroupProvider' type='{Type<LogOn>()}' factory-method='Instance'/>" +
                $"<object id='UserPermissions' type='{Type<AudioIntercomWiringTests>()}' factory-method='Permissions'/>" +
                $"<object id='UserOptions' type='{Type<AudioIntercomWiringTests>()}' factory-method='Options'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { logOn });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(logOn);

            var pane = new Pane();
            CameoService.SelectedCameo = pane;
            using (var button = new IntercomControl())
            {
                // The button is switched on first, so a later False can only come from the
                // controller turning it off.
                button.Enabled = true;
                // The result is discarded; the call is made for the controller it creates, which
                // happens before Start is called.
                ServiceProvider.GetObject<object>("IntercomToolController");
                ((TestApplication)ServiceProvider.GetObject<HostApplication.ApiHost.IApplication>("GuiApplication")).Start();
                // Processes the pending Windows Forms messages, so work that Start posts to the UI
                // thread is done before the asserts.
                Application.DoEvents();

                // Without the permission the button goes off and is never joined to the intercom (so talking cannot start); no
                // microphone or speaker is reachable either (the Video API's device layer is a stand-in).
                Assert.False(button.Enabled);
                Assert.False(ServiceProvider.GetObject<IAudioService>("AudioService").IsAudioEnabled(pane));
            }
            // CameoService.SelectedCameo is static, so it is cleared to keep this pane out of
            // other tests.
            CameoService.SelectedCameo = null;
        }
    }
}
