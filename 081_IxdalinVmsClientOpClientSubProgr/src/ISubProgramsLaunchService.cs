using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms
{
    /// <summary>
    /// Starts a sub-program from its launch data (FileName, Arguments, DisplayName) and hands out a proxy for the
    /// started process.
    /// </summary>
    public interface ISubProgramsLaunchService
    {
        ISubProgramProcessProxy LaunchSubProgram(Dictionary<string, string> configData);
    }

    /// <summary>
    /// A launched sub-program's process; disposing it closes the process.
    /// </summary>
    public interface ISubProgramProcessProxy : IDisposable
    {
        int ProcessId { get; }

        void NotfiySubProgramProcessHasExited();

        void NotifyMainWindowIsEmbedded(IntPtr mainWindowHandle, IMainWindowStateMemento mainWindowStateMemento);

        void NotifyMainWindowIsReleased(IntPtr mainWindowHandle);
    }

    /// <summary>The state a main window had before it was embedded, given back when it is released.</summary>
    public interface IMainWindowStateMemento
    {
    }

    /// <summary>
    /// Colours and text format of a sub-program tile's status message.
    /// </summary>
    public interface IAppearanceData
    {
        System.Drawing.Color Background { get; }

        System.Drawing.Color Foreground { get; }

        System.Drawing.StringFormat Format { get; }
    }

    /// <summary>A cameo content showing a sub-program or a monitor wall.</summary>
    public interface ISubProgramCameoContent
    {
    }

    /// <summary>Starts the program of a video analytics configuration and the pipe to it.</summary>
    public interface IPipeServiceProvider
    {
        IPipeService StartProgramAndPipe(Ixdalin.Cctv.DeviceApi.IVideoAnalyticsConfiguration videoAnalyticsConfiguration,
            ISubProgramsLaunchService subProgramsLaunchService);
    }

    /// <summary>The pipe to a started video analytics program.</summary>
    public interface IPipeService
    {
    }

    /// <summary>A sub-program could not be started; the message is shown to the operator.</summary>
    [Serializable]
    public class SubProgramsLaunchException : Exception
    {
        public SubProgramsLaunchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
