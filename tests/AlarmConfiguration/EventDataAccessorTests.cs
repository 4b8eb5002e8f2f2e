/*
 * Checks how EventDataAccessor turns stored event mappings into grid rows and saves row changes
 * back. The test builds a repository with a motion event type, its state condition and a default
 * event setting that logs always. It adds two cameras, and only one of them gets its own device
 * mapping, which alarms always. It reads the event grid model and compares each camera's schedule
 * orders. It then saves a clone of the mapped row and saves once more after deleting that clone,
 * each time checking the stored mappings' CloneIndex values.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms.Events;
using Xunit;

namespace Ixdalin.Tests.AlarmConfiguration
{
    /// <summary>
    /// The event page's data access (162) as 090 makes it: a device's own event mapping wins over the state's default
    /// setting; a clone row becomes a mapping of its own, and deleting the clone removes that mapping.
    /// </summary>
    public class EventDataAccessorTests
    {
        [Fact]
        public void A_device_mapping_wins_over_the_default_and_a_deleted_clone_loses_its_mapping()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eda162_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            // Also registers the packages of VcsPackage's assembly, which the encoder and camera
            // types below come from.
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // Installing the schedule package provides the DefaultAlwaysScheduleDataObject
                    // that is fetched on the next line.
                    new SchedulePackage().Install(broker);
                    var always = broker[typeof(DefaultAlwaysScheduleDataObject)].GetFirst<DefaultAlwaysScheduleDataObject>();
                    var motion = new EventTypeDataObject { Name = "MotionEvent", MemberName = "MotionEvent", DeviceType = "Camera", DeviceDataObject = typeof(CameraDataObject).AssemblyQualifiedName };
                    broker.Add(motion);
                    // The default setting only logs, with the always schedule; its alarm schedule
                    // is left unset.
                    var condition = new EventStateConditionDataObject { StateCondition = string.Empty, EventType = motion, DefaultEventSetting = new EventSettingItem { LogSchedule = always } };
                    broker.Add(condition);
                    var encoder = new AnyEncoderDataObject { DisplayName = "Encoder" };
                    broker.Add(encoder);
                    var gate = new AnyCameraDataObject(encoder, "Gate") { VideoInputNumber = 1 };
                    broker.Add(gate);
                    broker.Add(new AnyCameraDataObject(encoder, "Entrance") { VideoInputNumber = 2 });
                    // Only Gate gets a mapping; its setting alarms always and leaves LogSchedule
                    // unset. Entrance has none.
                    broker.Add(new DeviceEventMappingDataObject { Device = gate, EventStateCondition = condition, EventSetting = new EventSettingItem { AlarmSchedule = always } });

                    // The accessor reads through an EventDataObjectProvider whose filter works on
                    // the same broker, so it sees the objects added above.
                    var accessor = new EventDataAccessor(new EventDataObjectProvider(broker, new EventDataObjectFilter(broker)));
                    var dataModel = new EventGridDataModel();
                    EventNodeDataModel model = accessor.GetEventGridModel(motion, "Motion", string.Empty);
                    // SaveEventGridModel receives dataModel, so the model read here must be
                    // attached to it first.
                    dataModel.SetEventModel(model);
                    var rows = model.GetEventItems().ToDictionary(r => r.DisplayName);
                    // Gate's own mapping replaces the default completely: alarm Always from the
                    // mapping, and log Never because the mapping sets no log schedule.
                    Assert.Equal(new[] { EventScheduleOrderEnum.AlwaysFirst, EventScheduleOrderEnum.NeverSecond }, new[] { rows["Gate"].AlarmSchedule.Order, rows["Gate"].LogSchedule.Order });
                    // Entrance has no mapping, so it shows the default: alarm Never and log
                    // Always.
                    Assert.Equal(new[] { EventScheduleOrderEnum.NeverSecond, EventScheduleOrderEnum.AlwaysFirst }, new[] { rows["Entrance"].AlarmSchedule.Order, rows["Entrance"].LogSchedule.Order });

                    // NextFreeCloneIndex picks an index that Gate's rows do not use yet; the save
                    // below expects it to be 1, beside the original mapping's 0.
                    EventGridData clone = rows["Gate"].CreateEventItemClone(model.NextFreeCloneIndex(rows["Gate"]));
                    model.AddClone(clone);
                    accessor.SaveEventGridModel(dataModel);
                    // Saving the clone adds a second mapping object, so the stored indices become
                    // 0 and 1.
                    Assert.Equal(new[] { 0, 1 }, broker[typeof(DeviceEventMappingDataObject)].Cast<DeviceEventMappingDataObject>().Select(m => m.CloneIndex).OrderBy(i => i));

                    model.DeleteEventItem(clone);
                    accessor.SaveEventGridModel(dataModel);
                    // Deleting the clone and saving again removes its mapping and leaves only
                    // index 0.
                    Assert.Equal(new[] { 0 }, broker[typeof(DeviceEventMappingDataObject)].Cast<DeviceEventMappingDataObject>().Select(m => m.CloneIndex));
                }
            }
            // Runs after both usings have disposed the broker and storage.
            Directory.Delete(dir, true);
        }
    }
}
