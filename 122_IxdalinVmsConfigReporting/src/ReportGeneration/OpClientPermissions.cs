/*
 * Builds a table of operator-client permissions, one row per user group. Generate walks every user
 * group in the current broker, finds the directive object that targets that group, and turns the
 * directive's flags and settings into display strings through ReportingHelper. Groups without a
 * directive, and groups of type ConfigurationClientAll, produce no row. The rows go to ReportData
 * with the static ColNames header array and the ColumnSorters map, so each row's values must match
 * ColNames position by position.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Config.Reporting.Comparers;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    /// <summary>
    /// Holds no instance state: per-run data comes from the parameters passed to Generate, and
    /// fixed data lives in the two static readonly fields.
    /// </summary>
    internal class OpClientPermissions : IReportGenerator
    {
        /// <summary>
        /// Returns one row per qualifying group, in broker enumeration order. When there are no
        /// groups, or none qualify, the report still has its headers but an empty row list.
        /// </summary>
        public ReportData Generate(ReportParameters parameters)
        {
            // Each entry is a string array of 47 cells, one for each ColNames entry.
            var rows = new List<IEnumerable<string>>();

            // Enumerates every user group object in the broker, including the
            // ConfigurationClientAll kind that is filtered out below.
            foreach (UserGroupBaseDataObject group in parameters.CurrentBroker[typeof(UserGroupBaseDataObject)])
            {
                // Takes the first directive whose Target property references this group. The
                // as-cast yields null when no directive is found or the object is of another type,
                // and that null suppresses the row. Any further directives that target the same
                // group are ignored.
                var directive = parameters.CurrentBroker[typeof(UserGroupDirectiveObject)].Filter("Target", group).GetFirst() as UserGroupDirectiveObject;

                // Both conditions must hold: a group with no directive is left out, and so is a
                // ConfigurationClientAll group even when it has a directive.
                if (directive != null && group.UserGroupType != UserGroupType.ConfigurationClientAll)
                {
                    // Cells follow ColNames order, so adding or moving a value needs the same
                    // change there. Three settings are split into an on/off cell and a value cell
                    // that stays blank when off. LimitPlaybackAccess counts as on when it is above
                    // -1, so -1 gives the localized false text and an empty cell, while 30 gives
                    // the true text and 30. InactivityLogOffTime shows only when
                    // InactivityLogOffEnabled is set, and AlarmAudioRepeatTime only when
                    // RepeatAlarmAudio is set. AlarmMode cells are empty for values other than
                    // Lifo and Fifo.
                    rows.Add(new[]
                        {
                            group.DisplayName,
                            ReportingHelper.ToString(directive.PTZ),
                            ReportingHelper.ToString(directive.Allegiant),
                            ReportingHelper.ToString(directive.PrintSaveVideo),
                            ReportingHelper.ToString(directive.AlarmDisplay),
                            ReportingHelper.ToString(directive.AlarmProcessing),
                            ReportingHelper.ToString(directive.InterruptScreenSaver),
                            ReportingHelper.ToString(directive.Playback),
                            ReportingHelper.ToString(directive.ExportVideo),
                            ReportingHelper.ToString(directive.ExportVideoToNonNativeFormat),
                            ReportingHelper.ToString(directive.ProtectVideo),
                            ReportingHelper.ToString(directive.UnprotectVideo),
                            ReportingHelper.ToString(directive.RestrictVideo),
                            ReportingHelper.ToString(directive.UnrestrictVideo),
                            ReportingHelper.ToString(directive.DeleteVideo),
                            ReportingHelper.ToString(directive.VideoAccess),
                            ReportingHelper.ToString(directive.LogbookAccess),
                            ReportingHelper.ToString(directive.LogbookErasureOfAdditionalData),
                            ReportingHelper.ToString(directive.UserEvents),
                            ReportingHelper.ToString(directive.CloseOperatorClient),
                            ReportingHelper.ToString(directive.MaximizeOpClient),
                            ReportingHelper.ToString(directive.AudioIntercom),
                            ReportingHelper.ToString(directive.ManualAlarmRecording),
                            ReportingHelper.ToString(directive.SetReferenceImage),
                            ReportingHelper.ToString(directive.SelectAreaForReferenceImage),
                            ReportingHelper.ToString(directive.ChangePassword),
                            ReportingHelper.ToString(directive.IntrusionPanelArmAreas),
                            ReportingHelper.ToString(directive.IntrusionPanelForceArmAreas),
                            ReportingHelper.ToString(directive.IntrusionPanelDisarmAreas),
                            ReportingHelper.ToString(directive.IntrusionPanelSilenceBellsForAreas),
                            ReportingHelper.ToString(directive.IntrusionPanelBypassPoints),
                            ReportingHelper.ToString(directive.IntrusionPanelUnlockDoors),
                            ReportingHelper.ToString(directive.IntrusionPanelSecureAndUnsecureDoors),
                            ReportingHelper.ToString(directive.IntrusionPanelCycleDoors),
                            ReportingHelper.ToString(directive.AccessChangeDoorMode),
                            ReportingHelper.ToString(directive.AccessGrantAccess),
                            ReportingHelper.ToString(directive.SubjectManagement),
                            ReportingHelper.ToString(directive.LiveAlarmPriority),
                            ReportingHelper.ToString(directive.PlaybackAlarmPriority),
                            ReportingHelper.ToString(directive.LimitPlaybackAccess > -1),
                            directive.LimitPlaybackAccess > -1 ? ReportingHelper.ToString(directive.LimitPlaybackAccess) : string.Empty,
                            ReportingHelper.ToString(directive.InactivityLogOffEnabled),
                            directive.InactivityLogOffEnabled ? ReportingHelper.ToString(directive.InactivityLogOffTime) : string.Empty,
                            ReportingHelper.ToLocalisedString(directive.AlarmMode),
                            ReportingHelper.ToString(directive.AlarmPlaybackRewindTime),
                            ReportingHelper.ToString(directive.RepeatAlarmAudio),
                            directive.RepeatAlarmAudio ? ReportingHelper.ToString(directive.AlarmAudioRepeatTime) : string.Empty
                        }
                        );
                }
            }

            // The title comes from a localized resource, and every call passes the same static
            // ColNames and ColumnSorters instances.
            return new ReportData(Resource.OpClientPermissionsDialogTitle, rows, ColNames, ColumnSorters);
        }

        /// <summary>
        /// Header texts in the exact order of the row cells built in Generate: 47 entries, starting
        /// with the group column. Each split setting has two headers, for example
        /// LimitedAccessToRecordedVideo followed by LimitedAccessToRecordedVideoMinutes.
        /// </summary>
        private static readonly string[] ColNames =
            {
                Resource.ColNamesOpClientPermissionsGroup, Resource.ColNamesOpClientPermissionsPTZ,
                Resource.ColNamesOpClientPermissionsAllegiant, Resource.ColNamesOpClientPermissionsPrintSaveVideo,
                Resource.ColNamesOpClientPermissionsAlarmDisplay, Resource.ColNamesOpClientPermissionsAlarmProcessing,
                Resource.ColNamesOpClientPermissionsInterruptScreenSaver, Resource.ColNamesOpClientPermissionsPlayback,
                Resource.ColNamesOpClientPermissionsExportVideo, Resource.ColNamesOpClientPermissionsExportNonNativeVideo,
                Resource.ColNamesOpClientPermissionsProtectVideoData, Resource.ColNamesOpClientPermissionsUnprotectProtectVideoData,
                Resource.ColNamesOpClientPermissionsRestrictVideo, Resource.ColNamesOpClientPermissionsUnrestrictVideo,
                Resource.ColNamesOpClientPermissionsDeleteVideo, Resource.ColNamesOpClientPermissionsVideoAccess,
                Resource.ColNamesOpClientPermissionsLogbookAccess, Resource.ColNamesOpClientPermissionsLogbookErasureOfAdditionalData,
                Resource.ColNamesOpClientPermissionsUserEvents, Resource.ColNamesOpClientPermissionsCloseOperatorClient,
                Resource.ColNamesOpClientPermissionsMaximizeOpClient, Resource.ColNamesOpClientPermissionsAudioIntercom,
                Resource.ColNamesOpClientPermissionsManualAlarmRecording, Resource.ColNamesOpClientPermissionsSetReferenceImage,
                Resource.ColNamesOpClientPermissionsSelectAreaForReferenceImage, Resource.ColNamesOpClientPermissionsChangePassword,
                Resource.ColNamesOpClientPermissionsIntrusionPanelArmAreas, Resource.ColNamesOpClientPermissionsIntrusionPanelForceArmAreas,
                Resource.ColNamesOpClientPermissionsIntrusionPanelDisarmAreas, Resource.ColNamesOpClientPermissionsIntrusionPanelSilenceBellsForAreas,
                Resource.ColNamesOpClientPermissionsIntrusionPanelBypassPoints, Resource.ColNamesOpClientPermissionsIntrusionPanelUnlockDoors,
                Resource.ColNamesOpClientPermissionsIntrusionPanelSecureAndUnsecureDoors, Resource.ColNamesOpClientPermissionsIntrusionPanelCycleDoors,
                Resource.ColNamesOpClientPermissionsAccessChangeDoorMode, Resource.ColNamesOpClientPermissionsAccessGrantAccess,
                Resource.ColNamesOpClientPermissionsSubjectManagement, Resource.ColNamesOpClientPermissionsLiveAlarmPriority,
                Resource.ColNamesOpClientPermissionsPlaybackAlarmPriority, Resource.ColNamesOpClientPermissionsLimitedAccessToRecordedVideo,
                Resource.ColNamesOpClientPermissionsLimitedAccessToRecordedVideoMinutes, Resource.ColNamesOpClientPermissionsInactivityLogOffEnabled,
                Resource.ColNamesOpClientPermissionsInactivityLogOffTimeMinutes, Resource.ColNamesOpClientPermissionsAlarmMode,
                Resource.ColNamesOpClientPermissionsAlarmPlaybackRewindTimeSeconds, Resource.ColNamesOpClientPermissionsRepeatAlarmAudio,
                Resource.ColNamesOpClientPermissionsAlarmAudioRepeatTimeSeconds
            };

        /// <summary>
        /// Maps header texts to the comparer used when that column is sorted. Only the priority,
        /// minutes and seconds columns are listed, each with NumericStringComparer. Keys use the
        /// same localized resource strings as ColNames, so a key matches its column only while both
        /// refer to the same resource. If two of these resources resolved to the same text, the
        /// dictionary initializer would throw when the class is first initialized.
        /// </summary>
        private static readonly IDictionary<string, System.Collections.IComparer> ColumnSorters =
            new Dictionary<string, System.Collections.IComparer>
                {
                    { Resource.ColNamesOpClientPermissionsLiveAlarmPriority, NumericStringComparer.Instance },
                    { Resource.ColNamesOpClientPermissionsPlaybackAlarmPriority, NumericStringComparer.Instance },
                    { Resource.ColNamesOpClientPermissionsLimitedAccessToRecordedVideoMinutes, NumericStringComparer.Instance },
                    { Resource.ColNamesOpClientPermissionsInactivityLogOffTimeMinutes, NumericStringComparer.Instance },
                    { Resource.ColNamesOpClientPermissionsAlarmPlaybackRewindTimeSeconds, NumericStringComparer.Instance },
                    { Resource.ColNamesOpClientPermissionsAlarmAudioRepeatTimeSeconds, NumericStringComparer.Instance }
                };
    }
}
