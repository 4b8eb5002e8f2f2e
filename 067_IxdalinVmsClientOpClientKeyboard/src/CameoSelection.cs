/*
 * Tracks the cameo selected in the client and copies it into the keyboard's monitor group, monitor
 * and camera numbers. It also carries out keyboard requests against that cameo. Enter subscribes
 * to the cameo service's selection and content events and replays the current selection. Leave
 * unsubscribes and clears the cached cameo, camera and observed index. The cached cameo and camera
 * are written by the handlers, SelectMonitor and DisplayCamera, and read by the PTZ, jog shuttle
 * and sequence controller factories. The joystick is switched between selection, PTZ and jog
 * shuttle mode depending on what the cameo shows.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.PtzController;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using CameoService = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Sequences;
using System;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal class CameoSelection : IMonitorSelectionMode
    {
        #region Private Fields

        private readonly IKeyboard keyboard;
        private readonly IJoystickModeSwitcher joystickModeSwitcher;
        private readonly bool isMultisite;
        private readonly INonGraphicalUserOptions userOptions;
        private readonly ICameraDiscoveryService cameraFinder;
        private readonly ICameoSequenceDiscoveryService sequenceFinder;
        private readonly ICameoSequenceService sequenceService;
        private readonly ISequenceLoaderService sequenceLoader;
        private readonly ICameoSequenceOperandFactory sequenceOperandFactory;
        private readonly ICentralServerManagerInfo centralServerInfoProvider;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;
        /// <summary>
        /// Cameo space whose IndexChanged event is subscribed; kept so the handler can be detached
        /// before another space is observed and on Leave.
        /// </summary>
        private ICameoIndex observedCameoIndex;
        /// <summary>
        /// Cameo that keyboard commands act on; set by selection changes, SelectMonitor, and
        /// cleared by Leave.
        /// </summary>
        private ICameo cameo;
        /// <summary>
        /// Camera extracted from the cached cameo's displayable; may be null when the cameo shows
        /// no camera.
        /// </summary>
        private ICamera camera;

        #endregion Private Fields

        #region Construction

        /// <summary>
        /// Keyboard, switcher and options come from the caller; the remaining services are resolved
        /// once here from the service provider rather than on each call.
        /// </summary>
        public CameoSelection(IKeyboard theKeyboard, IJoystickModeSwitcher theJoystickModeSwitcher, bool isMultisite,
            INonGraphicalUserOptions userOptions)
        {
            keyboard = theKeyboard;
            joystickModeSwitcher = theJoystickModeSwitcher;
            this.isMultisite = isMultisite;
            this.userOptions = userOptions;
            cameraFinder = ServiceProvider.GetObject<ICameraDiscoveryService>();
            sequenceFinder = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>();
            sequenceLoader = ServiceProvider.GetObject<ISequenceLoaderService>();
            sequenceOperandFactory = ServiceProvider.GetObject<ICameoSequenceOperandFactory>();
            sequenceService = ServiceProvider.GetObject<ICameoSequenceService>();
            centralServerInfoProvider = ServiceProvider.GetObject<ICentralServerManagerInfo>();
            cameoDisplayableProxyFactory = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
        }

        #endregion Construction

        #region IMonitorSelectionMode

        public void Enter()
        {
            keyboard.SkipMonitorGroupSelection = false;

            // In multisite mode a default server is chosen: the saved option if it names a known
            // server, otherwise the first server with available config, which is then saved back
            // to the options.
            if (isMultisite)
            {
                if (IsValidServerNumber(userOptions.KeyboardDefaultServerLogicalNumber))
                {
                    keyboard.DefaultServerNr = userOptions.KeyboardDefaultServerLogicalNumber;
                }
                else if (centralServerInfoProvider.AllServersInfoWithAvailableConfig.Count > 0
                    && centralServerInfoProvider.AllServersInfoWithAvailableConfig[0].ServerNumber.HasValue)
                {
                    keyboard.DefaultServerNr = centralServerInfoProvider.AllServersInfoWithAvailableConfig[0].ServerNumber.Value;
                    userOptions.KeyboardDefaultServerLogicalNumber = keyboard.DefaultServerNr;
                }
            }

            // The handler is called right after subscribing, with the current selection and a null
            // deselected cameo, so the keyboard shows the present state without waiting for the
            // next change.
            CameoService.CameoService.SelectedCameoChanged += OnSelectedCameoChanged;
            CameoService.CameoService.SelectedCameoContentChanged += OnSelectedCameoContentChanged;
            OnSelectedCameoChanged(CameoService.CameoService.SelectedCameo, null);
            // This runs after the handler, so entering this mode ends in selection mode even if
            // the handler switched to PTZ.
            joystickModeSwitcher.EnterSelectionMode();
        }

        public void Leave()
        {
            CameoService.CameoService.SelectedCameoChanged -= OnSelectedCameoChanged;
            CameoService.CameoService.SelectedCameoContentChanged -= OnSelectedCameoContentChanged;

            // Detaching the index handler stops the old cameo space from updating the keyboard
            // once this mode is left.
            if (observedCameoIndex != null)
            {
                observedCameoIndex.IndexChanged -= OnCameoIndexChanged;
            }

            observedCameoIndex = null;
            cameo = null;
            camera = null;
        }

        /// <summary>
        /// Handler for <see cref="ICameoIndex.IndexChanged"/>
        /// </summary>
        private void OnCameoIndexChanged(object sender, EventArgs e)
        {
            // Uses the index of the selected cameo, not the sender. Cameo space indexes are
            // 0-based and keyboard monitor numbers 1-based, so index 2 shows as monitor 3.
            keyboard.MonitorNr = observedCameoIndex.GetIndex(CameoService.CameoService.SelectedCameo) + 1;
        }

        /// <summary>
        /// Handler for <see cref="CameoService.CameoService.SelectedCameoChanged"/>
        /// </summary>
        private void OnSelectedCameoChanged(ICameo selected, ICameo deselected)
        {
            // A null selection leaves the cached cameo, camera and keyboard numbers as they were.
            if (selected == null)
            {
                return;
            }

            cameo = selected;
            camera = cameo.Displayable.Extract<ICamera>();
            ICameoSpace cameoSpace = CameoService.CameoService.GetCameoSpace(selected);

            // The previous space's handler is removed before the new one is attached, so only the
            // current space drives MonitorNr.
            if (observedCameoIndex != null)
            {
                observedCameoIndex.IndexChanged -= OnCameoIndexChanged;
            }

            observedCameoIndex = null;

            if (cameoSpace != null)
            {
                observedCameoIndex = cameoSpace;
                observedCameoIndex.IndexChanged += OnCameoIndexChanged;
                keyboard.MonitorGroupNr = CameoService.CameoService.GetMonitorNr(cameoSpace);

                // Only flexible cameo spaces report a monitor and camera number; other spaces show
                // monitor 0 and camera 0 under their group number.
                if (cameoSpace is IFlexibleCameoSpace)
                {
                    keyboard.MonitorNr = cameoSpace.GetIndex(selected) + 1;
                    // Multisite systems use the multisite logical number, which includes the
                    // server; single-site systems use the plain logical number.
                    int cameraNumber = (isMultisite)
                        ? cameraFinder.GetMultisiteLogicalNumber(camera)
                        : cameraFinder.GetLogicalNumber(camera);
                    keyboard.LogicalNr = cameraNumber;
                }
                else
                {
                    keyboard.MonitorNr = 0;
                    keyboard.LogicalNr = 0;
                }
            }
            else
            {
                // Without a cameo space, group, monitor and camera are all shown as 0.
                keyboard.MonitorGroupNr = 0;
                keyboard.MonitorNr = 0;
                keyboard.LogicalNr = 0;
            }

            // PTZ mode is entered automatically only when the option is on, KeepSelectionMode is
            // not set, a camera exists and the dome service supports it; otherwise the joystick
            // stays in selection mode.
            if (userOptions.AutomaticKeyboardPtzModeOnDomeSelection && !KeepSelectionMode && camera != null && HasPtzController())
            {
                joystickModeSwitcher.EnterPtzMode();
            }
            else
            {
                joystickModeSwitcher.EnterSelectionMode();
            }
        }

        private void OnSelectedCameoContentChanged(ICameo selectedCameo, ICameoContent oldContent)
        {
            if (selectedCameo == null)
            {
                return;
            }

            // Content changed inside the same cameo, so only the camera and its logical number are
            // refreshed; group and monitor numbers stay as they are.
            camera = cameo.Displayable.Extract<ICamera>();
            keyboard.LogicalNr = (isMultisite) ? cameraFinder.GetMultisiteLogicalNumber(camera) : cameraFinder.GetLogicalNumber(camera);

            if (userOptions.AutomaticKeyboardPtzModeOnDomeSelection && !KeepSelectionMode && camera != null && HasPtzController())
            {
                joystickModeSwitcher.EnterPtzMode();
            }
            else
            {
                joystickModeSwitcher.EnterSelectionMode();
            }
        }

        public bool SelectMonitor(int groupNr, int monitorNr)
        {
            // The lookup and selection run on the GUI thread through GuiHost.Invoke, and the boxed
            // result is cast back to bool.
            return (bool)GuiHost.Invoke(() =>
            {
                // The group number resolves to a cameo space; a group that is not a flexible space
                // fails the selection.
                IFlexibleCameoSpace cameoSpace = CameoService.CameoService.GetCameoSpaceFromMonitor(groupNr) as IFlexibleCameoSpace;
                if (cameoSpace == null)
                {
                    return false;
                }

                // The keyboard's 1-based monitor number becomes a 0-based index, e.g. monitor 1
                // becomes index 0. It must lie within MinIndex..MaxIndex inclusive.
                int monitorNumber = monitorNr - 1;
                if (cameoSpace.MinIndex > monitorNumber || monitorNumber > cameoSpace.MaxIndex)
                {
                    return false;
                }

                cameo = cameoSpace.GetCameo(monitorNumber);
                if (cameo == null)
                {
                    return false;
                }

                CameoService.CameoService.SelectedCameo = cameo;
                CameoService.CameoService.Focus(cameo);
                camera = cameo.Displayable.Extract<ICamera>();
                // A monitor picked from the keyboard always leaves the joystick in selection mode.
                joystickModeSwitcher.EnterSelectionMode();
                return true;
            });
        }

        public bool DisplayCamera(int cameraNr)
        {
            bool failed = false;

            // Multisite camera numbers carry the server in the ten-thousands. A short number gets
            // the default server added: 42 with server 3 becomes 30042, while 30042 / 10000 = 3 is
            // left as entered.
            if (isMultisite && (cameraNr / 10000) == 0)
            {
                cameraNr += 10000 * keyboard.DefaultServerNr;
            }

            ICamera newCamera = (isMultisite)
                ? cameraFinder.FindCameraByMultisSiteLogicalNumber(cameraNr)
                : cameraFinder.FindCamera(cameraNr);
            if (newCamera == null)
            {
                return false;
            }

            camera = newCamera;
            // The displayable is replaced on the GUI thread. The lambda sets failed, which is read
            // after Invoke returns.
            GuiHost.Invoke(() =>
            {
                cameo.Displayable = cameoDisplayableProxyFactory.CreateCameoDisplayable(camera);
                // The proxy factory signals that no displayable could be made for the camera by
                // returning a NullDisplayable.
                if (cameo.Displayable.Extract<NullDisplayable>() != null)
                {
                    failed = true;
                }
            });

            if (failed)
            {
                return false;
            }

            // Jog shuttle takes precedence over PTZ; if the cameo supports neither, the joystick
            // mode is left unchanged.
            if (HasJogShuttleController())
            {
                joystickModeSwitcher.EnterJogshuttleMode();
            }
            else if (HasPtzController())
            {
                joystickModeSwitcher.EnterPtzMode();
            }

            return true;
        }

        public bool HasPtzController()
        {
            if (cameo == null)
            {
                return false;
            }

            // Playback content never gets PTZ control, even for a dome camera.
            if (cameo.Content is IPlaybackVideoCameoContent)
            {
                return false;
            }

            // The dome service registered under "RMDS" decides from the camera's device data
            // whether PTZ control is possible.
            IDomeService domeService = ServiceProvider.GetObject<IDomeService>("RMDS");
            return domeService.WorksWith(CameraDeviceData.FromCamera(camera));
        }

        public IPtzController GetPtzController()
        {
            // A new DomeController is built on each call for the cached camera, using the system
            // timers factory.
            return new DomeController(camera, keyboard, ServiceProvider.GetObject<PTZHandlerDispatcher>(), ServiceProvider.GetObject<ITimerFactory>("SystemTimersTimerFactory"));
        }

        public bool HasJogShuttleController()
        {
            if (cameo == null)
            {
                return false;
            }

            // Only playback video content offers jog shuttle control.
            return cameo.Content is IPlaybackVideoCameoContent;
        }

        public IJogShuttleController GetJogShuttleController()
        {
            // This check keeps GetMediaPlayer's cast from seeing content that is not playback
            // video.
            if (!HasJogShuttleController())
            {
                return null;
            }

            return new JogShuttleController(GetMediaPlayer(cameo));
        }

        private static IMediaPlayer GetMediaPlayer(ICameo cameo)
        {
            return ((IPlaybackVideoCameoContent)cameo.Content).Player;
        }

        public bool HasSequenceController()
        {
            // The sequence finder is asked for a sequence running on the cached cameo; none means
            // no controller.
            ISequence sequence = sequenceFinder.Find(cameo);
            return (sequence != null);
        }

        public ISequenceController GetSequenceController()
        {
            ISequence sequence = sequenceFinder.Find(cameo);

            if (sequence != null)
            {
                // A new controller wraps the found sequence on each call.
                return new SequenceController(sequence);
            }

            return null;
        }

        private Guid DisplayCameoSequence(ICameo c, int logicalNumber)
        {
            // The operand ties the loaded sequence to the given cameo; the same operand is passed
            // to StartSequencing.
            ISequenceOperand operand = sequenceOperandFactory.Create(c);
            ISequence sequence = sequenceLoader.Load(logicalNumber, operand);

            if (sequence != null)
            {
                sequenceService.StartSequencing(sequence, operand, true);
                return sequence.RuntimeID;
            }
            else
            {
                // Guid.Empty signals that no sequence with that logical number was loaded;
                // DisplaySequence turns this into false.
                return Guid.Empty;
            }
        }

        public bool DisplaySequence(int sequenceNr)
        {
            return (DisplayCameoSequence(cameo, sequenceNr) != Guid.Empty);
        }

        public InstanceId CameraId
        {
            get
            {
                // InstanceId.Empty is returned while no camera is cached, e.g. after Leave.
                if (camera != null)
                {
                    return camera.InstanceId;
                }
                else
                {
                    return InstanceId.Empty;
                }
            }
        }

        /// <summary>
        /// Set by callers around programmatic selection changes to stop the selection handler from
        /// switching to PTZ mode.
        /// </summary>
        public bool KeepSelectionMode { get; set; }

        public bool SetDefaultServerNumber(int newDefaultServerNumber)
        {
            if (!IsValidServerNumber(newDefaultServerNumber))
            {
                return false;
            }
            // A valid number is stored on the keyboard and saved in the user options.
            keyboard.DefaultServerNr = newDefaultServerNumber;
            userOptions.KeyboardDefaultServerLogicalNumber = keyboard.DefaultServerNr;
            return true;
        }

        private bool IsValidServerNumber(int newDefaultServerNumber)
        {
            // The number must be 1..9999 inclusive, e.g. 0 and 10000 fail at once, and must match
            // a server that has config available.
            if (newDefaultServerNumber > 9999 || newDefaultServerNumber < 1)
            {
                return false;
            }

            foreach (ICentralServerProxyInfo info in centralServerInfoProvider.AllServersInfoWithAvailableConfig)
            {
                if (info.ServerNumber == newDefaultServerNumber)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion IMonitorSelectionMode
    }
}
