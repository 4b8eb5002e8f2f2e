/*
 * Soft-key mode shown after keyboard login. It draws start-recording, stop-recording and logoff
 * bitmaps and acts on soft keys 5, 6 and 7. The recording keys look up the camera of the current
 * selection mode through the event manager and start or stop alarm recording on it. The logoff key
 * leaves the selection mode, logs the keyboard out, detaches this handler and sends null keyboard
 * credentials. Enter subscribes to redraw requests and Leave unsubscribes, so redraws happen only
 * while the mode is active.
 */
using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Shared.Keyboard
{
    internal class SoftkeyHandler : ISoftKeyMode
    {
        private readonly IKeyboard keyboard;
        private readonly ISoftKeyDisplay display;
        private readonly IMonitorSelectionProvider selection;

        public SoftkeyHandler(IKeyboard theKeyboard, ISoftKeyDisplay theDisplay, IMonitorSelectionProvider theSelection)
        {
            keyboard = theKeyboard;
            display = theDisplay;
            selection = theSelection;
        }

        public void Enter()
        {
            DrawDisplay();
            // Drawn once on entry and again on each redraw request until Leave.
            keyboard.RequestRedraw += KeyboardRequestRedraw;
        }

        private void KeyboardRequestRedraw(object sender, EventArgs e)
        {
            DrawDisplay();
        }

        public void Leave()
        {
            keyboard.RequestRedraw -= KeyboardRequestRedraw;
        }

        private void DrawDisplay()
        {
            // Clearing first leaves only these three bitmaps on the display.
            display.ClearDisplay();
            display.DrawBitmap(5, 2, BitmapCache.StartManualRecording);
            display.DrawBitmap(6, 2, BitmapCache.StopManualRecording);
            display.DrawBitmap(7, 2, BitmapCache.Logoff);
        }

        public void OnSoftKey(KeyboardKey key)
        {
            // Any key other than Soft5, Soft6 or Soft7 is ignored.
            switch (key)
            {
                case KeyboardKey.Soft5:
                    OnStartAlarmRecording();
                    break;
                case KeyboardKey.Soft6:
                    OnStopAlarmRecording();
                    break;
                case KeyboardKey.Soft7:
                    OnLogout();
                    break;
            }
        }

        private IRecordingCtrl GetRecordingCtrl()
        {
            // Yields null when the device for the current camera id is not an ICamera, and the
            // callers then do nothing.
            var camera = ServiceProvider.GetObject<IEventManager>().GetDevice(selection.Current.CameraId.ObjectId) as ICamera;
            return camera != null ? camera.GetRecordingCtrl() : null;
        }

        private void OnStartAlarmRecording()
        {
            var recordingCtrl = GetRecordingCtrl();
            if (recordingCtrl != null)
            {
                // The same new GUID is passed both inside the alarm data and as the separate last
                // argument.
                var alarmId = Guid.NewGuid();
                recordingCtrl.StartAlarmRecording(false, new AlarmData(alarmId, "Keyboard"), alarmId);
            }
        }

        private void OnStopAlarmRecording()
        {
            var recordingCtrl = GetRecordingCtrl();
            if (recordingCtrl != null)
            {
                recordingCtrl.StopAlarmRecording();
            }
        }

        private void OnLogout()
        {
            // The selection mode is left, the keyboard logged out and the redraw subscription
            // removed; the null credentials step is skipped when GetObject returns no service.
            selection.Current.Leave();
            keyboard.Logout();
            Leave();
            IUserAuthenticationService authService =
                ServiceProvider.GetObject<IUserAuthenticationService>();
            if (authService != null)
            {
                authService.Authenticate(null, Core.AuthApplicationType.Keyboard);
            }
        }
    }
}
