/*
 * Holds the dialog's English texts as fixed strings behind read-only properties, so every call
 * returns the same text and none is translated at run time.
 */
namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration
{
    /// <summary>The texts of the RRAS configuration dialog (no resource file of 119 exists).</summary>
    internal static class Resources
    {
        internal static string DefaultAdministratorUserName { get { return "Administrator"; } }
        internal static string Connecting { get { return "Connecting..."; } }
        /// <summary>
        /// The {0} placeholder is filled in with string.Format by the caller.
        /// </summary>
        internal static string Connected { get { return "Connected to {0}."; } }
        internal static string AccessDenied { get { return "Access denied."; } }
        internal static string NoRrasAvailable { get { return "Routing and Remote Access is not available on this machine."; } }
        internal static string CouldNotConnect { get { return "Could not connect."; } }
        internal static string RrasResetting { get { return "Resetting the routing configuration..."; } }
        internal static string RrasConfiguring { get { return "Configuring port mappings..."; } }
        internal static string FinishedSuccessfully { get { return "Finished successfully."; } }
        internal static string FinishedWithErrors { get { return "Finished with errors."; } }
        /// <summary>
        /// Aborting ends with an ellipsis like the other texts for a step in progress, while
        /// Aborted is a final text.
        /// </summary>
        internal static string Aborting { get { return "Aborting..."; } }
        internal static string Aborted { get { return "Aborted."; } }
    }
}
