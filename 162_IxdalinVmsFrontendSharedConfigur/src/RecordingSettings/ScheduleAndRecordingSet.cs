/*
 * Wraps schedule and recording set data objects as config API items. Each nested Retriever passes
 * its data object, together with a factory for the matching wrapper, to the context registry of a
 * static Registry. For schedules, the factory picks RecordingSchedule, TaskSchedule or plain
 * Schedule according to the data object's runtime type. VcsRecordingSet has a private constructor,
 * so its Retriever is the only way to create one. Its motion recording flag is read from, and
 * written into, the ExplicitMotionRecording values of the plans in its Settings.
 */
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings
{
    internal class Schedule : ConfigApiItem, ISchedule
    {
        private readonly ScheduleDataObject scheduleDataObject;

        /// <summary>
        /// Keeps a typed reference next to the one given to the base class, so the properties below
        /// read the data object without casting.
        /// </summary>
        protected internal Schedule(ScheduleDataObject scheduleDataObject) : base(scheduleDataObject)
        {
            this.scheduleDataObject = scheduleDataObject;
        }

        public int OrderBy => scheduleDataObject.OrderBy;

        public string DisplayName => scheduleDataObject.DisplayName;

        public bool IsDefault => scheduleDataObject.IsDefault;

        public bool HasTimeIntervals()
        {
            return scheduleDataObject.HasTimeIntervals();
        }

        internal static class Retriever
        {
            /// <summary>
            /// Must be assigned before Retrieve is called, because Retrieve uses it directly.
            /// </summary>
            internal static BaseManagement.Registry Registry { get; set; }

            internal static ISchedule Retrieve(ScheduleDataObject dataObject)
            {
                // Recording and task schedule data objects get their own wrapper types. Any other
                // ScheduleDataObject falls through to a plain Schedule.
                if (dataObject is RecordingScheduleDataObject)
                {
                    return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new RecordingSchedule((RecordingScheduleDataObject) dataObject));
                }

                if (dataObject is TaskScheduleDataObject)
                {
                    return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new TaskSchedule((TaskScheduleDataObject) dataObject));
                }

                return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new Schedule(dataObject));
            }
        }
    }

    internal class TaskSchedule : Schedule, ITaskSchedule
    {
        internal TaskSchedule(TaskScheduleDataObject dataObject) : base(dataObject)
        {
        }
    }

    internal class VcsRecordingSet : ConfigApiItem, IVcsRecordingSet
    {
        #region Constructors

        private VcsRecordingSet(VcsRecordingSetDataObject vcsRecordingSetDataObject) : base(vcsRecordingSetDataObject)
        {
        }

        #endregion Constructors

        #region IRecordingSet Members

        public string DisplayName => DataObject<VcsRecordingSetDataObject>().DisplayName;

        public bool IsDefault => DataObject<VcsRecordingSetDataObject>().IsDefault;

        public bool IsUserDefined => DataObject<VcsRecordingSetDataObject>().IsUserDefined;

        public bool IsMotionRecording
        {
            get
            {
                // A plan that records always for both normal and alarm recording, without explicit
                // motion, means continuous recording, so the set is not motion recording.
                if (DataObject<VcsRecordingSetDataObject>().Settings.Any(
                        vcsRecordingPlanDataObject =>
                            vcsRecordingPlanDataObject.Recording == RecordingEnum.Always
                            && vcsRecordingPlanDataObject.AlarmRecording == RecordingEnum.Always
                            && vcsRecordingPlanDataObject.ExplicitMotionRecording == false))
                {
                    return false;
                }

                // If every plan has normal or alarm recording off, there is nothing to record on
                // motion. An empty Settings list also returns false here, because All is true when
                // there are no elements.
                if (DataObject<VcsRecordingSetDataObject>().Settings.All(
                        o => o.Recording == RecordingEnum.Off || o.AlarmRecording == RecordingEnum.Off))
                {
                    return false;
                }

                return true;
            }
            set
            {
                // Writes the flag only into plans that record always for both kinds, and other
                // plans keep their value. When no such plan exists, the setter changes nothing.
                foreach (var i in
                    DataObject<VcsRecordingSetDataObject>().Settings
                                                           .Where(
                                                               vcsRecordingPlanDataObject =>
                                                                   vcsRecordingPlanDataObject.Recording ==
                                                                   RecordingEnum.Always
                                                                   && vcsRecordingPlanDataObject.AlarmRecording ==
                                                                   RecordingEnum.Always))
                {
                    i.ExplicitMotionRecording = value;
                }
            }
        }

        /// <summary>
        /// True when at least one plan records always for both kinds; these are the same plans the
        /// IsMotionRecording setter changes.
        /// </summary>
        public bool CanMotionRecording =>
            DataObject<VcsRecordingSetDataObject>().Settings.Any(
                vcsRecordingPlanDataObject => vcsRecordingPlanDataObject.Recording == RecordingEnum.Always
                                              && vcsRecordingPlanDataObject.AlarmRecording == RecordingEnum.Always);

        #endregion IRecordingSet Members

        internal static class Retriever
        {
            internal static BaseManagement.Registry Registry { get; set; }

            /// <summary>
            /// Same factory pattern as Schedule.Retriever, and its own Registry must also be set
            /// first.
            /// </summary>
            internal static IVcsRecordingSet Retrieve(VcsRecordingSetDataObject dataObject)
            {
                return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new VcsRecordingSet(dataObject));
            }
        }
    }
}
