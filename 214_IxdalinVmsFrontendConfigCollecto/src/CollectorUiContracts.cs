using System;

// Gap fill: types of the config collector's UI contracts that no file of the first commit declares.
// No caller reads their members, so they carry none beyond what the signatures here need.
namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    /// <summary>Shows messages to the user; IUiServices extends it.</summary>
    public interface IDisplayUserMessage
    {
    }

    /// <summary>A progress display made by IUiServices.CreateDisplayProgressUi.</summary>
    public interface IDisplayProgressUi
    {
    }

    /// <summary>Arguments of ShowProgressHandler.</summary>
    public class UpdateProgressArgs : EventArgs
    {
    }

    /// <summary>Handler of IWindowsApplicationEvents.ActivateAppEvent: the application was activated or deactivated.</summary>
    public delegate void ActivateAppHandler(object sender, bool activated);
}
