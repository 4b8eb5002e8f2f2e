/*
 * Defines the first fixed soft-key page of the client keyboard. DrawDisplay paints fourteen key
 * bitmaps in two rows of seven, and ExecuteSoftKey turns a pressed soft key into the matching
 * action inherited from ClientFixedModeBase, or into a page change through Switcher. The two
 * methods must stay in step: keys 1 to 7 act under the row-1 bitmaps by column, and keys 8 to 14
 * act under row 2. Moving a bitmap without moving its case leaves the label and the action apart.
 */
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    /// <summary>
    /// The mode of the client keyboard that allows access to the common client functions:
    /// sequence control, camera maximization and video viewing by instant playback.
    /// </summary>
    internal class ClientFixedMode1 : ClientFixedModeBase
    {
        public ClientFixedMode1(IKeyboard theKeyboard,
                                ISoftKeyDisplay theDisplay,
                                IMonitorSelectionProvider theSelection,
                                ISoftKeyModeSwitcher theSwitcher,
                                IJoystickModeSwitcher theJoystickModeSwitcher,
                                bool isMultisite,
                                ICentralServerManager centralServerManager)
            : base(theKeyboard, theDisplay, theSelection, theSwitcher, theJoystickModeSwitcher, isMultisite, centralServerManager)
        {
        }

        /// <summary>
        /// Redraws the whole page. The display is cleared first so that no bitmap from the
        /// previously shown mode stays in a slot; positions are given as (column, row), both
        /// counted from 1.
        /// </summary>
        protected override void DrawDisplay()
        {
            Display.ClearDisplay();
            //line 1
            Display.DrawBitmap(1, 1, BitmapCache.LoadSequence);
            Display.DrawBitmap(2, 1, BitmapCache.SequenceBackward);
            Display.DrawBitmap(3, 1, BitmapCache.MaximizeImagePane);
            Display.DrawBitmap(4, 1, BitmapCache.ToggleLivePlayback);
            Display.DrawBitmap(5, 1, BitmapCache.MoreImagePanes);
            Display.DrawBitmap(6, 1, BitmapCache.LessImagePanes);
            Display.DrawBitmap(7, 1, BitmapCache.SwitchToTreeMode);
            //line 2
            Display.DrawBitmap(1, 2, BitmapCache.SequencePlayPause);
            Display.DrawBitmap(2, 2, BitmapCache.SequenceForward);
            Display.DrawBitmap(3, 2, BitmapCache.CloseImagePane);
            Display.DrawBitmap(4, 2, BitmapCache.ToggleInstantPlayback);
            Display.DrawBitmap(5, 2, BitmapCache.ToggleManualRecording);
            Display.DrawBitmap(6, 2, BitmapCache.ToggleAudio);
            Display.DrawBitmap(7, 2, BitmapCache.SwitchToNextPage);
        }

        /// <summary>
        /// Keys without a case, including any key that is not a soft key, are ignored. The
        /// granularity argument is a step: +1 for the more-image-panes key and -1 for the
        /// fewer-image-panes key. Keys 7 and 14 leave this page by asking the switcher for the
        /// previous or next mode.
        /// </summary>
        protected override void ExecuteSoftKey(KeyboardKey key)
        {
            switch (key)
            {
                case KeyboardKey.SoftKey1: SequenceLoad(); break;
                case KeyboardKey.SoftKey2: SequenceStepBackward(); break;
                case KeyboardKey.SoftKey3: ToggleCameoMaximization(); break;
                case KeyboardKey.SoftKey4: TogglePlayback(); break;
                case KeyboardKey.SoftKey5: ChangeGranularity(1); break;
                case KeyboardKey.SoftKey6: ChangeGranularity(-1); break;
                case KeyboardKey.SoftKey7: Switcher.SwitchPrev(); break;
                case KeyboardKey.SoftKey8: SequencePlayPause(); break;
                case KeyboardKey.SoftKey9: SequenceStepForward(); break;
                case KeyboardKey.SoftKey10: CloseCameo(); break;
                case KeyboardKey.SoftKey11: ToggleInstantPlayback(); break;
                case KeyboardKey.SoftKey12: ToggleRecording(); break;
                case KeyboardKey.SoftKey13: ToggleAudio(); break;
                case KeyboardKey.SoftKey14: Switcher.SwitchNext(); break;
            }
        }
    }
}
