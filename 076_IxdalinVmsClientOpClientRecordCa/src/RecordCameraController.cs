/*
 * Keeps manual recording of cameras shown in video panes in step with the user interface, and
 * starts or stops it on request. When a pane's content changes, the old content is unhooked and
 * the new one hooked: its recording tool gets a state, its clicks go to OnRecording, and its
 * camera is registered with the state change dispatcher. Dispatcher callbacks are marshalled
 * through syncInvoke to ExecuteStateChange, which repaints the tool on every live pane showing
 * that camera and then raises Changed. Start and stop requests from pane tools, RecordCameraTool
 * and the context menus check for a recording device on the calling thread and run the device call
 * on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using CameoService = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.RecordingService;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.UserService;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Vms.Client.OpClient.RecordCameraController
{
    /// <summary>
    /// Selection-based members read the static CameoService.SelectedCameo on every call instead of
    /// caching it, so they always answer for the pane selected at that moment.
    /// </summary>
    public sealed class RecordCameraController : MenuProviderBase, IDisposable, IRecordingLogic, IContextMenuProvider
    {
        /// <summary>
        /// Reaches the UI thread: dispatcher batches are posted with BeginInvoke, and stop failures
        /// are shown with the blocking Invoke.
        /// </summary>
        private readonly ISynchronizeInvoke syncInvoke;
        /// <summary>
        /// Receives each camera of a supporting pane together with StateChangedDelegate as its
        /// callback; the same pair is later passed to RemoveObject.
        /// </summary>
        private readonly IStateChangeDispatcher stateChangeDispatcher;
        /// <summary>
        /// Maps a camera to its recording device; a null result is treated everywhere in this class
        /// as "this camera cannot be recorded".
        /// </summary>
        private readonly IRecordingDeviceMgr recordingDeviceMgr;
        private readonly IUserPermissions userPermissions;
        private readonly IObjectDiscoveryService objectDiscoveryService;

        public RecordCameraController(ISynchronizeInvoke syncInvoke, IStateChangeDispatcher stateChangeDispatcher, IRecordingDeviceMgr recordingDeviceMgr, IUserPermissions userPermissions, IObjectDiscoveryService objectDiscoveryService)
        {
            // The event is static, so the cameo service keeps this instance reachable while
            // subscribed; panes are hooked only when their content changes after this point.
            CameoService.CameoService.CameoContentChanged += CameoServiceCameoContentChanged;

            this.syncInvoke = syncInvoke;
            this.stateChangeDispatcher = stateChangeDispatcher;
            this.recordingDeviceMgr = recordingDeviceMgr;
            this.userPermissions = userPermissions;
            this.objectDiscoveryService = objectDiscoveryService;
        }

        public delegate void StateChangedEventHandler();
        /// <summary>
        /// Raised once after each batch of object states has been applied; RecordCameraTool
        /// refreshes itself from it.
        /// </summary>
        public event RecordCameraController.StateChangedEventHandler Changed;

        private void StateChangedDelegate(IEnumerable<ObjectState> objectStateList)
        {
            if (syncInvoke.InvokeRequired)
            {
                // BeginInvoke queues ExecuteStateChange on the UI thread and returns without
                // waiting, so the dispatcher is not held while panes are repainted.
                syncInvoke.BeginInvoke(new Action<IEnumerable<ObjectState>>(ExecuteStateChange), new object[] { objectStateList });
            }
        }

        private void ExecuteStateChange(IEnumerable<ObjectState> objectStateList)
        {
            foreach (var objectState in objectStateList)
            {
                // States are resolved by object id and server id; states that resolve to no camera
                // are skipped.
                ICamera cam = objectDiscoveryService.FindObject<ICamera>(objectState.InstanceId.ObjectId, objectState.InstanceId.ServerId);
                if (cam == null)
                {
                    continue;
                }

                // This local holds whether the camera can be recorded at all (permission plus
                // device) and becomes UpdateRecordIcon's recordingPossible argument; the next one
                // holds the actual manual recording state.
                bool isRecordingManually = DoesCameraSupportRecording(cam);
                bool isRecording = IsCameraRecordingManually(cam);
                UpdateRecordIcon(cam, isRecording, isRecordingManually);
            }
            // Changed is raised once per batch, even when no state in it resolved to a camera.
            UpdateStateChange();
        }

        private void UpdateStateChange()
        {
            if (Changed != null)
            {
                Changed.Invoke();
            }
        }

        public void Dispose()
        {
        }

        private void CameoServiceCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            // Deregistering first removes the Click handler before OnCameoRegistered adds it
            // again, so a pane that keeps a supporting camera ends up with one handler rather than
            // two.
            OnCameoDeRegistered(cameo, oldContent);
            OnCameoRegistered(cameo, cameo.Content);
        }

        private void OnCameoRegistered(ICameo cameo, ICameoContent newContent)
        {
            if (newContent == null)
            {
                return;
            }
            // Playback content, content without a camera and cameras lacking permission or a
            // recording device all fall through to the Disabled state below.
            if (DoesCameoSupportRecording(newContent) == true)
            {
                ICamera cam = newContent.CameoDisplayable.Extract<ICamera>();
                // A bypassed camera gets a Disabled tool and neither a Click handler nor a
                // dispatcher registration.
                if (cam == null || cam.IsBypassed)
                {
                    cameo.RecordingTool.State = CameoToolState.Disabled;
                    return;
                }

                // The initial tool state is read from the recording device directly; later changes
                // arrive through the dispatcher callback.
                cameo.RecordingTool.State = IsCameraRecordingManually(cam) ? CameoToolState.Started : CameoToolState.Stopped;
                cameo.RecordingTool.Click += OnRecording;
                stateChangeDispatcher.AddObject(StateChangedDelegate, cam);
                return;
            }

            // other content
            cameo.RecordingTool.State = CameoToolState.Disabled;
        }

        private void OnCameoDeRegistered(ICameo cameo, ICameoContent oldContent)
        {
            if (oldContent == null)
            {
                return;
            }

            var cam = oldContent.CameoDisplayable.Extract<ICamera>();
            if (cam == null)
            {
                return;
            }

            // Unhooks under the same support check used when hooking, evaluated now for the old
            // content.
            if (DoesCameoSupportRecording(oldContent) == true)
            {
                stateChangeDispatcher.RemoveObject(StateChangedDelegate, cam);
                cameo.RecordingTool.Click -= OnRecording;
            }
        }

        /// <summary>
        /// The pane's own state decides the direction: Stopped starts, Started or Disabled stops,
        /// and the action targets the clicked pane's camera.
        /// </summary>
        private void OnRecording(ICameo cameo)
        {
           // An empty pane yields null through the conditional access and the click is ignored.
           ICamera camera = cameo.Content?.CameoDisplayable.Extract<ICamera>();
           if (camera == null)
           {
               return;
           }
           if ((cameo.RecordingTool.State == CameoToolState.Stopped))
           {
               StartRecording(camera);
           }
           else
           {
               StopRecording(camera);
           }

        }

        private void OnStartRecordingOfSelectedCameo(object sender, EventArgs e)
        {
            StartRecordingOfSelectedCameo();
        }

        private void OnStopRecordingOfSelectedCameo(object sender, EventArgs e)
        {
            StopRecordingOfSelectedCameo();
        }

        /// <summary>
        /// indicates whether the SelectedCameo switch menu item is to be enabled (if true) or disabled (if false).
        /// </summary>
        /// <returns>indicates whether the menu item is to be enabled.</returns>
        public bool DoesSelectedCameoSupportsRecording()
        {
            // Example: with no selected pane this returns false, which RecordCameraTool reports as
            // IsEnabled false.
            var selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo == null)
            {
                return false;
            }

            return DoesCameoSupportRecording(selectedCameo.Content);
        }

        /// <summary>
        /// Checks run in order: no content, playback content, no camera, then permission and
        /// recording device; the first failing check returns false.
        /// </summary>
        private bool DoesCameoSupportRecording(ICameoContent content)
        {
            if (content == null)
            {
                return false;
            }

            // no manual recordings for playback
            if (content is IPlaybackVideoCameoContent)
            {
                return false;
            }

            var cam = content.CameoDisplayable.Extract<ICamera>();
            if (cam == null)
            {
                return false;
            }

            return DoesCameraSupportRecording(cam);
        }

        private bool DoesCameraSupportRecording(ICamera cam)
        {
            // Permission is checked first, so the recording device manager is not queried for
            // cameras the user may not record manually.
            if (userPermissions.ManualAlarmRecording(CameraDeviceData.FromCamera(cam)) == false)
            {
                return false;
            }
            var recordingDevice = recordingDeviceMgr.RecordingDevice(cam);
            return recordingDevice != null;
        }

        /// <summary>
        /// indicates whether the toolbar button is to be visible
        /// </summary>
        public bool IsSelectedCameoDeviceBypassed()
        {
            // Returns true only when the selected pane shows a camera that is not bypassed; no
            // selection, an empty pane or a pane without a camera give false, which hides
            // RecordCameraTool.
            var selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo == null || selectedCameo.Content == null)
            {
                return false;
            }
            var cam = selectedCameo.Content.CameoDisplayable.Extract<ICamera>();
            if (cam == null || cam.IsBypassed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// indicates whether the button state is actived (if true) or deactivated (if false).
        /// </summary>
        public bool IsSelectedCameoRecordingManually()
        {
            var selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo == null || selectedCameo.Content == null)
            {
                return false;
            }

            // playback is selected
            if (selectedCameo.Content is IPlaybackVideoCameoContent)
            {
                // Playback panes report false even when their camera is being recorded, so the
                // tool shows as unchecked there.
                return false;
            }

            var cam = selectedCameo.Content.CameoDisplayable.Extract<ICamera>();
            if (cam == null)
            {
                return false;
            }
            return IsCameraRecordingManually(cam);
        }

        private bool IsCameraRecordingManually(ICamera cam)
        {
            // Without a recording device the camera counts as not recording.
            var recordingDevice = recordingDeviceMgr.RecordingDevice(cam);
            if (recordingDevice == null)
            {
                return false;
            }
            return recordingDevice.IsManualRecordingOn(cam);
        }

        /// <summary>
        /// Disabled takes precedence: recordingPossible false with recording true gives Disabled;
        /// true and true gives Started; true and false gives Stopped.
        /// </summary>
        internal static void UpdateRecordIcon(ICamera cam, bool recording, bool recordingPossible)
        {
            CameoToolState targetState;
            if (recordingPossible == false)
            {
                targetState = CameoToolState.Disabled;
            }
            else if (recording == true)
            {
                targetState = CameoToolState.Started;
            }
            else
            {
                targetState = CameoToolState.Stopped;
            }

            // Every pane that shows the same camera instance gets the new state, not only the pane
            // that started the change.
            foreach (var cameo in CameoService.CameoService.Cameos)
            {
                if (cameo != null && cameo.Content != null)
                {
                    var deviceContent = cameo.Content.CameoDisplayable.Extract<ICamera>();
                    if (deviceContent != null)
                    {
                        // Only live video panes are updated; a playback pane of the same camera
                        // keeps its tool state.
                        if (cameo.Content is ILiveVideoCameoContent)
                        {
                            if (deviceContent.InstanceId == cam.InstanceId)
                            {
                                cameo.RecordingTool.State = targetState;
                            }
                        }
                    }
                }
            }
        }

        public void SwitchManualRecordingOnOffOfSelectedCameo()
        {
            // The direction follows the selected pane's recording state; with no selection the
            // query yields false, so the start path runs and shows the no-pane message.
            if (IsSelectedCameoRecordingManually() == true)
            {
                StopRecordingOfSelectedCameo();
            }
            else
            {
                StartRecordingOfSelectedCameo();
            }
        }

        private void StartRecordingOfSelectedCameo()
        {
            ICameo cameo = CameoService.CameoService.SelectedCameo;
            if (cameo == null)
            {
                MessageBox.Show(Resources.IDS_NOCAMEO_SELECTED_MESSAGEBOX);
                return;
            }
            // An empty selected pane is treated like a pane that shows no camera.
            ICamera camera = cameo.Content?.CameoDisplayable.Extract<ICamera>();
            if (camera == null)
            {
                MessageBox.Show(Resources.IDS_NOTACAMERA_MESSAGEBOX);
                return;
            }
            StartRecording(camera);
        }

        private void StartRecording(ICamera camera)
        {
            // The device is looked up on the calling thread so that a missing device can be
            // reported by message box before any work is queued.
            var recordingDevice = recordingDeviceMgr.RecordingDevice(camera);
            if (recordingDevice == null)
            {
                MessageBox.Show(Resources.IDS_WRONGCAMEO_SELECTED_MESSAGEBOX);
                return;
            }

            // The device call runs on a thread pool thread so the caller returns at once; this
            // method does not change any pane tool state itself.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadStartRecording), camera);
        }

        private void ThreadStartRecording(object obj)
        {
            var camera = (ICamera)obj;
            // The device is looked up again on the worker thread; if it is gone by then, the
            // request is dropped without a message.
            var recordingDevice = recordingDeviceMgr.RecordingDevice(camera);
            if (recordingDevice != null)
            {
                recordingDevice.StartRecording(camera);
            }
        }

        /// <summary>
        /// Runs on the UI thread when invoked through syncInvoke from ThreadStopRecording.
        /// </summary>
        private static void ErrorHandlerImpl(string message)
        {
            MessageBox.Show(message);
        }

        private void StopRecording(ICamera camera)
        {
            var recordingDevice = recordingDeviceMgr.RecordingDevice(camera);
            if (recordingDevice == null)
            {
                MessageBox.Show(Resources.IDS_WRONGCAMEO_SELECTED_MESSAGEBOX);
                return;
            }

            // do stop recording in a thread
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadStopRecording), camera);
        }

        private void ThreadStopRecording(object obj)
        {
            var camera = (ICamera)obj;

            // stop recording
            var recordingDevice = recordingDeviceMgr.RecordingDevice(camera);
            if (recordingDevice != null)
            {
                // A false result means the stop failed; Invoke runs ErrorHandlerImpl on the UI
                // thread and blocks this worker until it returns.
                var isOk = recordingDevice.StopRecording(camera);
                if (isOk == false)
                {
                    // display error message box
                    syncInvoke.Invoke(new Action<string>(ErrorHandlerImpl), new object[] { Resources.IDS_RECORDER_NOTRUNNING_MESSAGEBOX });
                }
            }
        }

        private void StopRecordingOfSelectedCameo()
        {
            ICameo cameo = CameoService.CameoService.SelectedCameo;
            if (cameo == null)
            {
                MessageBox.Show(Resources.IDS_NOCAMEO_SELECTED_MESSAGEBOX);
                return;
            }
            ICamera camera = cameo.Content?.CameoDisplayable.Extract<ICamera>();
            if (camera == null)
            {
                MessageBox.Show(Resources.IDS_NOTACAMERA_MESSAGEBOX);
                return;
            }
            StopRecording(camera);
        }

        /// <summary>
        /// Returns null, and so offers no entry, for a missing context, a control that is not a
        /// pane, non-video content, a missing or bypassed camera, or a camera that cannot be
        /// recorded.
        /// </summary>
        public Menu Menu(IContext context)
        {
            if (context == null)
            {
                return null;
            }
            var cameo = context.Control as ICameo;
            if (cameo == null)
            {
                return null;
            }
            var videoContent = cameo.Content as IVideoCameoContent;
            if (videoContent == null)
            {
                return null;
            }
            var camera = videoContent.Camera;
            if (camera == null || camera.IsBypassed)
            {
                return null;
            }

            MenuItem switchManualRecordingOnOff;

            ContextMenu contextMenu = new ContextMenu();

            if (DoesCameoSupportRecording(cameo.Content) == false)
            {
                return null;
            }

            // The entry offers the opposite of the current state: a camera being recorded gets the
            // stop item, any other gets the start item.
            if (IsCameraRecordingManually(camera) == true)
            {
                switchManualRecordingOnOff = new MenuItem(Resources.IDS_STOPRECORDCAMERA_MENU_DISPLAYNAME, OnStopRecordingOfSelectedCameo);
            }
            else
            {
                switchManualRecordingOnOff = new MenuItem(Resources.IDS_RECORDCAMERA_MENU_DISPLAYNAME, OnStartRecordingOfSelectedCameo);
            }
            // A merge order of -5 sorts this entry ahead of items with a higher merge order when
            // menus are merged.
            switchManualRecordingOnOff.MergeOrder = -5;
            contextMenu.MenuItems.Add(switchManualRecordingOnOff);

            return contextMenu;
        }

        public override Menu Menu(object tag)
        {
            // The tag must be a RecordingCameraDataObject, which is also used as an ICamera below;
            // any other tag gives no menu.
            var camera = tag as global::ObjectRepository.Packages.RecordingSettings.RecordingCameraDataObject;
            if (camera == null || camera.IsBypassed)
            {
                return null;
            }

            // No manual recording entry is offered while the selection is in playback.
            if (IsPlaybackMode())
            {
                return null;
            }


            if (DoesCameraSupportRecording(camera) == false)
            {
                return null;
            }

            MenuItem switchManualRecordingOnOff;
            if (IsCameraRecordingManually(camera) == true)
            {
                // The delegate captures this camera, so the item acts on it no matter which pane
                // is selected when it is clicked.
                switchManualRecordingOnOff = CreateMenuItem(Resources.IDS_STOPRECORDCAMERA_MENU_DISPLAYNAME, -5, delegate
                {
                    StopRecording(camera);    
                });
            }
            else
            {
                switchManualRecordingOnOff = CreateMenuItem(Resources.IDS_RECORDCAMERA_MENU_DISPLAYNAME, -5, delegate
                {
                    StartRecording(camera);    
                });                
            }

            var contextMenu = new System.Windows.Forms.ContextMenu();
            contextMenu.MenuItems.Add(switchManualRecordingOnOff);
            return contextMenu;
        }

        private static bool IsPlaybackMode()
        {
            // Playback mode means the selected pane lies in a playback cameo space or shows
            // playback video itself; with no selected pane the second test is false through the
            // conditional access.
            return CameoService.CameoService.GetFlexibleCameoSpace(CameoService.CameoService.SelectedCameo) is IPlaybackCameoSpace ||
                   CameoService.CameoService.SelectedCameo?.Content is IPlaybackVideoCameoContent;
        }
    }
}
