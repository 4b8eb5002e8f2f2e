/*
 * Supplies camera data for the alarm options: which cameras can be chosen, whether a camera
 * records, removal of alarm camera items and a camera's location in the logical tree. The cameras
 * offered are those in the broker that record or are dome cameras. Cameras assigned as encoder
 * cameras to Allegiant monitors used as trunk lines are left out. Whether a camera records is
 * decided from its parent encoder and that encoder's own parent.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
  public class AlarmOptionsDataProvider : IAlarmOptionsDataProvider
  {
    readonly ObjectBroker objectBroker;

    public AlarmOptionsDataProvider(ObjectBroker objBroker)
    {
      objectBroker = objBroker;
    }

    public ObjectBroker ObjectBroker
    {
      get { return objectBroker; }
    }

    public IEnumerable<CameraDataObject> RetrieveAllRecordingAndDomeCameras()
    {
      // Because the method is an iterator, this list is built only when enumeration starts and
      // reflects the broker at that moment.
      var camsUsedAsTrunklines =
        objectBroker[typeof(AllegiantMonitorDataObject)]
          .Cast<AllegiantMonitorDataObject>()
          .Where(monitor => monitor.AllegiantOutputUsage == Usage.Trunk && monitor.AssignedEncoderCamera != null)
          .Select(monitor => monitor.AssignedEncoderCamera).ToList();

      foreach (CameraDataObject camera in objectBroker[typeof(CameraDataObject)])
      {
        if (camsUsedAsTrunklines.Contains(camera))
        {
          continue;
        }
        // A dome camera qualifies even when it does not record.
        if (IsRecordingCameraImp(camera) || camera.IsDomeCamera)
        {
          yield return camera;
        }
      }
    }

    public bool IsRecordingCamera(CameraDataObject camera)
    {
      return IsRecordingCameraImp(camera);
    }

    /// <summary>
    /// Redundant devices, and cameras not under an EncoderDeviceDataObject, never count as
    /// recording. A camera counts when its encoder sits under a VRM, streaming gateway, NVR or
    /// local storage, or is a VCS encoder with a secondary recording parent; the first match
    /// returns true.
    /// </summary>
    private static bool IsRecordingCameraImp(CameraDataObject camera)
    {
      if (camera is IRedundantDevice)
      {
        return false;
      }
      EncoderDeviceDataObject parentEncoder = camera.Parent as EncoderDeviceDataObject;
      if (parentEncoder == null)
      {
        return false;
      }

      VrmDataObject parentVrm = parentEncoder.Parent as VrmDataObject;
      if (parentVrm != null)
      {
        return true;
      }

      StreamingGatewayDataObject parentVsg = parentEncoder.Parent as StreamingGatewayDataObject;
      if (parentVsg != null)
      {
        return true;
      }

      NVRDataObject parentDibosNvr = parentEncoder.Parent as NVRDataObject;
      if (parentDibosNvr != null)
      {
        return true;
      }

      VcsEncoderDeviceDataObject vcsEncoder = parentEncoder as VcsEncoderDeviceDataObject;
      if (vcsEncoder != null && vcsEncoder.HasSecondaryRecordingParent)
      {
        return true;
      }

      LocalStorageDataObject parentLocalStorage = parentEncoder.Parent as LocalStorageDataObject;
      if (parentLocalStorage != null)
      {
        return true;
      }
      return false;
    }

    public void RemoveAlarmCameraItem(AlarmSettingItem alarmSettingItem, AlarmCameraItem alarmCameraItem)
    {
      alarmSettingItem.AlarmCameraSettings.Remove(alarmCameraItem);
      // Items of a DefaultAlarmSettingItem are only removed from its list; for any other setting
      // they are also removed from the broker.
      if (!(alarmSettingItem is DefaultAlarmSettingItem))
      {
        objectBroker.Remove(alarmCameraItem);
      }
    }

    public string RetrieveLogicalTreeLocation(bool full, CameraDataObject cameraDataObject)
    {
      // The short location comes from ObjectRepositoryAccess, and the full location comes from
      // CameraDataObject.FullLocation using this broker.
      if (!full)
      {
        return ObjectRepositoryAccess.GetLogicalTreeLocation(cameraDataObject);
      }
      return CameraDataObject.FullLocation(cameraDataObject, objectBroker);
    }
  }
}
