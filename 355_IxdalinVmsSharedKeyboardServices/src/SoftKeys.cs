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
    }

    /// <summary>Told when the user quits a mode.</summary>
    public interface IQuitReceiver
    {
        void Quit();
    }

    /// <summary>A keyboard as the soft-key modes see it: it asks the active mode to draw its display again.</summary>
    public interface IKeyboard
    {
        event EventHandler RequestRedraw;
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
