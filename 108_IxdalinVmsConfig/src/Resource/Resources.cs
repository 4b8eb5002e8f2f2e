/*
 * Supplies the SMTP extension's localized texts. Each property uses its own name as the key into
 * one embedded resource table and returns the string for the current UI culture.
 */
using System.Resources;

namespace Ixdalin.Vms.Config.Resource
{
    /// <summary>
    /// Gap fill: the texts of the SMTP extension (table "Ixdalin.Vms.Config.Resource.Resources.resources").
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Created once, when the type is first used. The base name must equal the
        /// namespace-qualified name of the embedded .resources table; otherwise every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager Manager = new ResourceManager("Ixdalin.Vms.Config.Resource.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The string is looked up again on every read, so a change of the thread's UI culture
        /// shows on the next read. A key missing from the table gives null, not an exception.
        /// </summary>
        internal static string IDS_ADD_SMTPDEVICE_MENU => Manager.GetString(nameof(IDS_ADD_SMTPDEVICE_MENU));
        internal static string IDS_MORE_THAN_TEN_NOT_ALLOWED => Manager.GetString(nameof(IDS_MORE_THAN_TEN_NOT_ALLOWED));
        internal static string IDS_SMTP_NOT_REMOVABLE => Manager.GetString(nameof(IDS_SMTP_NOT_REMOVABLE));
        internal static string IDS_SMTP_NAME_EXISTS => Manager.GetString(nameof(IDS_SMTP_NAME_EXISTS));
        internal static string IDS_SMTP_TEST_SENT => Manager.GetString(nameof(IDS_SMTP_TEST_SENT));
        internal static string IDS_SMTP_AUTHENTIFICATION_GROUPBOX => Manager.GetString(nameof(IDS_SMTP_AUTHENTIFICATION_GROUPBOX));
        internal static string IDS_SMTP_AUTHENTIFICATION_NOAUTHENTIFICATION => Manager.GetString(nameof(IDS_SMTP_AUTHENTIFICATION_NOAUTHENTIFICATION));
        internal static string IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATION => Manager.GetString(nameof(IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATION));
        internal static string IDS_SMTP_AUTHENTIFICATION_NTLMAUTHENTIFICATION => Manager.GetString(nameof(IDS_SMTP_AUTHENTIFICATION_NTLMAUTHENTIFICATION));
        internal static string IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATIONWITHPOP => Manager.GetString(nameof(IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATIONWITHPOP));
        /// <summary>
        /// The error texts below are looked up the same way. Because nameof ties each key to its
        /// property, renaming a property also renames its key, and the table entry must be renamed
        /// to match.
        /// </summary>
        internal static string IDS_SMTP_ERRORMESSAGE_SERVER_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_SERVER_NOTENTERED));
        internal static string IDS_SMTP_ERRORMESSAGE_SENDER_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_SENDER_NOTENTERED));
        internal static string IDS_SMTP_ERRORMESSAGE_PORT_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_PORT_NOTENTERED));
        internal static string IDS_SMTP_ERRORMESSAGE_CONNECTIONTIMEOUT_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_CONNECTIONTIMEOUT_NOTENTERED));
        internal static string IDS_SMTP_ERRORMESSAGE_USERNAME_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_USERNAME_NOTENTERED));
        internal static string IDS_SMTP_ERRORMESSAGE_PASSWORD_NOTENTERED => Manager.GetString(nameof(IDS_SMTP_ERRORMESSAGE_PASSWORD_NOTENTERED));
    }
}
