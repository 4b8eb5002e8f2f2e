/*
 * Runs the joystick while it is in jog-shuttle mode on the selected monitor. Enter fetches the
 * jog-shuttle controller from the current selection and wires stick pan and tilt, through the
 * repeating JoystickADC, to frame steps and speed changes. Zoom sets the playback speed directly,
 * the focus keys jump four hours and the iris keys jump twenty minutes. Enter must run before the
 * focus, iris and joystick handlers, because they use the controller it fetches; Leave unbinds it
 * all again.
 */
using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal class JogShuttleModeHandler : IJoystickMode
    {
        private readonly IMonitorSelectionProvider selection;
        private readonly JoystickADC adc;
        private IJogShuttleController jogShuttleController;
        private double lastSpeed;

        private DateTime freeze = DateTime.UtcNow;
        private readonly TimeSpan freezeTime = new TimeSpan(0, 0, 2);

        public JogShuttleModeHandler(IMonitorSelectionProvider theSelection)
        {
            selection = theSelection;
            adc = new JoystickADC(ServiceProvider.GetObject<IInvokationService>()) { RepeatDelayMs = 700, RepeatIntervalMs = 500 };
        }

        #region IJoystickMode Members

        public void Enter()
        {
            jogShuttleController = selection.Current.GetJogShuttleController();
            lastSpeed = 0;
            adc.LeftMove = jogShuttleController.MoveToPreviousFrame;
            adc.RightMove = jogShuttleController.MoveToNextFrame;
            adc.TopMove = jogShuttleController.IncSpeed;
            adc.BottomMove = jogShuttleController.DecSpeed;
        }

        public void Leave()
        {
            jogShuttleController = null;
            adc.LeftMove = null;
            adc.RightMove = null;
            adc.TopMove = null;
            adc.BottomMove = null;
        }

        public void OnShot()
        {
            // Starts a two-second window in which OnJoystick drops all input, pan and tilt
            // included.
            freeze = DateTime.UtcNow + freezeTime;
        }

        public void OnFocusMinus()
        {
            jogShuttleController.Move(new TimeSpan(-TimeSpan.TicksPerHour * 4));
        }

        public void OnFocusPlus()
        {
            jogShuttleController.Move(new TimeSpan(TimeSpan.TicksPerHour * 4));
        }

        public void OnIrisMinus()
        {
            jogShuttleController.Move(new TimeSpan(-TimeSpan.TicksPerMinute * 20));
        }

        public void OnIrisPlus()
        {
            jogShuttleController.Move(new TimeSpan(TimeSpan.TicksPerMinute * 20));
        }

        public void OnJoystick(double pan, double tilt, double zoom)
        {
            if (DateTime.UtcNow < freeze)
                return;

            // Speed range -> [-8,-1/16] ^ [1/16,8]
            double speed = Math.Sign(zoom) * (Math.Pow(2, (Math.Abs(zoom) * 7)) / 16);

            // Zoom 1 gives 2^7/16 = 8, and zoom 0.5 gives about 0.71. A stick resting at zoom 0
            // after an earlier 0 sends nothing, so an idle stick does not pause the player again
            // on every update.
            if (!(speed == 0 && lastSpeed == 0))
            {
                // The controller is copied so that the queued setter uses the current one, even if
                // Leave clears the field before the setter runs.
                var controller = jogShuttleController;
                GuiHost.BeginInvoke(
                    () => controller.Speed = speed);
            }

            lastSpeed = speed;
            adc.SetPan(pan);
            adc.SetTilt(tilt);
        }

        #endregion
    }
}
