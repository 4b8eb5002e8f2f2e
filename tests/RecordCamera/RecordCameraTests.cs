/*
 * Tests manual recording of a live pane's camera through the record tool and through a pane's own
 * record button. The cameo space's pane factory wraps each displayable in a live video content;
 * the space is registered with CameoService for each fact and unregistered, with the selection
 * cleared, in Dispose. Wire pushes a bootstrap context holding the test GUI application and
 * LogOn's permissions and central server manager, optionally above the Authentication definitions,
 * then the ComponentWiring definitions; it makes the record tool and adds a Recorder to
 * RecordingDeviceMgr. Recorder remembers the camera it was last told to record, so the facts poll
 * its field to see what the tool started or stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace;
using Ixdalin.Vms.Client.OpClient.RecordingService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.UserService;
using Xunit;

namespace Ixdalin.Tests.RecordCamera
{
    /// <summary>The servers' device state clients as one (what the central server manager hands out).</summary>
    public interface IMultisiteDeviceStateClient : IMultisiteClient, IDeviceStateServiceClient { }

    /// <summary>What the log-on's wiring gives: the operator's permissions and the servers' clients.</summary>
    public static class LogOn
    {
        /// <summary>
        /// Only ManualAlarmRecording is answered, with true; every read of the property builds a
        /// new object.
        /// </summary>
        public static IUserPermissions UserPermissions =>
            Answering.Of<IUserPermissions>(new Dictionary<string, Func<object[], object>> { ["ManualAlarmRecording"] = a => true });

        /// <summary>
        /// GetMultisiteClient returns an object with no answers that implements both client
        /// interfaces, which is why IMultisiteDeviceStateClient joins them.
        /// </summary>
        public static ICentralServerManager CentralServerManager =>
            Answering.Of<ICentralServerManager>(new Dictionary<string, Func<object[], object>>
            {
                ["GetMultisiteClient"] = a => Answering.Of<IMultisiteDeviceStateClient>(new Dictionary<string, Func<object[], object>>()),
            });
    }

    /// <summary>A recorder of every camera.</summary>
    internal class Recorder : IRecordingDevice
    {
        /// <summary>
        /// Volatile so the polling loops in the facts see the latest value written by whichever
        /// thread calls StartRecording or StopRecording.
        /// </summary>
        public volatile ICamera Recording;
        public bool WorksWith(ICamera camera) => true;
        public bool StartRecording(ICamera camera) { Recording = camera; return true; }
        public bool StopRecording(ICamera camera) { Recording = null; return true; }
        /// <summary>
        /// A reference comparison: manual recording is on only for the camera last started and not
        /// yet stopped.
        /// </summary>
        public bool IsManualRecordingOn(ICamera camera) => Recording == camera;
    }

    /// <summary>Manual recording of a live pane's camera (076) as 243's ComponentWiring (RecordCamera.xml) makes it.</summary>
    public class RecordCameraTests : IDisposable
    {
        private readonly Space space = new Space(2, 1, d => Answering.Of<ILiveVideoCameoContent>(
            new Dictionary<string, Func<object[], object>> { ["get_CameoDisplayable"] = a => d }));

        /// <summary>
        /// xUnit makes a new instance per fact, so each fact registers the space afresh and Dispose
        /// removes it.
        /// </summary>
        public RecordCameraTests() => CameoService.RegisterCameoSpace(space, 1);

        public void Dispose()
        {
            // The selection is cleared before unregistering, so no pane of this space stays
            // selected for the next fact.
            CameoService.SelectedCameo = null;
            CameoService.UnregisterCameoSpace(space);
        }

        [Fact]
        public void TheRecordToolStartsAndStopsAManualRecordingOfTheSelectedPanesCamera()
        {
            var recorder = new Recorder();
            HostApplication.Api.Tool tool = Wire(recorder, false);
            space[0].Displayable = CameoServiceTests.Camera("Gate");
            space[1].Displayable = CameoServiceTests.Camera("Yard");
            CameoService.SelectedCameo = space[1];
            // Pane 1 is selected and nothing records yet, so its recording tool is Stopped and the
            // record tool is enabled but unchecked.
            Assert.Equal(CameoToolState.Stopped, space[1].RecordingTool.State);
            Assert.True(tool.IsEnabled);
            Assert.False(tool.IsChecked);

            tool.Execute();
            // Recording starts asynchronously; the loop polls up to 100 times every 20 ms, about
            // two seconds.
            for (int i = 0; i < 100 && recorder.Recording == null; i++) Thread.Sleep(20);
            // The camera recorded is Yard, the one in the selected pane 1, not Gate in pane 0.
            Assert.Same(space[1].Displayable.Extract<ICamera>(), recorder.Recording);
            Assert.True(tool.IsChecked);

            // A second Execute stops the recording, which clears the recorder's field through
            // StopRecording.
            tool.Execute();
            for (int i = 0; i < 100 && recorder.Recording != null; i++) Thread.Sleep(20);
            Assert.Null(recorder.Recording);
        }

        /// <summary>
        /// The record button of a pane of the wiring's image panes (056) that is not the selected pane records the camera
        /// of the pane clicked, not the selected pane's.
        /// </summary>
        [Fact]
        public void ThePaneRecordButtonRecordsTheClickedPanesCameraNotTheSelectedPanes()
        {
            var recorder = new Recorder();
            Wire(recorder, true);
            // The panel comes from the wiring's CameoSpaceControlFactory and is disposed at the
            // end of the block.
            using (var panes = (CameoSpacePanel)ServiceProvider.GetObject<HostApplication.Api.IControlFactory>("CameoSpaceControlFactory").Create(2))
            {
                panes.GetCameo(0).Displayable = CameoServiceTests.Camera("Gate");
                panes.GetCameo(1).Displayable = CameoServiceTests.Camera("Yard");
                CameoService.SelectedCameo = panes.GetCameo(1);

                // Pane 0's own button is clicked while pane 1 (Yard) is selected, so the recorder
                // has to receive Gate.
                panes.GetCameo(0).RecordingTool.OnClick();
                for (int i = 0; i < 100 && recorder.Recording == null; i++) Thread.Sleep(20);
                // The null-conditional makes a recording that never started fail the comparison
                // instead of throwing.
                Assert.Equal("Gate", recorder.Recording?.DisplayName);
            }
        }

        /// <summary>
        /// Pushes the log-on's objects and 243's ComponentWiring (after its Authentication phase, which the image panes'
        /// live content needs, where asked), makes the record tool and adds the recorder to the recording devices.
        /// </summary>
        private static HostApplication.Api.Tool Wire(Recorder recorder, bool authentication)
        {
            // A fresh GUID in the name keeps each call's bootstrap file separate.
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='UserPermissions' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='UserPermissions'/>"
                + $"<object id='CentralServerManager' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='CentralServerManager'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            if (authentication)
            {
                // Pushed first when asked, so the Authentication definitions lie beneath both the
                // bootstrap and the ComponentWiring contexts.
                provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            }
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            // The file is no longer needed once its context has been pushed.
            File.Delete(bootstrap);

            // The tool is made only after all contexts are pushed, so its factory comes from the
            // ComponentWiring context.
            HostApplication.Api.Tool tool = ServiceProvider.GetObject<IToolFactory>("RecordCameraToolFactory").MakeTool("RecordCameraTool");
            // Adding the recorder to the wired manager's components is how the tool's start and
            // stop calls reach it.
            ServiceProvider.GetObject<RecordingDeviceMgr>("RecordingDeviceMgr").Components.Add(recorder);
            return tool;
        }
    }
}
