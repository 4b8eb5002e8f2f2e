using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.ConfigClientExtensions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.AlarmConfiguration
{
    /// <summary>
    /// The events page (090) as P4 loads it (its extension in a plug-in list, loaded by the host's plug-in loader): on a
    /// configuration with a camera motion event, the event's node lists the cameras; an alarm schedule chosen for one
    /// camera is saved into its event mapping with an alarm setting, which the server's event engine reads. The event tree
    /// groups the events by P4's event manager (the device types the configuration's event types name).
    /// </summary>
    public class EventPageTests
    {
        [Fact]
        public void The_motion_event_lists_the_cameras_and_an_alarm_schedule_chosen_for_one_is_saved_into_its_mapping()
        {
            Sta.Run(() => Run((page, broker) =>
            {
                Invoke(page, "OnActivate", page);
                var tree = ControlTree.Descendants(page).OfType<UltraTree>().Single(t => t.Name == "ultraTreeEvents");
                UltraTreeNode motion = All(tree.Nodes).Single(n => n.Text == "Motion");
                motion.Selected = true;
                var grid = ControlTree.Descendants(page).OfType<UltraGrid>().Single(g => g.Name == "eventGrid");
                var rows = grid.Rows.Cast<UltraGridRow>().ToList();
                Assert.Equal(new[] { "Entrance", "Gate" }, rows.Select(r => r.Cells["DeviceName"].Text).OrderBy(n => n));
                Assert.All(rows, r => Assert.Equal("Never", r.Cells["AlarmSchedule"].Text));

                // The Gate row's alarm schedule cell put in edit mode and the drop-down's Always entry picked, as a user does
                // (the grid's binding context made first, as P4 has it by then: Mono makes it on first use and ends the edit).
                UltraGridRow gate = rows.Single(r => r.Cells["DeviceName"].Text == "Gate");
                UltraGridCell cell = gate.Cells["AlarmSchedule"];
                Assert.NotNull(grid.BindingContext);
                grid.ActiveCell = cell;
                grid.PerformAction(UltraGridAction.EnterEditMode);
                var combo = ControlTree.Descendants(grid).OfType<ComboBox>().Single(c => c.Visible);
                combo.SelectedItem = combo.Items.Cast<ValueListItem>().Single(i => ((EventScheduleData)i.DataValue).Order == EventScheduleOrderEnum.AlwaysFirst);
                Assert.Equal(EventScheduleOrderEnum.AlwaysFirst, ((EventScheduleData)gate.Cells["AlarmSchedule"].Value).Order);
                Invoke(page, "OnAccept");
            }, saved =>
            {
                var mapping = saved[typeof(DeviceEventMappingDataObject)].Cast<DeviceEventMappingDataObject>().Single();
                Assert.Equal("Gate", mapping.Device.DisplayName);
                Assert.Equal("MotionEvent", mapping.EventStateCondition.EventType.MemberName);
                Assert.IsType<DefaultAlwaysScheduleDataObject>(mapping.EventSetting.AlarmSchedule);
                Assert.Null(mapping.EventSetting.LogSchedule);
                Assert.Equal("Motion alarm", mapping.AlarmSetting.Title);
            }));
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            typeof(ConfigurationControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => typeof(ConfigurationControl)).ToArray(), null)
                .Invoke(target, args);
        }

        private static IEnumerable<UltraTreeNode> All(TreeNodesCollection nodes)
        {
            return nodes.Cast<UltraTreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        private static void Run(Action<ConfigurationControl, ObjectBroker> act, Action<ObjectBroker> check)
        {
            // P4's Bootstrap objects the page uses (application, command manager, filter box, event manager).
            ExtensionPage.Run("Ixdalin.Vms.Config.AlarmConfiguration.dll", "EventConfigCtrl", new[] { "GuiApplication", "CommandMgr", "RrasConfigurationCommand", "FilterFactory", "FilterTextBoxRecentList", "LatestBroker", "EventManager" }, broker =>
            {
                new SchedulePackage().Install(broker);
                var root = new EventTreeRootNodeDataObject { DisplayName = "Events" };
                broker.Add(root);
                var motion = new EventTypeDataObject { Name = "MotionEvent", MemberName = "MotionEvent", DisplayName = "Motion", DeviceType = "Camera", DeviceDataObject = typeof(CameraDataObject).AssemblyQualifiedName };
                root.Children.Add(motion);
                var condition = new EventStateConditionDataObject { StateCondition = string.Empty, EventType = motion, DefaultEventSetting = new EventSettingItem(), DefaultAlarmSettingItem = new AlarmSettingItem { Title = "Motion alarm" } };
                motion.Children.Add(condition);
                var encoder = new AnyEncoderDataObject { DisplayName = "Encoder" };
                broker.Add(encoder);
                broker.Add(new AnyCameraDataObject(encoder, "Gate") { VideoInputNumber = 1 });
                broker.Add(new AnyCameraDataObject(encoder, "Entrance") { VideoInputNumber = 2 });
            }, act, check);
        }
    }
}
