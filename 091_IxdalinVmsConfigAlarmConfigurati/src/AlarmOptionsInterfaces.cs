using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Smtp;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Toolkit;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    /// <summary>
    /// Gap fill: a page of the alarm options dialog (AlarmOptionsDlg asks the page of the active tab).
    /// </summary>
    public interface IOptionsControl
    {
        bool ValidateSettings();

        void UpdateState();
    }

    /// <summary>
    /// Gap fill: the configuration access the alarm option pages use (AlarmOptionsDataProvider of 090).
    /// </summary>
    public interface IAlarmOptionsDataProvider
    {
        ObjectBroker ObjectBroker { get; }

        IEnumerable<CameraDataObject> RetrieveAllRecordingAndDomeCameras();

        bool IsRecordingCamera(CameraDataObject camera);

        void RemoveAlarmCameraItem(AlarmSettingItem alarmSettingItem, AlarmCameraItem alarmCameraItem);

        string RetrieveLogicalTreeLocation(bool full, CameraDataObject cameraDataObject);
    }

    /// <summary>
    /// Gap fill: the camera and panoramic preset an analog monitor shows (SelectDecoderContentDlg).
    /// </summary>
    internal class DecoderContent
    {
        public CameraDataObject Camera { get; set; }

        public int PanoramicPreset { get; set; }
    }

    /// <summary>
    /// Gap fill: an entry of the notification page's e-mail server list; the first entry is empty,
    /// and with no server configured the list holds one entry marked as placeholder.
    /// </summary>
    internal class SmtpDeviceItem
    {
        public SmtpDeviceItem(SmtpDeviceDataObject server, bool isPlaceholder)
        {
            Tag = server;
            IsPlaceholder = isPlaceholder;
        }

        public SmtpDeviceDataObject Tag { get; }

        public bool IsPlaceholder { get; }

        public override string ToString()
        {
            return Tag == null ? string.Empty : Tag.DisplayName;
        }
    }

    /// <summary>
    /// Gap fill: shows the logical tree's folders and cameras (decoder content of an analog monitor).
    /// </summary>
    internal class CameraVisibilityProvider : VisibilityProvider
    {
        private static readonly DataObjectProvider objectProvider = new DefaultObjectProvider();

        public bool IsVisibilityOfChildrenChanged(object parent)
        {
            return true;
        }

        public bool Visible(object tag)
        {
            if (tag is LogicalTreeNode)
            {
                var data = objectProvider.Object(tag);
                return data is CameraDataObject || data is LogicalTreeStructureNodeDataObject;
            }
            return false;
        }
    }
}
