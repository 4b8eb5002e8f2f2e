/*
 * Gives the assembly's UI code its localized strings and embedded PNG bitmaps, looked up by fixed
 * key names. The static constructor runs once, before any member is used, and scans the manifest
 * resource names for the one ending in "resources.resources". From it, it takes a shared prefix
 * that serves both as the ResourceManager base name and as the start of every bitmap stream name.
 * String properties go through the ResourceManager. Bitmap properties open a manifest stream named
 * prefix plus key plus ".png".
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    internal class Resources
    {
        #region Fields

        private static ResourceManager rm;

        private static Assembly assembly;

        /// <summary>
        /// Shared by the ResourceManager base name and every bitmap stream name; stays null when no
        /// resource name matches, and null concatenates as empty, so lookups then use the bare key
        /// names.
        /// </summary>
        private static string prefix;

        #endregion

        #region Properties

        /// <summary>
        /// Each bitmap getter builds a new Bitmap from the embedded stream on every read, so
        /// repeated reads return separate instances rather than a cached one.
        /// </summary>
        internal static Bitmap IMG_NOT_AUTH
        {
            get { return GetBitmap("StatePWprotectedFailed_24"); }
        }

        internal static Bitmap IMG_AUTH
        {
            get { return GetBitmap("StatePWprotectedOK_24"); }
        }

        internal static Bitmap IMG_NOT_REACHABLE
        {
            get { return GetBitmap("StateRedcross_24"); }
        }

        internal static Bitmap IMG_UNKNOWN
        {
            get { return GetBitmap("StateUnknownDevice_24"); }
        }

        internal static Bitmap IMG_WARNING {
            get { return GetBitmap("StateDibosWarning_24");  }
        }

        internal static Bitmap IMG_BYPASSED {
            get { return GetBitmap("StateBypassedDevice_24");  }
        }

        internal static Bitmap IMG_TRS_CORE_NODE {
            get { return GetBitmap("TrsCoreNode_24");  }
        }

        internal static Bitmap Input16
        {
            get { return GetBitmap("Input_16"); }
        }

        internal static Bitmap Relay16
        {
            get { return GetBitmap("Relay_16"); }
        }

        internal static Bitmap Monitor16
        {
            get { return GetBitmap("AnalogMonitor_16"); }
        }

        internal static Bitmap Camera16
        {
            get { return GetBitmap("Camera_16"); }
        }

        internal static Bitmap Encoder16
        {
            get { return GetBitmap("Encoder_16"); }
        }

        internal static Bitmap Cogwheels
        {
            get { return GetBitmap("Cogwheels_150"); }
        }

        internal static Bitmap NoConnection
        {
            get { return GetBitmap("NoConnection_150"); }
        }

        /// <summary>
        /// Each string getter passes its key to the ResourceManager, which resolves it for the
        /// current UI culture; a key absent from the table yields null.
        /// </summary>
        internal static string IDS_VCS_INIT_FAILED
        {
            get { return GetString("VcsInitFailed"); }
        }

        internal static string Relay
        {
            get { return GetString("Relay"); }
        }

        internal static string Input
        {
            get { return GetString("Input"); }
        }

        internal static string Monitor
        {
            get { return GetString("Monitor"); }
        }

        internal static string Camera
        {
            get { return GetString("Camera"); }
        }

        public static string SelectColumn
        {
            get { return GetString("SelectColumn"); }
        }

        internal static string Q_SaveVcsChanges
        {
            get { return GetString("Q_SaveVcsChanges"); }
        }

        internal static string VrmConnectionError
        {
            get { return GetString("VrmConnectionError"); }
        }

        internal static string VrmConnectionLoss
        {
            get { return GetString("VrmConnectionLoss"); }
        }

        internal static string VrmWrongCredentials
        {
            get { return GetString("VrmWrongCredentials"); }
        }

        internal static string VrmUnknownError
        {
            get { return GetString("VrmUnknownError"); }
        }

        internal static string NoMotionNoSmartSearch
        {
            get { return GetString("NoMotionNoSmartSearch"); }
        }

        internal static string IpAlreadyExists
        {
            get { return GetString("IpAlreadyExists"); }
        }

        internal static string ShowPageException
        {
            get { return GetString("ShowPageException"); }
        }

        internal static string DeactivateInactivityLogoffWarning
        {
            get
            {
                return GetString("DeactivateInactivityLogoffWarning");
            }
        }

        internal static string CannotConnectToDevice
        {
            get
            {
                return GetString("CannotConnectToDevice");
            }
        }


        #endregion

        #region Constructors

        static Resources()
        {
            assembly = typeof (Resources).Assembly;

            prefix = null;
            // There is no break, so when several names end with the suffix, the last one in
            // enumeration order sets prefix.
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // Lower-casing makes the suffix match case-insensitive; pos is -1 when absent, and
                // a name of length 18 must not be taken for a match then.
                int pos = name.ToLower().LastIndexOf("resources.resources");

                // Example: "Foo.Bar.Resources.resources" has length 27, the suffix has length 19
                // and is found at 8, and 27 - 19 = 8, so prefix becomes "Foo.Bar." and the base
                // name "Foo.Bar.Resources".
                if (pos >= 0 && pos == (name.Length - "resources.resources".Length))
                {
                    prefix = name.Substring(0, pos);
                }
            }

            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        #endregion

        #region Internal methods

        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// If the key is missing, rm.GetString returns null and string.Format then throws
        /// ArgumentNullException rather than returning an empty string.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        internal static Bitmap GetBitmap(string name)
        {
            // Callers pass the key without extension; ".png" is appended here, so "Camera_16"
            // reads the stream prefix + "Camera_16.png".
            return (Bitmap) GetObject(name + ".png", typeof (Bitmap));
        }

        #endregion

        #region Private methods

        private static object GetObject(string name, Type type)
        {
            // Manifest stream names are the full names, so the prefix found in the static
            // constructor must be prepended to the key.
            Stream stream = assembly.GetManifestResourceStream(prefix + name);

            return Activator.CreateInstance(type, new object[]
            {
                stream
            });
        }

        #endregion
    }
}
