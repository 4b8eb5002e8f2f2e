/*
 * Drives the recording settings page end to end. Run builds the configuration: one schedule,
 * quality profiles Q1 and Q2, a live-only encoder whose camera Gate is on Q1 and set Standard, and
 * a spare set Night on Q2. The test then activates the page through reflection and checks the All
 * selection and the cameras tab. It writes Q2 and Night into Gate's grid cells and fires the
 * view's after-update handler for each. After it accepts, the check callback reads the saved
 * broker and expects both values on Gate.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.ConfigClientExtensions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>
    /// The recording settings page (120) as P4 loads it (its extension in a plug-in list, P4's Bootstrap objects): on a
    /// configuration with a live-only encoder's camera, the page opens on its All tab listing the camera; a new quality
    /// and scheduled setting chosen in the grid are saved into the camera.
    /// </summary>
    public class RecordingPageTests
    {
        [Fact]
        public void The_all_tab_lists_the_camera_and_its_new_quality_and_scheduled_setting_are_saved()
        {
            Sta.Run(() => Run(page =>
            {
                // OnActivate is non-public, so Invoke reaches it by reflection; the page is passed
                // as its own argument to match the single ConfigurationControl parameter the
                // lookup asks for.
                Invoke(page, "OnActivate", page);
                var tabs = ControlTree.Descendants(page).OfType<UltraTabControl>().Single();
                Assert.Equal(CameraPageSelection.All, ControlTree.Descendants(page).OfType<Infragistics.Win.UltraWinEditors.UltraOptionSet>().Single().Value);
                Assert.Equal("cameras", tabs.ActiveTab.Key);
                // First is used because the active tab page may hold more than one grid, and the
                // cameras grid must come first in ControlTree's order.
                UltraGrid grid = ControlTree.Descendants(tabs.ActiveTab.TabPage).OfType<UltraGrid>().First();
                // Run adds only the camera Gate, so the grid must show exactly one row.
                UltraGridRow gate = grid.Rows.Cast<UltraGridRow>().Single();
                Assert.Equal("Gate", gate.Cells["Camera"].Text);
                // The page's grids are clicked into edit mode (GridHelper.Init(grid, false) left them read-only before).
                Assert.Equal(Infragistics.Win.DefaultableBoolean.True, grid.DisplayLayout.Override.AllowUpdate);

                // The drop-down values put into the row's cells, then the view's after-update handler called as the grid calls it.
                var view = tabs.ActiveTab.TabPage.Controls[0];
                // The handler is private. If it is renamed, GetMethod returns null and the Invoke
                // calls below throw.
                MethodInfo afterUpdate = view.GetType().GetMethod("OnCamerasAfterCellUpdate", BindingFlags.NonPublic | BindingFlags.Instance);
                UltraGridCell quality = gate.Cells["DefaultQuality"];
                // The value must be the very QualityData object held by the column's value list,
                // so it is picked from the list's items by DisplayName. Single fails if Q2 is
                // missing or listed twice.
                quality.Value = quality.Column.ValueList.ValueListItems.Cast<Infragistics.Win.ValueListItem>().Select(i => i.DataValue).OfType<QualityData>().Single(q => q.DisplayName == "Q2");
                // Called directly with the grid as sender and a CellEventArgs for the edited cell,
                // the arguments the grid passes after an edit.
                afterUpdate.Invoke(view, new object[] { grid, new CellEventArgs(quality) });
                UltraGridCell setting = gate.Cells["ScheduledSetting"];
                setting.Value = setting.Column.ValueList.ValueListItems.Cast<Infragistics.Win.ValueListItem>().Select(i => i.DataValue).OfType<ScheduledSettingData>().Single(s => s.DisplayName == "Night");
                afterUpdate.Invoke(view, new object[] { grid, new CellEventArgs(setting) });
                // The check callback reads only what is saved after this call.
                Invoke(page, "OnAccept");
            }, saved =>
            {
                var camera = saved[typeof(VcsCameraDataObject)].Cast<VcsCameraDataObject>().Single();
                Assert.Equal("Q2", camera.Stream1Quality.QualityProxy.DisplayName);
                Assert.Equal("Night", camera.ScheduledRecordingSet.DisplayName);
            }));
        }

        /// <summary>
        /// Looks up a non-public instance method on ConfigurationControl with one
        /// ConfigurationControl parameter per argument. Invoke(page, "OnAccept") finds a
        /// parameterless OnAccept, and Invoke(page, "OnActivate", page) finds
        /// OnActivate(ConfigurationControl).
        /// </summary>
        private static void Invoke(object target, string method, params object[] args)
        {
            typeof(ConfigurationControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => typeof(ConfigurationControl)).ToArray(), null)
                .Invoke(target, args);
        }

        /// <summary>
        /// Links the quality and its proxy both ways: the proxy lists the quality and the quality
        /// points back at the proxy. Run's camera takes q1.Qualities.First(), and the check reads
        /// the name back through QualityProxy.
        /// </summary>
        private static RecordingQualityProxyDataObject Profile(ObjectBroker broker, string name)
        {
            var quality = new RecordingQualityDataObject { DisplayName = name };
            broker.Add(quality);
            var proxy = new RecordingQualityProxyDataObject();
            broker.Add(proxy);
            proxy.DisplayName = name;
            proxy.Qualities.Add(quality);
            quality.QualityProxy = proxy;
            return proxy;
        }

        /// <summary>
        /// Holds one VipX plan that records stream 1 on the given schedule at the given quality
        /// proxy.
        /// </summary>
        private static VcsRecordingSetDataObject Set(ObjectBroker broker, string name, RecordingScheduleDataObject schedule, RecordingQualityProxyDataObject quality)
        {
            var set = new VcsRecordingSetDataObject(name);
            broker.Add(set);
            set.Settings.Add(new VcsRecordingPlanDataObject(ChipSet.VipX, schedule) { Recording = RecordingEnum.On, RecordingStream = RecordingStreamEnum.Stream1, RecordingQualityProxy = quality });
            return set;
        }

        private static void Run(Action<ConfigurationControl> act, Action<ObjectBroker> check)
        {
            // P4's Bootstrap objects the page resolves.
            string[] ids = { "GuiApplication", "CommandMgr", "RrasConfigurationCommand", "LatestBroker", "FilterFactory", "FilterTextBoxRecentList", "DomeProtocolProvider", "DomeProtocolProviderOnvif", "OnvifVideoProfilesDataCache",
                "RcppConnectionManagerFactory", "CapabilitiesReaderEncoder", "ModernInWinPTZController", "VisualizationDataProvider", "VisualContentController", "VisualContentProvider" };
            // The assembly file and control class name select the page to load; ids are the
            // Bootstrap entries it is wired with.
            ExtensionPage.Run("Ixdalin.Vms.Config.RecordingSettings.dll", "RecordingSettingConfigControl", ids, broker =>
            {
                var schedule = new RecordingScheduleDataObject { DisplayName = "Day", DisplayColor = System.Drawing.Color.Yellow };
                broker.Add(schedule);
                RecordingQualityProxyDataObject q1 = Profile(broker, "Q1"), q2 = Profile(broker, "Q2");
                var liveOnly = new LiveOnlyStructureDataObject { DisplayName = "Encoders/Decoders" };
                broker.Add(liveOnly);
                var encoder = new VcsEncoderDeviceDataObject { DisplayName = "Enc", EncoderFamily = ChipSet.VipX };
                broker.Add(encoder);
                liveOnly.AddLiveOnlyDevice(encoder);
                // Gate starts on Q1 and Standard, so Q2 and Night in the check can only come from
                // the edit.
                var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate", Stream1Quality = q1.Qualities.First() };
                broker.Add(camera);
                camera.ScheduledRecordingSet = Set(broker, "Standard", schedule, q1);
                // Night is assigned to no camera; it only has to be offered in the grid's
                // drop-down.
                Set(broker, "Night", schedule, q2);
            }, (page, broker) => act(page), check);
        }
    }
}
