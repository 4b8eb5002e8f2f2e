using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A handler that's in charge of message boxes.
    /// </summary>
    public interface IMessageBoxHandler
    {
        /// <summary>
        /// Shows an error message box.
        /// </summary>
        /// <param name="text">The error message text.</param>
        /// <returns>The dialog result.</returns>
        DialogResult ShowError(string text);

        /// <summary>
        /// Shows an information message box.
        /// </summary>
        /// <param name="text">The information text.</param>
        /// <returns>The dialog result.</returns>
        DialogResult ShowInformation(string text);
    }
}
