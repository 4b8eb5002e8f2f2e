// Stand-in for the IntuiKey keyboard library's modes: the joystick modes (selection, PTZ, jog/shuttle), the soft-key
// modes and the monitor selection modes a keyboard's numbers go to. Written from the callers in 067 and 322.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Service.Service.Shared.Services;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;

namespace Ixdalin.Vms.Shared.Keyboard
{
    /// <summary>The keyboard of a workstation, started with the application.</summary>
    public interface IKeyboardPlugIn
    {
        void Start();

        void Stop();
    }

    /// <summary>Where the keyboard's monitor and camera numbers go (image panes, analog monitors).</summary>
    public interface IMonitorSelectionMode
    {
        void Enter();
        void Leave();
        bool SelectMonitor(int groupNr, int monitorNr);
        bool DisplayCamera(int cameraNr);
        bool DisplaySequence(int sequenceNr);
        bool SetDefaultServerNumber(int newDefaultServerNumber);
        bool HasPtzController();
        IPtzController GetPtzController();
        bool HasJogShuttleController();
        IJogShuttleController GetJogShuttleController();
        bool HasSequenceController();
        ISequenceController GetSequenceController();
        InstanceId CameraId { get; }
        bool KeepSelectionMode { get; set; }
    }

    /// <summary>The monitor selection mode the keyboard works in now.</summary>
    public interface IMonitorSelectionProvider
    {
        IMonitorSelectionMode Current { get; }
        bool IsAnalog { get; }
    }

    public interface IJoystickModeSwitcher
    {
        void EnterSelectionMode();
        void EnterPtzMode();
        void EnterJogshuttleMode();
    }

    /// <summary>What the joystick and its keys do in one mode.</summary>
    public interface IJoystickMode
    {
        void Enter();
        void Leave();
        void OnShot();
        void OnFocusMinus();
        void OnFocusPlus();
        void OnIrisMinus();
        void OnIrisPlus();
        void OnJoystick(double pan, double tilt, double zoom);
    }

    public interface IJogShuttleController
    {
        void Move(TimeSpan offset);
        double Speed { get; set; }
        void IncSpeed();
        void DecSpeed();
        void MoveToNextFrame();
        void MoveToPreviousFrame();
    }

    public interface ISequenceController
    {
        bool IsPlaying { get; set; }
        void StepForward();
        void StepBackward();
    }

    /// <summary>Moves the selected dome: focus and iris, each step +1 or -1.</summary>
    public interface IPtzController
    {
        void Focus(int focus);
        void Iris(int iris);
    }

    /// <summary>Hands the keyboard's PTZ calls to the dome's PTZ handler.</summary>
    public class PTZHandlerDispatcher
    {
        public PTZHandlerDispatcher(IPTZHandler handler)
        {
            Handler = handler;
        }

        public IPTZHandler Handler { get; private set; }
    }

    /// <summary>Switches the joystick between its modes; the keyboard's joystick goes to the active one.</summary>
    public class JoystickModeController : IJoystickModeSwitcher
    {
        public JoystickModeController(IKeyboard keyboard)
        {
            ((IntuiKeyboardBase)keyboard).JoystickModes = this;
        }

        public IJoystickMode SelectionMode { get; set; }
        public IJoystickMode PtzMode { get; set; }
        public IJoystickMode JogShuttleMode { get; set; }
        public IJoystickMode Current { get; private set; }

        public void EnterSelectionMode() { Enter(SelectionMode); }
        public void EnterPtzMode() { Enter(PtzMode); }
        public void EnterJogshuttleMode() { Enter(JogShuttleMode); }

        private void Enter(IJoystickMode mode)
        {
            if (mode == Current)
                return;
            if (Current != null)
                Current.Leave();
            Current = mode;
            if (Current != null)
                Current.Enter();
        }
    }

    /// <summary>The soft-key modes in the order added; the first added is entered at once.</summary>
    public class SoftKeyModeController : ISoftKeyModeSwitcher
    {
        private readonly List<ISoftKeyMode> modes = new List<ISoftKeyMode>();
        private int current;

        public SoftKeyModeController(IKeyboard keyboard)
        {
            ((IntuiKeyboardBase)keyboard).SoftKeyModes = this;
        }

