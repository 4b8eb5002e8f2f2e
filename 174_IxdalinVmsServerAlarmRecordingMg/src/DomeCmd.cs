/*
 * Runs as one command for one alarm camera. It looks up the camera's dome service through the
 * service provider and makes a dome control. It then moves to the preset position if one is
 * configured, and after that switches the aux command on if one is configured. A missing service
 * or control only logs a warning, and exceptions from the lookup or the dome calls are logged
 * rather than passed on.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Shared.Dome.Services;
using log4net;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Moves an alarm camera (a dome) to its preset position and switches on its aux command, through the dome
    /// service of the camera (IAlarmDomeServiceProvider).
    /// </summary>
    internal class DomeCmd : ICmd
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DomeCmd));
        private readonly AlarmCameraItem cameraItem;

        public DomeCmd(AlarmCameraItem cameraItem)
        {
            this.cameraItem = cameraItem;
        }

        public void Execute()
        {
            try
            {
                ICameraDeviceData camera = CameraDeviceData.FromCamera(cameraItem.Camera);
                var domeService = ServiceProvider.GetObject<IAlarmDomeServiceProvider>().DomeService(camera);
                // A null service and a null control end the command the same way, with one
                // warning.
                var domeControl = domeService != null ? domeService.CreateDomeControl(camera) : null;
                if (domeControl == null)
                {
                    Logger.WarnFormat("Dome service for camera '{0}' not available!", cameraItem.Camera.DisplayName);
                    return;
                }

                if (cameraItem.PredefinedPosition != null)
                {
                    // The preset move is sent before the aux command. Each runs only when its
                    // setting exists, so a camera with neither does nothing after the lookup.
                    domeControl.MoveToSavedPos(cameraItem.PredefinedPosition.PosNr);
                }

                if (cameraItem.AuxCommand != null)
                {
                    domeControl.AuxOn(cameraItem.AuxCommand.Number);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Dome control of camera '" + cameraItem.Camera.DisplayName + "' failed", ex);
            }
        }

        public override string ToString()
        {
            return string.Format("Dome command | camera = '{0}'", cameraItem.Camera.DisplayName);
        }
    }
}
