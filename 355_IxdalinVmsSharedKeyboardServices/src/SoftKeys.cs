using System;

namespace Ixdalin.Vms.Shared.Keyboard
{
    /// <summary>
    /// The keys of a CCTV keyboard's soft-key panel: 14 soft keys beside its display, Soft1..Soft7 on the left
    /// (top to bottom), Soft8..Soft14 on the right; the modes rely on them being numbered 1..14 in that order.
    /// </summary>
    public enum KeyboardKey
    {
        None = 0,
        Soft1 = 1, Soft2, Soft3, Soft4, Soft5, Soft6, Soft7,
        Soft8, Soft9, Soft10, Soft11, Soft12, Soft13, Soft14,
        // The workstation keyboard's modes (067) name the same keys SoftKey1..SoftKey14.
        SoftKey1 = Soft1, SoftKey2, SoftKey3, SoftKey4, SoftKey5, SoftKey6, SoftKey7,
        SoftKey8, SoftKey9, SoftKey10, SoftKey11, SoftKey12, SoftKey13, SoftKey14,
    }

    /// <summary>A mode of the soft-key panel: it draws the display while active and handles the soft keys.</summary>
    public interface ISoftKeyMode
    {
        void Enter();

        void Leave();

        void OnSoftKey(KeyboardKey key);
    }

    /// <summary>Switches the soft-key panel between its modes.</summary>
    public interface ISoftKeyModeSwitcher
    {
        /// <summary>Leaves the active mode and enters the one before it.</summary>
        void SwitchPrev();

        /// <summary>Leaves the active mode and enters the one after it.</summary>
        void SwitchNext();
    }

    /// <summary>Told when the user quits a mode.</summary>
    public interface IQuitReceiver
    {
        void Quit();
    }

    /// <summary>A keyboard as the soft-key modes see it: it asks the active mode to draw its display again.</summary>
    public interface IKeyboard : IDisposable
    {
        event EventHandler RequestRedraw;

        /// <summary>The display beside the soft keys, as bitmaps per key.</summary>
        ISoftKeyDisplay SoftKeyDisplay { get; }

        /// <summary>The same display as text lines.</summary>
        DisplayGraphic.IGraphicPrimitives GraphicPrimitives { get; }

        /// <summary>Called with monitor group and monitor number when the user selects a monitor.</summary>
        Func<int, int, bool> SelectMonitor { get; set; }

        /// <summary>Called with the camera number when the user calls up a camera.</summary>
        Func<int, bool> DisplayCamera { get; set; }

        bool SkipMonitorGroupSelection { get; set; }

        int DefaultServerNr { get; set; }

        int MonitorGroupNr { get; set; }

        int MonitorNr { get; set; }

        /// <summary>The logical number of the camera on the selected monitor.</summary>
        int LogicalNr { get; set; }

        /// <summary>The next number the user enters is handed to the callback as a sequence number.</summary>
        void ReadSequenceNumber(Action<int> callback);

        /// <summary>The next number the user enters is handed to the callback as the default server's number.</summary>
        void ReadDefaultServerNumber(Action<int> callback);

        void SignalError();

        void Logout();
    }

    /// <summary>The display beside the soft keys: one bitmap per key, column 1..7 and row 1..2.</summary>
    public interface ISoftKeyDisplay
    {
        void ClearDisplay();

        void DrawBitmap(int column, int row, System.Drawing.Bitmap bitmap);
    }
}

namespace Ixdalin.Vms.Shared
{
    /// <summary>Does what a selected object stands for (e.g. shows the selected camera).</summary>
    public interface IActionProviderService
    {
        void PerformAction(object forObject);
    }
}

namespace Ixdalin.Vms.Shared.Keyboard.Services
{
    /// <summary>Told which tree node the user selected on the keyboard.</summary>
    public interface ISelectionNodeFeedbackConsumer
    {
        void OnNodeSelected(object node);
    }

    /// <summary>Ignores the selection feedback.</summary>
    public class NullSelectionNodeFeedbackConsumer : ISelectionNodeFeedbackConsumer
    {
        public void OnNodeSelected(object node)
        {
        }
    }
}