        public void AddMode(ISoftKeyMode mode)
        {
            modes.Add(mode);
            if (modes.Count == 1)
                mode.Enter();
        }

        public void SwitchNext() { Switch(1); }
        public void SwitchPrev() { Switch(modes.Count - 1); }

        private void Switch(int step)
        {
            if (modes.Count == 0)
                return;
            modes[current].Leave();
            current = (current + step) % modes.Count;
            modes[current].Enter();
        }

        internal void OnSoftKey(KeyboardKey key)
        {
            if (modes.Count > 0)
                modes[current].OnSoftKey(key);
        }
    }

    /// <summary>The joystick selects: the base leaves the stick unused and the keys do nothing.</summary>
    public class SelectionMode : IJoystickMode
    {
        protected readonly IMonitorSelectionProvider selection;
        protected readonly IJoystickModeSwitcher switcher;

        public SelectionMode(IMonitorSelectionProvider theSelection, IJoystickModeSwitcher theSwitcher)
        {
            selection = theSelection;
            switcher = theSwitcher;
        }

        public virtual void Enter() { }
        public virtual void Leave() { }
        public virtual void OnShot() { }
        public virtual void OnFocusMinus() { }
        public virtual void OnFocusPlus() { }
        public virtual void OnIrisMinus() { }
        public virtual void OnIrisPlus() { }
        public virtual void OnJoystick(double pan, double tilt, double zoom) { }
    }

    /// <summary>The joystick's keys move the selected dome; Shot goes back to selection.</summary>
    public class PtzMode : SelectionMode
    {
        private IPtzController controller;

        public PtzMode(IKeyboard keyboard, IMonitorSelectionProvider theSelection)
            : base(theSelection, null)
        {
        }

        public override void Enter()
        {
            controller = selection.Current.HasPtzController() ? selection.Current.GetPtzController() : null;
        }

        public override void Leave() { controller = null; }
        public override void OnFocusMinus() { if (controller != null) controller.Focus(-1); }
        public override void OnFocusPlus() { if (controller != null) controller.Focus(1); }
        public override void OnIrisMinus() { if (controller != null) controller.Iris(-1); }
        public override void OnIrisPlus() { if (controller != null) controller.Iris(1); }
    }

    /// <summary>Turns the joystick's deflection into single moves: a push over half way moves once, and while held
    /// again after RepeatDelayMs and then every RepeatIntervalMs. The moves run on the GUI thread.</summary>
    public class JoystickADC
    {
        private readonly IInvokationService invoker;
        private readonly Timer timer;
        private Action held;

        public JoystickADC(IInvokationService invoker)
        {
            this.invoker = invoker;
            timer = new Timer(state => Run(held));
        }

        public int RepeatDelayMs { get; set; }
        public int RepeatIntervalMs { get; set; }
        public Action TopMove { get; set; }
        public Action BottomMove { get; set; }
        public Action LeftMove { get; set; }
        public Action RightMove { get; set; }

        private double pan;
        private double tilt;

        public void SetPan(double value) { pan = value; Update(); }
        public void SetTilt(double value) { tilt = value; Update(); }

        private void Update()
        {
            Action move = pan <= -0.5 ? LeftMove : pan >= 0.5 ? RightMove : tilt >= 0.5 ? TopMove : tilt <= -0.5 ? BottomMove : null;
            if (move == held)
                return;
            held = move;
            timer.Change(move == null ? Timeout.Infinite : RepeatDelayMs, move == null ? Timeout.Infinite : RepeatIntervalMs);
            Run(move);
        }

        private void Run(Action move)
        {
            if (move != null)
                invoker.BeginInvoke(() => move());
        }
    }

    /// <summary>The keyboard's numbers go to the image panes, or to the analog monitors once one was selected there.</summary>
    public class MonitorSelectionProvider : IMonitorSelectionProvider
    {
        private readonly IMonitorSelectionMode analog;
        private readonly IMonitorSelectionMode cameo;

