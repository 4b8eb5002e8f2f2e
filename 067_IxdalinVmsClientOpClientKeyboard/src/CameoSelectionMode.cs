/*
 * Lets the joystick move the cameo selection while in selection mode. A JoystickADC turns pan and
 * tilt deflections into repeated discrete moves, and each move selects the adjacent cameo in that
 * direction. Each move sets KeepSelectionMode while the selection changes, so navigating does not
 * switch to PTZ. The shot button switches to jog shuttle or PTZ control for the selected cameo.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using CameoService = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal class CameoSelectionMode : SelectionMode
    {
        private readonly JoystickADC adc;

        public CameoSelectionMode(IMonitorSelectionProvider theSelection, IJoystickModeSwitcher theSwitcher)
            : base(theSelection, theSwitcher)
        {
            adc = new JoystickADC(Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<Ixdalin.HostApplication.GuiHost.IInvokationService>());
            // Timing values for repeating a held deflection, in milliseconds.
            adc.RepeatDelayMs = 600;
            adc.RepeatIntervalMs = 400;
            adc.TopMove = (() =>
            {
                MoveTo(CameoService.CameoService.FindTopAdjacentCameo(CameoService.CameoService.SelectedCameo));
            });
            adc.BottomMove = (() =>
            {
                MoveTo(CameoService.CameoService.FindBottomAdjacentCameo(CameoService.CameoService.SelectedCameo));
            });
            adc.LeftMove = (() =>
            {
                MoveTo(CameoService.CameoService.FindLeftAdjacentCameo(CameoService.CameoService.SelectedCameo));
            });
            adc.RightMove = (() =>
            {
                MoveTo(CameoService.CameoService.FindRightAdjacentCameo(CameoService.CameoService.SelectedCameo));
            });
        }

        private void MoveTo(ICameo c)
        {
            // KeepSelectionMode is set only during the assignment, so a selection change handled
            // meanwhile stays in selection mode instead of entering PTZ.
            selection.Current.KeepSelectionMode = true;
            // A null neighbour means no cameo lies in that direction, and the selection stays
            // where it is.
            if (c != null)
            {
                CameoService.CameoService.SelectedCameo = c;
            }

            selection.Current.KeepSelectionMode = false;
        }

        public override void OnJoystick(double pan, double tilt, double zoom)
        {
            // Analog selection ignores joystick navigation here; otherwise only pan and tilt are
            // passed to the ADC.
            if (selection.IsAnalog)
            {
                return;
            }

            adc.SetPan(pan);
            adc.SetTilt(tilt);
        }

        public override void OnShot()
        {
            // Jog shuttle is preferred over PTZ; if neither is available the shot does nothing.
            if (selection.Current.HasJogShuttleController())
            {
                switcher.EnterJogshuttleMode();
            }
            else if (selection.Current.HasPtzController())
            {
                switcher.EnterPtzMode();
            }
        }
    }
}
