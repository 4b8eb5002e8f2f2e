/*
 * Consolidates the scheduled recording sets of cameras and expands user-defined sets to cover
 * every device family. AddCamera and AddDefaultSets fill two lists, and MigrateSettings then runs
 * three passes over a RecordingSet array built from the cameras. SynchronizeQualities clears
 * qualities that repeat the camera's own stream quality. FindEqualRecordingSets points cameras
 * with equal sets at one shared instance, preferring a matching default set.
 * AddMissingDeviceFamilies adds plans for absent chip-set families. The sets no longer used by any
 * camera are returned, and the Visited flag is shared state that is reset between the last two
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using Ixdalin.Utilities;

namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// This class is using as a temporary solution and may be removed if migration to sets is no longer required.
    /// </summary>
    class UpgradeRecordingSettingToSets
    {
        /// <summary>
        /// Wraps one camera with a Visited flag. In FindEqualRecordingSets the flag marks cameras
        /// already merged onto an earlier camera's set. In the final pass of MigrateSettings it
        /// marks cameras whose set has been expanded.
        /// </summary>
        private class RecordingSet
        {
            public bool Visited { get; set; }

            public RecordingCameraDataObject Camera { get; private set; }

            public RecordingSet(RecordingCameraDataObject camera)
            {
                this.Visited = false;
                this.Camera = camera;
            }
        }

        private List<RecordingCameraDataObject> cameraList = new List<RecordingCameraDataObject>();

        private List<VcsRecordingSetDataObject> defaultSets = new List<VcsRecordingSetDataObject>();


        public void AddDefaultSets(VcsRecordingSetDataObject defaultSet)
        {
            defaultSets.Add(defaultSet);
        }

        public void AddCamera(RecordingCameraDataObject camera)
        {
            // Cameras are deduplicated by Id, so a second camera with the same Id is ignored and
            // the first one added is kept.
            if (cameraList.Find(obj => obj.Id.Equals(camera.Id)) == null)
            {
                cameraList.Add(camera);
            }
        }

        /// <summary>
        /// SynchronizeQualities must run before the equality search. A plan whose quality only
        /// repeats the camera's stream quality then holds null and compares equal to a plan that
        /// already had null.
        /// </summary>
        public List<VcsRecordingSetDataObject> MigrateSettings(RecordingQualityDataObject defaultAlarmQuality)
        {
            List<VcsRecordingSetDataObject> removedSets = new List<VcsRecordingSetDataObject>();

            // The array keeps the order of cameraList, and that order decides whose set survives a
            // merge: the earliest camera's instance is the one later cameras are pointed at.
            RecordingSet[] recCameras = new RecordingSet[cameraList.Count];
            var i = 0;

            foreach (var camera in cameraList)
            {
                recCameras[i++] = new RecordingSet(camera);
            }

            SynchronizeQualities(recCameras);

            // Attention, this is a performance critical piece!
            // Use simple for loops here.

            FindEqualRecordingSets(recCameras, removedSets);

            // Reset Visited
            foreach (RecordingSet recCamera in recCameras)
            {
                // FindEqualRecordingSets leaves every merged camera marked as visited. Without
                // this reset, the expansion pass would skip those cameras.
                recCamera.Visited = false;
            }

            for (int i0 = 0; i0 < recCameras.Length; i0++)
            {
                if (!recCameras[i0].Visited)
                {
                    // Cameras that now share one set reach the same instance more than once. After
                    // the first call has expanded a set that has at least one plan,
                    // CheckDeviceFamiliesAlreadyMigrated finds all three families and the later
                    // calls return early. Default sets that are not user-defined are left
                    // unchanged.
                    AddMissingDeviceFamilies(recCameras[i0].Camera.ScheduledRecordingSet, defaultAlarmQuality);
                    recCameras[i0].Visited = true;
                }
            }

            return removedSets;
        }

        /// <summary>
        /// For each camera not yet merged, its set is first swapped for the first default set it
        /// equals, and the old set is recorded as removed. Every later unmerged camera whose set
        /// equals the result is then given that same instance and marked visited, and its old set
        /// is recorded too. Camera i0 itself is never marked, because the loop index already moves
        /// past it.
        /// </summary>
        private void FindEqualRecordingSets(RecordingSet[] recCameras, List<VcsRecordingSetDataObject> removedSets)
        {
            for (int i0 = 0; i0 < recCameras.Length; i0++)
            {
                if (!recCameras[i0].Visited)
                {
                    foreach (var sysDefaultSet in defaultSets)
                    {
                        if (EqualRecordingSets(sysDefaultSet, recCameras[i0].Camera.ScheduledRecordingSet))
                        {
                            removedSets.Add(recCameras[i0].Camera.ScheduledRecordingSet);
                            recCameras[i0].Camera.ScheduledRecordingSet = sysDefaultSet;
                            break;
                        }
                    }

                    for (int j = i0 + 1; j < recCameras.Length; j++)
                    {
                        // The argument order matters because EqualRecordingSets looks up set2's
                        // plans in set1. Camera i0's set is set1, so family-aware matching applies
                        // only when i0's set holds all three families.
                        if (!recCameras[j].Visited && EqualRecordingSets(recCameras[i0].Camera.ScheduledRecordingSet, recCameras[j].Camera.ScheduledRecordingSet))
                        {
                            recCameras[j].Visited = true;
                            removedSets.Add(recCameras[j].Camera.ScheduledRecordingSet);
                            recCameras[j].Camera.ScheduledRecordingSet = recCameras[i0].Camera.ScheduledRecordingSet;
                        }
                    }
                }
            }

            // Remove this set from set we will remove from DB.
            // Because we use this set in the recording sets now.
            for (int i0 = 0; i0 < recCameras.Length; i0++)
            {
                // A set can be recorded as removed and still be in use. For example, two cameras
                // may already share one instance, so camera j's "old" set is the survivor itself.
                // Each camera's current set is therefore taken back out of the result.
                removedSets.Remove(recCameras[i0].Camera.ScheduledRecordingSet);
            }
        }

        /// <summary>
        /// For every plan, a quality equal by Id to the camera's quality for that plan's stream is
        /// set to null. Stream1 and IframeOnly are both checked against Stream1Quality. Example: a
        /// plan on Stream2 whose quality Id equals camera.Stream2Quality.Id ends up with
        /// RecordingQuality == null. The camera's quality for the selected stream must not be null,
        /// because its Id is read.
        /// </summary>
        private static void SynchronizeQualities(RecordingSet[] recCameras)
        {
            for (int i0 = 0; i0 < recCameras.Length; i0++)
            {
                foreach (var rsDo in recCameras[i0].Camera.ScheduledRecordingSet.Settings)
                {
                    if (rsDo.RecordingQuality != null)
                    {
                        if (rsDo.RecordingStream == RecordingStreamEnum.Stream1 ||
                            rsDo.RecordingStream == RecordingStreamEnum.IframeOnly)
                        {
                            if (rsDo.RecordingQuality.Id.Equals(recCameras[i0].Camera.Stream1Quality.Id))
                            {
                                (rsDo.RecordingQuality) = null;
                            }
                        }
                        else if (rsDo.RecordingStream == RecordingStreamEnum.Stream2)
                        {
                            if (rsDo.RecordingQuality.Id.Equals(recCameras[i0].Camera.Stream2Quality.Id))
                            {
                                (rsDo.RecordingQuality) = null;
                            }
                        }
                        else if (rsDo.RecordingStream == RecordingStreamEnum.Stream3)
                        {
                            if (rsDo.RecordingQuality.Id.Equals(recCameras[i0].Camera.Stream3Quality.Id))
                            {
                                (rsDo.RecordingQuality) = null;
                            }
                        }
                    }

                    if (rsDo.AlarmRecordingQuality != null)
                    {
                        if (rsDo.AlarmRecordingStream == RecordingStreamEnum.Stream1 ||
                            rsDo.AlarmRecordingStream == RecordingStreamEnum.IframeOnly)
                        {
                            if (rsDo.AlarmRecordingQuality.Id.Equals(recCameras[i0].Camera.Stream1Quality.Id))
                            {
                                (rsDo.AlarmRecordingQuality) = null;
                            }
                        }
                        else if (rsDo.AlarmRecordingStream == RecordingStreamEnum.Stream2)
                        {
                            if (rsDo.AlarmRecordingQuality.Id.Equals(recCameras[i0].Camera.Stream2Quality.Id))
                            {
                                (rsDo.AlarmRecordingQuality) = null;
                            }
                        }
                        else if (rsDo.AlarmRecordingStream == RecordingStreamEnum.Stream3)
                        {
                            if (rsDo.AlarmRecordingQuality.Id.Equals(recCameras[i0].Camera.Stream3Quality.Id))
                            {
                                (rsDo.AlarmRecordingQuality) = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets that record on different schedules are not equal; each plan of set2 is then checked
        /// against set1. A plan in set2 with no match in set1 makes the sets unequal.
        /// </summary>
        private static bool EqualRecordingSets(VcsRecordingSetDataObject set1, VcsRecordingSetDataObject set2)
        {
            // This becomes true only when set1 contains a VIPX-group plan, an Ambarella plan and
            // an AmbarellaHD plan, which is the shape that AddMissingDeviceFamilies produces.
            var hasDifferentDeviceFamilies = false;

            var set1ExpandSettings = new List<VcsRecordingPlanDataObject>();
            var hasTrymediaEncoders = false;
            var hasAmbarellaEncoders = false;
            var hasAmbarellaHDEncoders = false;

            foreach (var plan1 in set1.Settings)
            {
                switch (plan1.DeviceFamily)
                {
                    case ChipSet.Trymedia:
                    case ChipSet.TexasInstruments:
                    case ChipSet.Sahara:
                        hasTrymediaEncoders = true;
                        break;
                    case ChipSet.Ambarella:
                        hasAmbarellaEncoders = true;
                        break;
                    case ChipSet.AmbarellaHD:
                        hasAmbarellaHDEncoders = true;
                        break;
                }

                if (plan1.DeviceFamily == ChipSet.Ambarella)
                {
                    hasAmbarellaEncoders = true;
                }
                if (plan1.DeviceFamily == ChipSet.AmbarellaHD)
                {
                    hasAmbarellaHDEncoders = true;
                }
                set1ExpandSettings.Add(plan1);
            }

            if (hasTrymediaEncoders && hasAmbarellaEncoders && hasAmbarellaHDEncoders)
            {
                hasDifferentDeviceFamilies = true;
            }

            // The two sets must use the same distinct schedule Ids. Because the comparison uses
            // HashSet semantics, duplicate schedules and plan counts do not affect this check.
            if (!new HashSet<Guid>(set1ExpandSettings.Select(plan => plan.Schedule.Id)).SetEquals(set2.Settings.Select(plan => plan.Schedule.Id)))
            {
                return false;
            }

            foreach (var plan2 in set2.Settings)
            {
                System.Guid id = plan2.Schedule.Id;

                if (hasDifferentDeviceFamilies)
                {
                    // Both families are mapped, so a VIPX plan of set2 finds set1's VIPX plan
                    // whichever variant (Trymedia, TexasInstruments or Sahara) each is stored as.
                    ChipSet chipSet = MapChipSet(plan2.DeviceFamily);
                    var plan1 = set1ExpandSettings.Find(obj => obj.Schedule.Id.Equals(id) && MapChipSet(obj.DeviceFamily) == chipSet);
                    if (plan1 == null || !EqualPlan(plan1, plan2))
                    {
                        return false;
                    }
                }
                else
                {
                    // Without all three families in set1, the first set1 plan on the same schedule
                    // is used, whatever its family.
                    var plan1 = set1ExpandSettings.Find(obj => obj.Schedule.Id.Equals(id));
                    if (plan1 == null || !EqualPlan(plan1, plan2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The comparison covers stream choices, recording flags and mode, quality Ids and alarm
        /// times. DeviceFamily, Schedule, the quality proxies and the three boolean recording
        /// switches are not compared.
        /// </summary>
        private static bool EqualPlan(VcsRecordingPlanDataObject recordingPlan1Do, VcsRecordingPlanDataObject recordingPlan2Do)
        {
            if (recordingPlan1Do.RecordingStream != recordingPlan2Do.RecordingStream)
            {
                return false;
            }

            if (recordingPlan1Do.AlarmRecordingStream != recordingPlan2Do.AlarmRecordingStream)
            {
                return false;
            }

            if (recordingPlan1Do.Recording != recordingPlan2Do.Recording)
            {
                return false;
            }

            if (recordingPlan1Do.RecordingMode != recordingPlan2Do.RecordingMode)
            {
                return false;
            }

            if (!EqualQuality(recordingPlan1Do.RecordingQuality, recordingPlan2Do.RecordingQuality))
            {
                return false;
            }

            if (recordingPlan1Do.AlarmRecording != recordingPlan2Do.AlarmRecording)
            {
                return false;
            }

            if (!EqualQuality(recordingPlan1Do.AlarmRecordingQuality, recordingPlan2Do.AlarmRecordingQuality))
            {
                return false;
            }

            if (recordingPlan1Do.AlarmPrealarmTime != recordingPlan2Do.AlarmPrealarmTime)
            {
                return false;
            }

            if (recordingPlan1Do.AlarmPostalarmTime != recordingPlan2Do.AlarmPostalarmTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two nulls count as equal, exactly one null does not, and otherwise only the Ids are
        /// compared.
        /// </summary>
        private static bool EqualQuality(RecordingQualityDataObject quality1, RecordingQualityDataObject quality2)
        {
            if (quality1 == null && quality2 == null)
            {
                return true;
            }

            if (quality1 == null || quality2 == null)
            {
                return false;
            }

            return quality1.Id.Equals(quality2.Id);
        }

        /// <summary>
        /// Only user-defined sets that do not yet cover all three families are expanded. Each plan
        /// is cloned onto the same schedule for every mapped family other than its own. Example: a
        /// Trymedia plan maps to TexasInstruments, so new Ambarella and AmbarellaHD plans are
        /// added.
        /// </summary>
        private void AddMissingDeviceFamilies(VcsRecordingSetDataObject recordingSetDo, RecordingQualityDataObject defaultAlarmQuality)
        {
            if (!recordingSetDo.IsUserDefined) return;

            if (CheckDeviceFamiliesAlreadyMigrated(recordingSetDo)) return;

            var recordingPlanDoList = new List<VcsRecordingPlanDataObject>();

            foreach (var plan in recordingSetDo.Settings)
            {
                ChipSet[] chipSets = { ChipSet.TexasInstruments, ChipSet.Ambarella, ChipSet.AmbarellaHD };
                foreach (var chipSet in chipSets)
                {
                    if (chipSet != MapChipSet(plan.DeviceFamily))
                    {
                        VcsRecordingPlanDataObject newPlan = new VcsRecordingPlanDataObject(chipSet, plan.Schedule);

                        // Among the target families, only TexasInstruments is VIPX. That copy
                        // falls back to defaultAlarmQuality when the source plan has no alarm
                        // quality.
                        if (IsVipx(chipSet))
                        {
                            newPlan.RecordingQuality = plan.RecordingQuality;
                            if (plan.AlarmRecordingQuality == null)
                            {
                                newPlan.AlarmRecordingQuality = defaultAlarmQuality;
                            }
                            else
                            {
                                newPlan.AlarmRecordingQuality = plan.AlarmRecordingQuality;
                            }
                        }
                        else
                        {
                            newPlan.RecordingQuality = plan.RecordingQuality;
                            newPlan.AlarmRecordingQuality = plan.AlarmRecordingQuality;
                        }

                        newPlan.Recording = plan.Recording;
                        newPlan.RecordingMode = plan.RecordingMode;
                        newPlan.RecordingStream = MigrateStream(chipSet, plan.RecordingStream);
                        newPlan.AlarmRecording = plan.AlarmRecording;
                        newPlan.AlarmRecordingStream = MigrateStream(chipSet, plan.AlarmRecordingStream);
                        newPlan.AlarmPrealarmTime = plan.AlarmPrealarmTime;
                        newPlan.AlarmPostalarmTime = plan.AlarmPostalarmTime;
                        recordingPlanDoList.Add(newPlan);
                    }
                }
            }

            // The new plans are added only after the loop, so the enumeration of Settings above
            // sees only the original plans.
            foreach (VcsRecordingPlanDataObject newPlan in recordingPlanDoList)
            {
                recordingSetDo.Settings.Add(newPlan);
            }
        }

        /// <summary>
        /// Families are compared after MapChipSet, so a Sahara plan counts as TexasInstruments. The
        /// result is true only when TexasInstruments, Ambarella and AmbarellaHD each occur at least
        /// once.
        /// </summary>
        private bool CheckDeviceFamiliesAlreadyMigrated(VcsRecordingSetDataObject recordingSetDo)
        {
            bool hasTrymediaEncoders = false;
            bool hasAmbarellaEncoders = false;
            bool hasAmbarellaHDEncoders = false;

            foreach (VcsRecordingPlanDataObject recordingPlan in recordingSetDo.Settings)
            {
                if (!hasTrymediaEncoders && MapChipSet(recordingPlan.DeviceFamily) == ChipSet.TexasInstruments)
                {
                    hasTrymediaEncoders = true;
                }

                if (!hasAmbarellaEncoders && MapChipSet(recordingPlan.DeviceFamily) == ChipSet.Ambarella)
                {
                    hasAmbarellaEncoders = true;
                }

                if (!hasAmbarellaHDEncoders && MapChipSet(recordingPlan.DeviceFamily) == ChipSet.AmbarellaHD)
                {
                    hasAmbarellaHDEncoders = true;
                }
            }

            return(hasTrymediaEncoders && hasAmbarellaEncoders && hasAmbarellaHDEncoders);
        }

        private static bool IsVipx(ChipSet deviceFamily)
        {
            switch(deviceFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                    return(true);
                default:
                    return (false);
            }
        }

        /// <summary>
        /// Folds the VIPX group (Trymedia, TexasInstruments, Sahara) into TexasInstruments and
        /// leaves every other family unchanged.
        /// </summary>
        private static ChipSet MapChipSet(ChipSet deviceFamily)
        {
            if (IsVipx(deviceFamily))
            {
                return (ChipSet.TexasInstruments);
            }
            else
            {
                return (deviceFamily);
            }
        }

        /// <summary>
        /// Adapts a stream choice to the target family. VIPX always records Stream1. Ambarella
        /// turns IframeOnly into Stream1 and keeps other streams, so Stream2 stays Stream2.
        /// AmbarellaHD and all other families keep the stream as it is.
        /// </summary>
        private RecordingStreamEnum MigrateStream(ChipSet deviceFamily, RecordingStreamEnum stream)
        {
            switch(deviceFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                    return RecordingStreamEnum.Stream1;

                case ChipSet.Ambarella:
                    if(stream == RecordingStreamEnum.IframeOnly)
                    {
                        return (RecordingStreamEnum.Stream1);
                    }
                    return (stream);

                case ChipSet.AmbarellaHD:
                    return (stream);

                default:
                    return(stream);
            }
        }
    }
}
