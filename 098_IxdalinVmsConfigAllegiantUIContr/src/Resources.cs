/*
 * Supplies the Allegiant extension's fixed English texts through getter properties. It loads the
 * extension's bitmaps from resources embedded in the assembly.
 */
using System.Drawing;

namespace Ixdalin.Vms.Config.AllegiantUIControls
{
    /// <summary>The texts and images of the Allegiant extension (no resource file of 098 exists).</summary>
    internal static class Resources
    {
        internal static string IDS_ALLEGIANT_DESCRIPTION { get { return "Allegiant video switch: cameras and monitors read from its configuration file."; } }
        internal static string IDS_MENU_ADDALLEGIANTDEVICE { get { return "Add Allegiant..."; } }
        internal static string NO_ALLEGIANT_INSTALLED { get { return "The Allegiant software is not installed or not working."; } }
        /// <summary>
        /// Ends with a space, so text appended to it stays separated.
        /// </summary>
        internal static string IDS_ALLEG_FILEDESC { get { return "Allegiant configuration file "; } }
        internal static string IDS_ALLEG_INIT_ERROR { get { return "The Allegiant configuration file could not be read."; } }
        internal static string IDS_ALLEG_ERRORMESSAGE { get { return "Error message:"; } }
        internal static string IDS_ALLEG_INIT_ERROR_SOFTWARE { get { return "The Allegiant software could not be initialized."; } }
        internal static string IDS_ALLEG_DEVICE_DISPLAYNAME { get { return "Allegiant"; } }
        internal static string DEFAULT_CAMERA_NAME { get { return "Camera"; } }
        internal static string DEFAULT_MONITOR_NAME { get { return "Monitor"; } }
        internal static string LogicalNumberSwitchFailed { get { return "The logical numbers could not be switched."; } }

        /// <summary>The embedded image of that name, or null when the assembly holds none.</summary>
        internal static Bitmap GetBitmap(string name)
        {
            // For example, GetBitmap("Camera") looks for
            // "Ixdalin.Vms.Config.AllegiantUIControls.Camera.bmp". The lookup is case-sensitive.
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name + ".bmp"))
            {
                // The caller owns the returned bitmap.
                return stream == null ? null : new Bitmap(stream);
            }
        }
    }
}