        public MonitorSelectionProvider(IKeyboard keyboard, IMonitorSelectionMode analogMode, IMonitorSelectionMode cameoMode)
        {
            analog = analogMode;
            cameo = cameoMode;
            Current = cameo;
            keyboard.SelectMonitor = SelectMonitor;
            keyboard.DisplayCamera = cameraNr => Current.DisplayCamera(cameraNr);
            cameo.Enter();
        }

        public IMonitorSelectionMode Current { get; private set; }

        public bool IsAnalog { get { return Current == analog; } }

        private bool SelectMonitor(int groupNr, int monitorNr)
        {
            Current.Leave();
            foreach (var mode in new[] { cameo, analog })
            {
                if (mode == null)
                    continue;
                Current = mode;
                mode.Enter();
                if (mode.SelectMonitor(groupNr, monitorNr))
                    return true;
                mode.Leave();
            }
            Current = cameo;
            cameo.Enter();
            return false;
        }
    }

    /// <summary>The keyboard's numbers select an analog monitor and connect a camera to it.</summary>
    public class AnalogMonitorSelection : IMonitorSelectionMode
    {
        private readonly IJoystickModeSwitcher switcher;
        private readonly IAnalogMonitorService monitors;
        private readonly ICameraDiscoveryService cameras;
        private IAnalogMonitor monitor;
        private ICamera camera;

        private IPTZHandler ptzHandler;

        public AnalogMonitorSelection(IKeyboard keyboard, IJoystickModeSwitcher switcher, PTZHandlerDispatcher dispatcher,
            IAnalogMonitorService monitorService, ICameraDiscoveryService cameraFinder, ILocalThreadSecurity threadSecurity = null)
        {
            this.switcher = switcher;
            monitors = monitorService;
            cameras = cameraFinder;
        }

        public void Enter() { }

        /// <summary>The handler that steers the domes of this login.</summary>
        public void SetPtzHandler(IPTZHandler handler)
        {
            ptzHandler = handler;
        }

        public void Clear()
        {
            Leave();
        }

        public void Leave()
        {
            monitor = null;
            camera = null;
        }

        public bool SelectMonitor(int groupNr, int monitorNr)
        {
            monitor = monitors == null ? null : monitors.FindAnalogMonitor(monitorNr);
            switcher.EnterSelectionMode();
            return monitor != null;
        }

        public bool DisplayCamera(int cameraNr)
        {
            var found = cameras.FindCamera(cameraNr);
            if (monitor == null || found == null || !monitors.Connect(monitor, found))
                return false;
            camera = found;
            return true;
        }

        public bool DisplaySequence(int sequenceNr) { return false; }
        public bool SetDefaultServerNumber(int newDefaultServerNumber) { return false; }
        public bool HasPtzController() { return false; }
        public IPtzController GetPtzController() { return null; }
        public bool HasJogShuttleController() { return false; }
        public IJogShuttleController GetJogShuttleController() { return null; }
        public bool HasSequenceController() { return false; }
        public ISequenceController GetSequenceController() { return null; }
        public InstanceId CameraId { get { return camera != null ? camera.InstanceId : InstanceId.Empty; } }
        public bool KeepSelectionMode { get; set; }
    }

    /// <summary>The soft keys' pictures: blank placeholders (the library's images are not in the files).</summary>
    public static class BitmapCache
    {
        private static Bitmap Blank() { return new Bitmap(32, 16); }

        public static readonly Bitmap LoadSequence = Blank(), SequenceBackward = Blank(), MaximizeImagePane = Blank(),
            ToggleLivePlayback = Blank(), MoreImagePanes = Blank(), LessImagePanes = Blank(), SwitchToTreeMode = Blank(),
            SequencePlayPause = Blank(), SequenceForward = Blank(), CloseImagePane = Blank(), ToggleInstantPlayback = Blank(),
            ToggleManualRecording = Blank(), ToggleAudio = Blank(), SwitchToNextPage = Blank(), UserEvent1 = Blank(),
            UserEvent2 = Blank(), UserEvent3 = Blank(), UserEvent4 = Blank(), ToggleImagePaneBars = Blank(),
            SetDefaultServer = Blank(), ToggleFullscreen = Blank(), StartManualRecording = Blank(),
            StopManualRecording = Blank(), Logoff = Blank();
    }
}
