namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Handles configuration change restart situation.
    /// </summary>
    public interface IConfigChangeRestartHandler
    {
        /// <summary>
        /// Displays an informational message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        void ShowInfo(string message);

        /// <summary>
        /// Ask whether restart is allowed and displays a PopUp dialog to user with specific message
        /// </summary>
        /// <param name="parent">The server proxy which triggered the call.</param>
        /// <param name="message">The message to display in PopUp dialog</param>
        /// <returns>True if restart is allowed, otherwise false</returns>
        bool IsRestartAllowed(ICentralServerProxyInfo parent, string message);

        /// <summary>
        /// Triggers a restart of the OperatorClient.
        /// </summary>
        /// <param name="parent">The server proxy which triggered the call.</param>
        /// <param name="forceRestart">Shows a message for an imminent restart in 120 seconds.</param>
        /// <param name="configChangedMessage">The message to display in a PopUp dialog.</param>
        void Restart(ICentralServerProxyInfo parent, bool forceRestart, string configChangedMessage);
    }
}
