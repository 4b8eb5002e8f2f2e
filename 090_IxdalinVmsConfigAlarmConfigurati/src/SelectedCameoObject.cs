/*
 * Carries one cameo choice from the selection dialog: the chosen tree node, fixed at construction,
 * plus the alarm action, panoramic flag and preset, which stay settable. This lets the dialog's
 * getter fill them in and its setter overwrite the action.
 */
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class SelectedCameoObject
    {
        private readonly LogicalTreeNode logicalTreeNodeObject;
        /// <summary>
        /// None means live video; the other values select a playback mode.
        /// </summary>
        private VideoDeviceAlarmAction videoDeviceAlarmAction;

        internal SelectedCameoObject(LogicalTreeNode dataObject, VideoDeviceAlarmAction videoDeviceAlarmAction)
        {
            logicalTreeNodeObject = dataObject;
            this.videoDeviceAlarmAction = videoDeviceAlarmAction;
        }

        internal VideoDeviceAlarmAction AlarmAction
        {
            get { return videoDeviceAlarmAction; }
            set
            {
                videoDeviceAlarmAction = value;
            }
        }

        internal bool IsPanoramic { get; set; }

        internal PredefinedPositionDataObject PanoramicPreset { get; set; }

        internal LogicalTreeNode LogicalTreeNodeDataObject { get { return logicalTreeNodeObject; } }
    }
}
