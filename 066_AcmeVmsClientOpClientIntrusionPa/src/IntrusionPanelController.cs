using Ixdalin.Controls.Toolkit;
using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using log4net;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Packages.Devices;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using System.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.IntrusionPanelController.Resources;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Client.OpClient.IntrusionPanelController
{
    /// <summary>
    /// Turns operator menu choices into device control service calls on a worker thread. Failures
    /// are logged and shown to the operator on the UI thread. Permission flags are read once in the
    /// constructor and never refreshed.
    /// </summary>
    internal class IntrusionPanelController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IntrusionPanelController));
        #region Private fields

        private readonly IObjectStateTable objectStateTable;
        private readonly ICentralServerManager centralServerManager;
        #endregion


        /// <summary>
        /// Indicates whether "Arm" operation is enabled or not.
        /// </summary>
        public bool ArmAreasEnabled { get; private set; }
        
        /// <summary>
        /// Indicates whether "Disarm" operation is enabled or not.
        /// </summary>
        public bool DisarmAreasEnabled { get; private set; }
        
        /// <summary>
        /// Indicates whether "Force arm" operation is enabled or not.
        /// </summary>
        public bool ForceArmAreasEnabled { get; private set; }
        
        /// <summary>
        /// Indicates whether "Silence bells" operation is enabled or not.
        /// </summary>
        public bool SilenceBellsEnabled { get; private set; }

        /// <summary>
        /// Indicates whether "Unlock doors" operation is enabled or not.
        /// </summary>
        public bool UnlockDoorsEnabled { get; private set; }

        /// <summary>
        /// Indicates whether "Secure/Unsecure doors" operation is enabled or not.
        /// </summary>
        public bool SecureAndUnsecureDoorsEnabled { get; private set; }

        /// <summary>
        /// Indicates whether "Cycle doors" operation is enabled or not.
        /// </summary>
        public bool CycleDoorsEnabled { get; private set; }

        /// <summary>
        /// Indicates whether "Bypass points" operation is enabled or not.
        /// </summary>
        public bool BypassPointsEnabled { get; private set; }

        /// <summary>
        /// constructor for IntrusionPanelController
        /// </summary>
        /// <param name="stateTable">IObjectStateTable</param>
        /// <param name="userPermissions">IUserPermissions</param>
        /// <param name="centralServerManager">ICentralServerManager</param>
        public IntrusionPanelController(IObjectStateTable stateTable, IUserPermissions userPermissions, ICentralServerManager centralServerManager)
        {
            // Permissions are copied into properties here. A change to the user's rights takes
            // effect only when a new controller is created.
            objectStateTable = stateTable;
            this.centralServerManager = centralServerManager;

            ArmAreasEnabled = userPermissions.IntrusionPanelArmAreas;
            DisarmAreasEnabled = userPermissions.IntrusionPanelDisarmAreas;
            ForceArmAreasEnabled = userPermissions.IntrusionPanelForceArmAreas;
            SilenceBellsEnabled = userPermissions.IntrusionPanelSilenceBellsForAreas;
            UnlockDoorsEnabled = userPermissions.IntrusionPanelUnlockDoors;
            SecureAndUnsecureDoorsEnabled = userPermissions.IntrusionPanelSecureAndUnsecureDoors;
            CycleDoorsEnabled = userPermissions.IntrusionPanelCycleDoors;
            BypassPointsEnabled = userPermissions.IntrusionPanelBypassPoints;
        }

        #region Public methods        

        //Area
        
        /// <summary>
        /// This method arms an intrusion panel area
        /// </summary>
        /// <param name="area"></param>
        internal void ArmArea(IntrusionPanelAreaDataObject area)
        {
            // The permission is checked again here, so a caller other than the menu cannot arm
            // without the right. If the permission is missing, the request is silently dropped.
            if (ArmAreasEnabled)
            {
                // This executes the arm in a different thread (standard arm)
                System.Threading.ThreadPool.QueueUserWorkItem(ThreadArmArea, area);
            }
        } // ArmArea

        /// <summary>
        /// Separate thread method that states intent to Arm an area
        /// </summary>
        /// <param name="area"></param>
        private void ThreadArmArea(object area)
        {
                // The thread-pool state object is cast back to an area. Queuing anything else
                // would throw here.
                SwitchAreaState((IntrusionPanelAreaDataObject)area, TypeOfArming.ArmSingleArea);
                
        } // ThreadArmArea

        /// <summary>
        /// This method force arms an intrusion panel area
        /// </summary>
        /// <param name="area"></param>
        internal void ForceArmArea(IntrusionPanelAreaDataObject area)
        {
            if (ForceArmAreasEnabled)
            {
                // This executes the arm in a different thread (force arm)
                System.Threading.ThreadPool.QueueUserWorkItem(ThreadForceArmArea, area);
            }
        } // ForceArmArea

        /// <summary>
        /// Separate thread method that states intent to Force Arm an area
        /// </summary>
        /// <param name="area"></param>
        private void ThreadForceArmArea(object area)
        {
            SwitchAreaState((IntrusionPanelAreaDataObject)area, TypeOfArming.ForceArmSingleArea);
        } // ThreadForceArmArea

        /// <summary>
        /// This method disarms an intrusion panel area
        /// </summary>
        /// <param name="area"></param>
        internal void DisarmArea(IntrusionPanelAreaDataObject area)
        {
            if (DisarmAreasEnabled)
            {
                // This executes the disarm in a different thread
                System.Threading.ThreadPool.QueueUserWorkItem(ThreadDisarmArea, area);
            }
        } // DisarmArea

        /// <summary>
        /// Separate thread method that states intent to Disarm an area
        /// </summary>
        /// <param name="area"></param>
        private void ThreadDisarmArea(object area)
        {
            SwitchAreaState((IntrusionPanelAreaDataObject)area, TypeOfArming.Disarm);
        } // ThreadDisarmArea

        /// <summary>
        /// Returns the service client using the DataObject
        /// </summary>
        /// <param name="device">Device object</param>
        /// <returns>DeviceControlServiceClient</returns>
        private IDeviceControlServiceClient GetDeviceController(DeviceDataObject device)
        {
            // A null client means no proxy was found for the device's server. Callers then skip
            // the command with no message to the operator.
            ICentralServerProxy proxy = GetDeviceCentralServerProxy(device);
            if (proxy == null)
            {
                return null;
            }

            return proxy.GetClient<DeviceControlServiceClient>();
        }

        /// <summary>
        /// Returns the ICentralServerProxy of the received DataObject
        /// </summary>
        /// <param name="device">Device object</param>
        /// <returns>ICentralServerProxy</returns>
        private ICentralServerProxy GetDeviceCentralServerProxy(DeviceDataObject device)
        {
            // The proxy is looked up by the device's ServerId, so each device talks to its own
            // central server.
            ICentralServerProxy proxy = centralServerManager.TryGetServer(device.ServerId);
            if (proxy == null)
            {
                Logger.Warn($"Could not get the { nameof(ICentralServerProxy) }. { nameof(ICentralServerProxy) } instance is null!");
            }
            return proxy;
        }

        /// <summary>
        /// Determines if the method is supported by the device control service version of the device's server
        /// </summary>
        /// <param name="device">Device object</param>
        /// <param name="serviceMethodName">serviceMethodName</param>
        /// <returns>bool</returns>
        private bool IsMethodSupportedByDeviceControlService(DeviceDataObject device, string serviceMethodName)
        {
            ICentralServerProxy proxy = GetDeviceCentralServerProxy(device);
            if (proxy == null)
            {
                return false;
            }

            // Only the first reported DeviceControl version is checked. If there is none, the
            // method counts as unsupported.
            Version serverVersion = proxy.GetServiceVersions("DeviceControl").FirstOrDefault();
            // Support is decided per method name against the version of the server. For example,
            // an older server makes the menu item show as disabled instead of failing when
            // clicked.
            if (serverVersion == null || !MinVersion.IsMethodAvailable<IDeviceControlService>(serviceMethodName, serverVersion))
            {
                Logger.InfoFormat("Operation \"{0}\" is not supported by the current service version ({1})", serviceMethodName, serverVersion);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method that executes the arm action
        /// </summary>
        /// <param name="intrusionPanelAreaDataObject"></param>
        /// <param name="typeOfArming"></param>
        private void SwitchAreaState(IntrusionPanelAreaDataObject intrusionPanelAreaDataObject, TypeOfArming typeOfArming)
        {
            // This runs on a thread-pool thread. Any exception that escaped would end the process,
            // so every exception is caught here.
            try
            {
                IDeviceControlServiceClient deviceController = GetDeviceController(intrusionPanelAreaDataObject);

                // A null controller skips the call with no error shown to the operator.
                deviceController?.ArmIntrusionPanelArea(intrusionPanelAreaDataObject.Id, typeOfArming, null);

            }
            catch (Exception ex)
            {
               
                    //Call MessageBox.Show in UI thread --> DO NOT REMOVE
                    string errorMessage = GetAreaErrorText(intrusionPanelAreaDataObject?.DisplayName, typeOfArming);
                // The message box must be raised through GuiHost.Invoke because Windows Forms
                // controls may only be created on the UI thread.
                Logger.Warn(errorMessage, ex);
                GuiHost.Invoke(() => AutoClearMessageBox.ShowOkOnly(errorMessage));
                    

                
            } // try
        } // SwitchAreaState

        /// <summary>
        /// This method silences the bells of an intrusion panel area
        /// </summary>
        /// <param name="area"></param>
        internal void SilenceBells(IntrusionPanelAreaDataObject area)
        {
            if (SilenceBellsEnabled)
            {
                // This executes the silence bells in a different thread
                System.Threading.ThreadPool.QueueUserWorkItem(ThreadSilenceBells, area);
            }
        }

        /// <summary>
        /// Separate thread method that states intent to Silence Bells for an area
        /// </summary>
        /// <param name="area"></param>
        private void ThreadSilenceBells(object area)
        {
            // The cast is done outside the try, so a wrong state-object type is not reported as a
            // silence-bells failure.
            IntrusionPanelAreaDataObject myArea = (IntrusionPanelAreaDataObject)area;
            try
            {
                IDeviceControlServiceClient deviceController = GetDeviceController(myArea);

                // Same flow as arming. A missing proxy skips the command, and a thrown exception
                // is logged and shown on the UI thread.
                deviceController?.SilenceBellsForIntrusionPanelArea(myArea.Id, null);

            }
            catch (Exception ex)
            {
                //Call MessageBox.Show in UI thread --> DO NOT REMOVE
                string errorMessage = string.Format(Resources.Resources.AreaSilenceBellsError, myArea?.DisplayName);
                Logger.Warn(errorMessage, ex);
                GuiHost.Invoke(() => AutoClearMessageBox.ShowOkOnly(errorMessage));
            } // try
        } // ThreadSilenceBells

        /// <summary>
        /// Indicates whether the service of the area's server supports silencing bells
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public bool IsSilenceBellsControlServiceActual(IntrusionPanelAreaDataObject area)
        {
            // Used by the area menu to enable or disable the silence-bells item.
            return IsMethodSupportedByDeviceControlService(area, nameof(IDeviceControlService.SilenceBellsForIntrusionPanelArea));
        }


        /// <summary>
        /// Gets the area state from the object state table
        /// </summary>
        /// <param name="area"></param>
        /// <returns>AreaStateValue</returns>
        internal AreaStateValue GetAreaState(IntrusionPanelAreaDataObject area)
        {
            // Unknown is returned when the state table has no entry or no matching area-state
            // value. The area menu then offers no item at all.
            AreaStateValue areaStateValue = AreaStateValue.Unknown;

            IEnumerable<StateInfo> currentStateInfos =
                objectStateTable[new InstanceId(area.Id, area.ServerId)];
            if (currentStateInfos == null)
            {
                return areaStateValue;
            }

            foreach (StateInfo stateInfo in currentStateInfos)
            {
                if (stateInfo.StateType == typeof(AreaStateValue))
                {
                    // Only the main area state counts. Other states of type AreaStateValue are
                    // ignored, and the first match wins.
                    if (stateInfo.StateName == StateEventType.Main_IntrusionPanel_Area_State.ToString() &&
                        stateInfo.StateValue is AreaStateValue value)
                    {
                        areaStateValue = value;
                        break;
                    }
                }
            }

            return areaStateValue;
        }               

        /// <summary>
        /// Method that returns the error message string for the respective area operation
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="typeOfArming"></param>
        /// <returns></returns>
        private static string GetAreaErrorText(string areaName, TypeOfArming typeOfArming)
        {
            switch (typeOfArming)
            {
                case TypeOfArming.ArmSingleArea:
                    return string.Format(Resources.Resources.ArmAreaError, areaName);
                case TypeOfArming.ForceArmSingleArea:
                    return string.Format(Resources.Resources.ForceArmAreaError, areaName);
                case TypeOfArming.Disarm:
                    return string.Format(Resources.Resources.DisarmAreaError, areaName);
                default:
                    // Any other arming type yields an empty message.
                    return string.Empty;
            }
        } // GetAreaErrorText
        
        //DOOR
        /// <summary>
        /// Gets the door state from the object state table
        /// </summary>
        /// <param name="door"></param>
        /// <returns></returns>
        public IntrusionPanelDoorStateValue GetDoorState(IntrusionPanelDoorDataObject door)
        {
            // With no recorded state, a door is treated as Locked. That value matches none of the
            // menu's branches, so the door menu comes out empty.
            IntrusionPanelDoorStateValue doorStateValue = IntrusionPanelDoorStateValue.Locked;

            IEnumerable<StateInfo> currentStateInfos =
                objectStateTable[new InstanceId(door.Id, door.ServerId)];
            if (currentStateInfos == null)
            {
                return doorStateValue;
            }

            foreach (StateInfo stateInfo in currentStateInfos)
            {
                if (stateInfo.StateType == typeof(IntrusionPanelDoorStateValue))
                {
                    if (stateInfo.StateName == StateEventType.Main_IntrusionPanel_Door_State.ToString() &&
                        stateInfo.StateValue is IntrusionPanelDoorStateValue value)
                    {
                        doorStateValue = value;
                        break;
                    }
                }
            }

            return doorStateValue;
        }

        /// <summary>
        /// Method to notify that a lock door operation is requested from GUI Menu
        /// </summary>
        /// <param name="door"></param>
        public void DoorLock(IntrusionPanelDoorDataObject door)
        {
            SwitchDoorState(door, DoorCommand.Lock);
        }

        /// <summary>
        /// Method to notify that a unlock door operation is requested from GUI Menu
        /// </summary>
        /// <param name="door"></param>
        public void DoorUnlock(IntrusionPanelDoorDataObject door)
        {
            SwitchDoorState(door, DoorCommand.Unlock);
        }

        /// <summary>
        /// Method to notify that a secure door operation is requested from GUI Menu
        /// </summary>
        /// <param name="door"></param>
        public void DoorSecure(IntrusionPanelDoorDataObject door)
        {
            SwitchDoorState(door, DoorCommand.Secure);
        }

        /// <summary>
        /// Method to notify that a unsecure door operation is requested from GUI Menu
        /// </summary>
        /// <param name="door"></param>
        public void DoorUnsecure(IntrusionPanelDoorDataObject door)
        {
            SwitchDoorState(door, DoorCommand.Unsecure);
        }

        /// <summary>
        /// Method to notify that a cycle door operation is requested from GUI Menu
        /// </summary>
        /// <param name="door"></param>
        public void DoorCycle(IntrusionPanelDoorDataObject door)
        {
            SwitchDoorState(door, DoorCommand.Cycle);
        }

        /// <summary>
        /// This method executes the door operations in a different thread
        /// </summary>
        /// <param name="doorDataObject"></param>
        /// <param name="doorCommand"></param>
        private void SwitchDoorState(IntrusionPanelDoorDataObject doorDataObject, DoorCommand doorCommand)
        {
            // A Task is created and started instead of using the thread pool directly, so a
            // critical exception rethrown below ends up on the task rather than on a pool thread.
            var task = new Task(() =>
            {
                try
                {
                    var deviceController = GetDeviceController(doorDataObject);

                    deviceController?.SendCommandToIntrusionPanelDoor(doorDataObject.Id, doorCommand, null);
                }
                catch (Exception ex)
                {
                    //Call MessageBox.Show in UI thread --> DO NOT REMOVE
                    string errorMessage = GetDoorErrorText(doorDataObject?.DisplayName, doorCommand);
                    Logger.Warn(errorMessage, ex);

                    // Critical exceptions are rethrown after logging. Only non-critical ones reach
                    // the operator as a message box.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                    GuiHost.Invoke(() => AutoClearMessageBox.ShowOkOnly(errorMessage));
                }
            });
            task.Start();
        }

        /// <summary>
        /// Method that returns the error message string for the respective door operation
        /// </summary>
        /// <param name="doorName"></param>
        /// <param name="doorCommand"></param>
        /// <returns></returns>
        private static string GetDoorErrorText(string doorName, DoorCommand doorCommand)
        {
            switch (doorCommand)
            {
                case DoorCommand.Lock:
                    return String.Format(Resources.Resources.LockDoorError, doorName);
                case DoorCommand.Unlock:
                    return String.Format(Resources.Resources.UnlockDoorError, doorName);
                case DoorCommand.Secure:
                    return String.Format(Resources.Resources.SecureDoorError, doorName);
                case DoorCommand.Unsecure:
                    return String.Format(Resources.Resources.UnsecureDoorError, doorName);
                case DoorCommand.Cycle:
                    return string.Format(Resources.Resources.CycleDoorError, doorName);

                default:
                    return string.Empty;
            }
        } // GetDoorErrorText

        /// <summary>
        /// Determines if the door command method is supported by the device control service of the door's server
        /// </summary>
        /// <param name="door">Door object</param>
        /// <returns>bool</returns>
        public bool IsSendCommandToIntrusionPanelDoorMethodSupported(IntrusionPanelDoorDataObject door)
        {
            return IsMethodSupportedByDeviceControlService(door, nameof(IDeviceControlService.SendCommandToIntrusionPanelDoor));
        }

        //POINT

        /// <summary>
        /// Gets the point states from the object state table
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public List<IntrusionPanelAlarmStateValue> GetPointStates(IntrusionPanelPointDataObject point)
        {
            // Unlike the area and door lookups, this collects every alarm state of the point. With
            // no table entry, the list is empty.
            List<IntrusionPanelAlarmStateValue> currentPointStates = new List<IntrusionPanelAlarmStateValue>();

            IEnumerable<StateInfo> currentStateInfos =
                objectStateTable[new InstanceId(point.Id, point.ServerId)];
            if (currentStateInfos == null)
            {
                return currentPointStates;
            }

            foreach (StateInfo stateInfo in currentStateInfos)
            {
                if (stateInfo.StateType == typeof(IntrusionPanelAlarmStateValue))
                {
                    // A direct cast is used here. A StateValue that does not match the declared
                    // StateType would throw.
                    currentPointStates.Add((IntrusionPanelAlarmStateValue)stateInfo.StateValue);
                }
            }

            return currentPointStates;
        }

        /// <summary>
        /// Method to notify that a bypass point operation is requested from GUI Menu
        /// </summary>
        /// <param name="point"></param>
        public void BypassPoint(IntrusionPanelPointDataObject point)
        {
            SwitchPointBypassMode(point, BypassMode.Bypass);
        }

        /// <summary>
        /// Method to notify that an unbypass point operation is requested from GUI Menu
        /// </summary>
        /// <param name="point"></param>
        public void UnbypassPoint(IntrusionPanelPointDataObject point)
        {
            SwitchPointBypassMode(point, BypassMode.Unbypass);
        }

        /// <summary>
        /// This method executes the point operations in a different thread
        /// </summary>
        /// <param name="pointDataObject"></param>
        /// <param name="bypassMode"></param>
        private void SwitchPointBypassMode(IntrusionPanelPointDataObject pointDataObject, BypassMode bypassMode)
        {
            // Follows the door command flow: a background task, critical exceptions rethrown,
            // others shown on the UI thread.
            var task = new Task(() =>
            {
                try
                {
                    var deviceController = GetDeviceController(pointDataObject);

                    deviceController?.SwitchIntrusionPanelPointsBypassMode(pointDataObject.Id, bypassMode, null);
                }
                catch (Exception ex)
                {
                    //Call MessageBox.Show in UI thread --> DO NOT REMOVE
                    string errorMessage = GetPointErrorText(pointDataObject?.DisplayName, bypassMode);
                    Logger.Warn(errorMessage, ex);

                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                    GuiHost.Invoke(() => AutoClearMessageBox.ShowOkOnly(errorMessage));
                }
            });
            task.Start();
        }

        /// <summary>
        /// Method that returns the error message string for the respective point bypass operation
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="bypassMode"></param>
        /// <returns></returns>
        private static string GetPointErrorText(string pointName, BypassMode bypassMode)
        {
            switch (bypassMode)
            {
                case BypassMode.Bypass:
                    return String.Format(Resources.Resources.BypassPointError, pointName);
                case BypassMode.Unbypass:
                    return String.Format(Resources.Resources.UnbypassPointError, pointName);
                default:
                    return string.Empty;
            }
        } // GetPointErrorText

        /// <summary>
        /// Determines if the bypass method is supported by the device control service of the point's server
        /// </summary>
        /// <param name="point">Point object</param>
        /// <returns>bool</returns>
        public bool IsSwitchIntrusionPanelPointsBypassModeMethodSupported(IntrusionPanelPointDataObject point)
        {
            return IsMethodSupportedByDeviceControlService(point, nameof(IDeviceControlService.SwitchIntrusionPanelPointsBypassMode));
        }

        /// <summary>
        /// Determines whether the point belongs to the keypads of its intrusion panel
        /// </summary>
        public bool PointBelongsToKeypads(IntrusionPanelPointDataObject point)
        {
            // A point counts as a keypad point only when its parent is an intrusion panel whose
            // Keypads collection contains it. A null parent or null Keypads gives false.
            if (point.Parent != null)
            {
                if (point.Parent is IntrusionPanelDeviceDataObject intrusionPanel)
                {
                    if (intrusionPanel.Keypads != null && intrusionPanel.Keypads.Contains(point))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
