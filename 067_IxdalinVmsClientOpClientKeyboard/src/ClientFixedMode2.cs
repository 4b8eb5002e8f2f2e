/*
 * Defines the second fixed soft-key page, laid out like the first: DrawDisplay labels the keys and
 * ExecuteSoftKey runs the matching action from ClientFixedModeBase. Only keys 1, 2, 4, 7, 8, 9,
 * 10, 11 and 14 do anything. The other slots are drawn with a null bitmap and have no case, so
 * they stay blank and do nothing. Both methods check IsMultisite for the default-server key.
 */
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    /// <summary>
    /// The mode of the client keyboard that allows access to the bar bar toggling,
	/// user events, set default server and fullscreen
    /// </summary>
    internal class ClientFixedMode2 : ClientFixedModeBase
    {
        public ClientFixedMode2(IKeyboard theKeyboard,
                                ISoftKeyDisplay theDisplay,
                                IMonitorSelectionProvider theSelection,
                                ISoftKeyModeSwitcher theSwitcher,
                                IJoystickModeSwitcher theJoystickModeSwitcher,
                                bool isMultisite,
                                ICentralServerManager centralServerManager)
            : base(theKeyboard, theDisplay, theSelection, theSwitcher, theJoystickModeSwitcher, isMultisite, centralServerManager)
        {
        }

        protected override void DrawDisplay()
        {
            Display.ClearDisplay();

            //line 1
            Display.DrawBitmap(1, 1, BitmapCache.UserEvent1);
            Display.DrawBitmap(2, 1, BitmapCache.UserEvent3);
            Display.DrawBitmap(3, 1, null);
            Display.DrawBitmap(4, 1, BitmapCache.ToggleImagePaneBars);
            Display.DrawBitmap(5, 1, null);
            Display.DrawBitmap(6, 1, null);
            Display.DrawBitmap(7, 1, BitmapCache.SwitchToTreeMode);

            //line2
            Display.DrawBitmap(1, 2, BitmapCache.UserEvent2);
            Display.DrawBitmap(2, 2, BitmapCache.UserEvent4);
            // The slot is blank on a single-site client, and the SoftKey10 case checks the same
            // flag, so the unlabeled key does nothing.
            Display.DrawBitmap(3, 2, IsMultisite ? BitmapCache.SetDefaultServer : null);
            Display.DrawBitmap(4, 2, BitmapCache.ToggleFullscreen);
            Display.DrawBitmap(5, 2, null);
            Display.DrawBitmap(6, 2, null);
            Display.DrawBitmap(7, 2, BitmapCache.SwitchToNextPage);
        }

        protected override void ExecuteSoftKey(KeyboardKey key)
        {
            switch (key)
            {
                // User event numbers follow the bitmaps, not the key order: the top row fires
                // events 1 and 3, and the bottom row fires events 2 and 4.
                case KeyboardKey.SoftKey1: FireUserEvent(1); break;
                case KeyboardKey.SoftKey2: FireUserEvent(3); break;
                case KeyboardKey.SoftKey4: ToggleCameoBar(); break;
                // Unlike the first page, key 7 here moves to the next mode and key 14 to the
                // previous one.
                case KeyboardKey.SoftKey7: Switcher.SwitchNext(); break;
                case KeyboardKey.SoftKey8: FireUserEvent(2); break;
                case KeyboardKey.SoftKey9: FireUserEvent(4); break;
                case KeyboardKey.SoftKey10:
                    if (IsMultisite)
                    {
                        SetDefaultServer();
                    }
                    break;
                case KeyboardKey.SoftKey11: ToggleFullscreen(); break;
                case KeyboardKey.SoftKey14: Switcher.SwitchPrev(); break;
            }
        }
    }
}
