/*
 * Lets the user pick the content for one alarm image pane (cameo) and turns the tree selection and
 * the live/playback, pause and loop controls into a SelectedCameoObject, or loads one back into
 * those controls. The base dialog calls the overridden hooks to validate a node, cap map and
 * playback cameos, look up the stored panoramic preset and enable option groups. The limit checks
 * scan the alarm setting's five cameo slots. The current cameo lets editing an existing playback
 * cameo keep playback.
 */
using System.Collections.Generic;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class SelectCameoContentDlg : SelectContentDlg
    {
        /// <summary>
        /// At most one map may appear among the alarm's cameos; MaxMapCameosReached uses this
        /// limit.
        /// </summary>
        private const int MaxMapCameoCount = 1;
        /// <summary>
        /// Number of cameo slots scanned, as indexes 0 to 4 passed to GetAlarmCameo.
        /// </summary>
        private const int MaxCameoCount = 5;
        /// <summary>
        /// At most one cameo per alarm may use a playback action rather than live video.
        /// </summary>
        private const int MaxPlaybackCameoCount = 1;
        private readonly AlarmSettingItem alarmSetting;
        /// <summary>
        /// Read when refreshing the record checkbox, to find whether the selected camera already
        /// has recording switched on.
        /// </summary>
        private readonly ICollection<AlarmCameraItem> alarmCameraSettings;
        /// <summary>
        /// Cameo being edited, or null for a new one; it drives the stored preset and the
        /// playback-limit exception.
        /// </summary>
        private readonly AlarmCameoDataObject cameo;

        public SelectCameoContentDlg(AlarmSettingItem alarmSettingItem, AlarmCameoDataObject currentCameo)
            : base(new CameoContentVisibilityProvider())
        {
            alarmSetting = alarmSettingItem;
            alarmCameraSettings = alarmSettingItem.AlarmCameraSettings;
            cameo = currentCameo;
        }

        /// <summary>
        /// Getter returns null when no node is selected, its linked object is not a DataObject, or
        /// the pane validator rejects it. Setter ignores null or node-less values.
        /// </summary>
        public SelectedCameoObject SelectedItem
        {
            get
            {
                LogicalTreeNode logicalTreeNodeDataObject = SelectedTreeNode;
                var dataObject = logicalTreeNodeDataObject?.LinkedObject as DataObject;
                if (dataObject == null)
                {
                    return null;
                }

                if (ImagePaneContentValidator.IsInAlarmImagePaneSupported(dataObject))
                {
                    var selectedCameoObject = new SelectedCameoObject(logicalTreeNodeDataObject, VideoDeviceAlarmAction.None);
                    //check playback
                    if (dataObject is CameraDataObject)
                    {
                        // Allegiant cameras are always live, whatever the radio buttons show.
                        if (rdbLive.Checked || dataObject is AllegiantCameraDataObject)
                        {
                            selectedCameoObject.AlarmAction = VideoDeviceAlarmAction.None;
                        }
                        else
                        {
                            // The two checkboxes map to four actions; for example, pause checked
                            // and loop unchecked gives PlaybackPausedAtEvent, and both checked
                            // gives PlaybackPausedAtEventAndLoop.
                            if (ckbPauseInstantPlayback.Checked)
                            {
                                selectedCameoObject.AlarmAction = ckbLoopInstantPlayback.Checked ? VideoDeviceAlarmAction.PlaybackPausedAtEventAndLoop : VideoDeviceAlarmAction.PlaybackPausedAtEvent;
                            }
                            else
                            {
                                selectedCameoObject.AlarmAction = ckbLoopInstantPlayback.Checked ? VideoDeviceAlarmAction.PlaybackAndLoop : VideoDeviceAlarmAction.Playback;
                            }
                        }
                    }
                    selectedCameoObject.IsPanoramic = IsSelectedPanoramic;
                    selectedCameoObject.PanoramicPreset = SelectedPanoramicPreset;
                    return selectedCameoObject;
                }
                return null;
            }
            set
            {
                var selectedCameoObject = value;
                if (selectedCameoObject == null)
                {
                    return;
                }
                if (selectedCameoObject.LogicalTreeNodeDataObject == null)
                {
                    return;
                }
                SelectedTreeNode = selectedCameoObject.LogicalTreeNodeDataObject;
                // Mutates the passed object, so the caller's copy also becomes live for Allegiant
                // cameras.
                if (selectedCameoObject.LogicalTreeNodeDataObject.LinkedObject is AllegiantCameraDataObject)
                {
                    selectedCameoObject.AlarmAction = VideoDeviceAlarmAction.None;
                }
                // Check handling is off while the controls are set from the stored action and back
                // on afterwards.
                EnableCheckHandler(false);
                // Any action other than None selects playback and then sets pause and loop from
                // the action.
                rdbLive.Checked = (selectedCameoObject.AlarmAction == VideoDeviceAlarmAction.None);
                rdbPlayback.Checked = !rdbLive.Checked;
                ckbPauseInstantPlayback.Checked = (selectedCameoObject.AlarmAction == VideoDeviceAlarmAction.PlaybackPausedAtEvent || selectedCameoObject.AlarmAction == VideoDeviceAlarmAction.PlaybackPausedAtEventAndLoop);
                ckbLoopInstantPlayback.Checked = (selectedCameoObject.AlarmAction == VideoDeviceAlarmAction.PlaybackAndLoop || selectedCameoObject.AlarmAction == VideoDeviceAlarmAction.PlaybackPausedAtEventAndLoop);
                ckbPauseInstantPlayback.Enabled = rdbPlayback.Checked;
                ckbLoopInstantPlayback.Enabled = rdbPlayback.Checked;
                EnableCheckHandler(true);
                UpdateButtonStates();
                SelectStoredPreset();
            }
        }

        protected override bool SupportsCameraOptions
        {
            get { return true; }
        }

        protected override bool SupportsAlarmCameraOptions
        {
            get { return true; }
        }

        protected override bool ProvidesNoCameraButton
        {
            get { return false; }
        }

        /// <summary>
        /// With no current cameo, reports no stored preset and leaves the number at zero.
        /// </summary>
        protected override bool TryGetStoredPreset(out int presetNumber)
        {
            presetNumber = 0;
            if (cameo == null)
            {
                return false;
            }

            presetNumber = cameo.PanoramicCameraPresetNumber;
            return true;
        }

        protected override bool VerifySelectedNode(LogicalTreeNode logicalTreeNode)
        {
            // Only map nodes are checked here; any other node goes straight to the base
            // validation.
            var mapDataObject = logicalTreeNode.LinkedObject as MapDataObject;
            if (mapDataObject != null)
            {
                bool maxCameosReached = MaxMapCameosReached();
                if (maxCameosReached)
                {
                    GuiHost.MessageBox.ShowInformation(Res.OnlyOneMapPerAlarm);
                    return false;
                }
            }
            return base.VerifySelectedNode(logicalTreeNode);
        }

        /// <summary>
        /// Counts slots whose cameo action is not None, remembering the last one found. For
        /// example, playback cameos in slots 0 and 3 give a count of 2 and the limit is reached.
        /// </summary>
        protected override bool VerifyMaxPlayBackCameosReached()
        {
            int playbackCameoCount = 0;
            AlarmCameoDataObject currentCameo = null;
            for (var alarmCameoIndex = 0; alarmCameoIndex < MaxCameoCount; ++alarmCameoIndex)
            {
                var alarmCameo = alarmSetting.GetAlarmCameo(alarmCameoIndex);
                if (alarmCameo != null && (VideoDeviceAlarmAction)alarmCameo.CameoAction != VideoDeviceAlarmAction.None)
                {
                    playbackCameoCount++;
                    currentCameo = alarmCameo;
                }
            }

            // If the only playback cameo is the one being edited, it may stay playback, so the
            // limit counts as not reached.
            if (playbackCameoCount == 1 && currentCameo != null && currentCameo.Equals(cameo))
            {
                return false;
            }

            return playbackCameoCount >= MaxPlaybackCameoCount;
        }

        protected override void UpdateGroupsStates(object linkedObject)
        {
            // The alarm options group needs a recording or proxy-attached camera and excludes
            // cameras under a Vidos NVR encoder; the as-casts pass null for non-cameras, which the
            // helpers treat as false.
            var groupEnabled = (linkedObject is RecordingCameraDataObject || IsProxyAttachedCam(linkedObject as CameraDataObject)) && !IsVidosCamera(linkedObject as CameraDataObject);
            // The live/playback group also accepts DiBos cameras.
            var alarmOptionsGroupEnbaled = linkedObject is RecordingCameraDataObject || linkedObject is DiBosCameraDataObject || IsProxyAttachedCam(linkedObject as CameraDataObject);
            grpOptions.Enabled = alarmOptionsGroupEnbaled;
            alarmOptionGroupbox.Enabled = groupEnabled;
            // When playback options are unavailable, live is forced so the getter cannot return a
            // playback action.
            if (!grpOptions.Enabled)
            {
                rdbLive.Checked = true;
            }
            // Shows existing recording only when the recording option can be edited.
            recordCamera.Checked = alarmOptionGroupbox.Enabled && IsCameraRecordingActivated(linkedObject as CameraDataObject, alarmCameraSettings);
        }

        private bool MaxMapCameosReached()
        {
            int mapCameoCount = 0;
            for (var alarmCameoIndex = 0; alarmCameoIndex < MaxCameoCount; ++alarmCameoIndex)
            {
                var alarmCameo = alarmSetting.GetAlarmCameo(alarmCameoIndex);
                if (alarmCameo != null)
                {
                    var mapDataObject = alarmCameo.CameoObject as MapDataObject;
                    if (mapDataObject != null)
                    {
                        mapCameoCount++;
                    }
                }
                // Checked after each slot, so the first map found already reaches the limit of
                // one.
                if (mapCameoCount >= MaxMapCameoCount)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsProxyAttachedCam(CameraDataObject camera)
        {
            if (camera == null)
            {
                return false;
            }
            return camera.ProxyAttachedCamera != null;
        }

        private static bool IsVidosCamera(CameraDataObject camera)
        {
            if (camera == null)
            {
                return false;
            }
            // A Vidos camera is one whose parent is an encoder whose parent is a Vidos NVR.
            var encoder = camera.Parent as EncoderDeviceDataObject;
            if (encoder == null)
            {
                return false;
            }
            var vidosNvr = encoder.Parent as VidosNvrDataObject;
            return vidosNvr != null;
        }

        private static bool IsCameraRecordingActivated(CameraDataObject camera, ICollection<AlarmCameraItem> items)
        {
            if (camera == null || items == null)
            {
                return false;
            }
            // Matches by camera Id. The first match's Recording flag decides; no match gives
            // false.
            foreach (var cameraItem in items)
            {
                if (cameraItem.Camera != null && cameraItem.Camera.Id == camera.Id)
                {
                    return cameraItem.Recording;
                }
            }
            return false;
        }
    }
}
