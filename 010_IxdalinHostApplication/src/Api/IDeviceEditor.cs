using System.Collections;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// The result an editor gives back for each step the configuration client asks of it.
    /// </summary>
    public enum EditorActionResult
    {
        Success,

        Ok,

        CancelError,

        Error,

        Failure,

        FailTryAgain,

        Activate,

        Deactivate,

        /// <summary>Success as some editors name it.</summary>
        Succeeded = Success,

        /// <summary>Error as some editors name it.</summary>
        Failed = Error,

        /// <summary>Failure as the device tree page names it.</summary>
        ActionFailed = Failure,
    }

    /// <summary>
    /// The editor the configuration client shows for the selected node of a tree: it is activated with the
    /// selected objects, accepts or drops its changes and follows the client's appearance.
    /// </summary>
    public interface IDeviceEditor
    {
        /// <summary>The control shown in the client's editor area.</summary>
        Control Editor { get; }

        EditorActionResult OnActivate(IList objects);

        EditorActionResult OnDeActivate();

        EditorActionResult OnAccept();

        EditorActionResult OnCancel();

        EditorActionResult OnAppearanceChanged(Appearance appearance);

        /// <summary>The help page shown for the editor.</summary>
        System.Guid HelpId { get; }
    }
}
