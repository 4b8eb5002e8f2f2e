/*
 * Base for fixed soft-key keyboard modes. Enter subscribes to the keyboard's redraw requests and
 * draws, and Leave unsubscribes, so each Enter needs a matching Leave. Soft keys are marshalled to
 * the GUI thread and handed to the subclass's ExecuteSoftKey. That method uses the helpers here
 * for sequences, default server, user events, cameo tools, fullscreen and playback. Most helpers
 * act on the cameo currently selected in the cameo service and do nothing when there is none.
 */
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Disclaimer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using CameoService = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
using Ixdalin.Vms.Client.OpClient.UserEvents;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Keyboard;
using log4net;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal abstract class ClientFixedModeBase : ISoftKeyMode
    {
        /// <summary>
        /// Used to log failures when creating or executing user event commands.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientFixedModeBase));

        protected readonly IKeyboard Keyboard;
        protected readonly ISoftKeyDisplay Display;
        protected readonly ISoftKeyModeSwitcher Switcher;
        protected readonly IMonitorSelectionProvider Selection;
        protected readonly IJoystickModeSwitcher JoystickModeSwitcher;
        protected readonly bool IsMultisite;
        private readonly ICentralServerManager centralServerManager;

        /// <summary>
        /// Maps a soft key to an action; it is called only through OnSoftKey, on the GUI thread.
        /// </summary>
        protected abstract void ExecuteSoftKey(KeyboardKey key);

        /// <summary>
        /// Called on Enter and on every redraw request while the mode is active.
        /// </summary>
        protected abstract void DrawDisplay();

        protected ClientFixedModeBase(
            IKeyboard theKeyboard,
            ISoftKeyDisplay theDisplay,
            IMonitorSelectionProvider theSelection,
            ISoftKeyModeSwitcher theSwitcher,
            IJoystickModeSwitcher theJoystickModeSwitcher,
            bool isMultisite,
            ICentralServerManager centralServerManager)
        {
            Keyboard = theKeyboard;
            Selection = theSelection;
            Display = theDisplay;
            Switcher = theSwitcher;
            JoystickModeSwitcher = theJoystickModeSwitcher;
            IsMultisite = isMultisite;
            this.centralServerManager = centralServerManager;
        }

        public void Enter()
        {
            // The subscription is made before the first draw and removed in Leave, so an inactive
            // mode does not redraw.
            Keyboard.RequestRedraw += KeyboardRequestRedraw;
            DrawDisplay();
        }

        private void KeyboardRequestRedraw(object sender, EventArgs e)
        {
            DrawDisplay();
        }

        public void Leave()
        {
            Keyboard.RequestRedraw -= KeyboardRequestRedraw;
        }

        public void OnSoftKey(KeyboardKey key)
        {
            // Key actions touch cameos and forms, so they are run through GuiHost.Invoke.
            GuiHost.Invoke(() =>
           {
               ExecuteSoftKey(key);
           });
        }

        protected void SequenceLoad()
        {
            // The keyboard collects the number and calls back with it; a sequence that cannot be
            // shown makes the keyboard signal an error.
            Keyboard.ReadSequenceNumber(OnSequenceNumberEntered);
        }

        private void OnSequenceNumberEntered(int sequenceNr)
        {
            if (!Selection.Current.DisplaySequence(sequenceNr))
            {
                Keyboard.SignalError();
            }
        }

        protected void SequencePlayPause()
        {
            ISequenceController sequenceController = Selection.Current.GetSequenceController();

            if (sequenceController != null)
            {
                // Toggles between play and pause; with no sequence on the selected cameo the key
                // does nothing.
                sequenceController.IsPlaying = !sequenceController.IsPlaying;
            }
        }

        protected void SequenceStepForward()
        {
            ISequenceController sequenceController = Selection.Current.GetSequenceController();

            if (sequenceController != null)
            {
                sequenceController.StepForward();
            }
        }

        protected void SequenceStepBackward()
        {
            ISequenceController sequenceController = Selection.Current.GetSequenceController();

            if (sequenceController != null)
            {
                sequenceController.StepBackward();
            }
        }

        protected void SetDefaultServer()
        {
            // Outside multisite mode the key is ignored.
            if (IsMultisite)
            {
                Keyboard.ReadDefaultServerNumber(OnServerNumberEntered);
            }
        }

        private void OnServerNumberEntered(int defaultServerNumber)
        {
            if (!Selection.Current.SetDefaultServerNumber(defaultServerNumber))
            {
                Keyboard.SignalError();
            }
        }

        protected void FireUserEvent(int nr)
        {
            // The main server is used by default. In multisite mode the server whose number equals
            // the keyboard's default server is used instead, and First throws if none matches.
            var serverId = centralServerManager.MainServer.ServerId;
            if (IsMultisite)
            {
                serverId = centralServerManager.GetServers()
                    .First((s) => s.ServerNumber == Keyboard.DefaultServerNr)
                    .ServerId;
            }

            try
            {
                // A null command is skipped. An ArgumentException from creating or executing it is
                // logged and not rethrown.
                FireUserEventCommand command = FireUserEventCommand.CreateCmdsFromConfig(serverId, nr);
                command?.Execute();
            }
            catch (ArgumentException ex)
            {
                Logger.Error(ex.Message);
            }
        }

        protected static void CloseCameo()
        {
            ICameo selectedCameo = CameoService.CameoService.SelectedCameo;
            // Alarm cameos are never closed from the keyboard.
            if (selectedCameo != null && !CameoService.CameoService.IsAlarmCameo(selectedCameo))
            {
                selectedCameo.Close();
            }
        }

        protected static void ChangeGranularity(int value)
        {
            IFlexibleCameoSpace cameoSpace = CameoService.CameoService.GetFlexibleCameoSpace(CameoService.CameoService.SelectedCameo);
            if (cameoSpace != null)
            {
                // The value is added as a step, e.g. +1 or -1 changes the granularity level by
                // one.
                cameoSpace.GranularityLevel += value;
            }
        }

        protected static void ToggleCameoBar()
        {
            ICameoSpace cameoSpace = CameoService.CameoService.GetCameoSpace(CameoService.CameoService.SelectedCameo);
            if (cameoSpace == null)
            {
                return;
            }

            // Flips bar visibility for the selected cameo's space; without a space nothing
            // changes.
            cameoSpace.ShowBars = !cameoSpace.ShowBars;
        }

        protected static void ToggleCameoMaximization()
        {
            ICameo selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo != null)
            {
                selectedCameo.MaximizeTool.OnClick();
            }
        }

        protected void ToggleInstantPlayback()
        {
            ICameo selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo == null)
            {
                return;
            }

            // The tool is clicked first and its new state read afterwards: Latched means instant
            // playback is on, so the joystick drives jog shuttle; otherwise it returns to
            // selection mode.
            selectedCameo.PlaybackTool.OnClick();
            if (selectedCameo.PlaybackTool.State == CameoToolState.Latched)
            {
                JoystickModeSwitcher.EnterJogshuttleMode();
            }
            else
            {
                JoystickModeSwitcher.EnterSelectionMode();
            }
        }

        protected static void ToggleAudio()
        {
            ICameo selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo != null)
            {
                selectedCameo.AudioTool.OnClick();
            }
        }

        protected static void ToggleRecording()
        {
            ICameo selectedCameo = CameoService.CameoService.SelectedCameo;
            if (selectedCameo != null)
            {
                selectedCameo.RecordingTool.OnClick();
            }
        }

        protected static void ToggleFullscreen()
        {
            // The cameo space is treated as a WinForms control to find its monitor form; a space
            // that is not a control does nothing.
            Control monitorForm = CameoService.CameoService.GetCameoSpace(CameoService.CameoService.SelectedCameo) as Control;
            if (monitorForm == null)
            {
                return;
            }

            IMonitorForm form = MonitorService.FindMonitorForm(monitorForm);

            if (form.IsFullscreen)
            {
                form.LeaveFullscreen();
            }
            else
            {
                form.EnterFullscreen(monitorForm);
            }
        }

        protected static void TogglePlayback()
        {
            // Switches the whole UI between live and playback; entering playback stops if the user
            // declined the disclaimer.
            if (UIStatemachine.Instance.State == UIState.Playback)
            {
                UIStatemachine.Instance.EnterLive();
            }
            else
            {
                if (DisclaimerForm.UserDeclinedDisclaimer())
                {
                    return;
                }

                UIStatemachine.Instance.EnterPlayback();
            }
        }
    }
}
