/*
 * Exposes the scan wizard's page titles and descriptions from the assembly's Resource resources.
 * Each text is read by name through one lazily created resource manager, in the culture held in
 * Culture.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>The texts of Resource.resx.</summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and kept for all later reads.
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.ConfigClient.Scan.Resource", typeof(Resource).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// When null, the default, every lookup uses the current UI culture; setting it switches
        /// all the texts below at once.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each text is looked up on every read, so a change of Culture applies to the next read. A
        /// name absent from the resources gives null.
        /// </summary>
        internal static string SelectEncoders
        {
            get { return ResourceManager.GetString("SelectEncoders", Culture); }
        }

        internal static string SelectDecoders
        {
            get { return ResourceManager.GetString("SelectDecoders", Culture); }
        }

        internal static string SelectDvrs
        {
            get { return ResourceManager.GetString("SelectDvrs", Culture); }
        }

        internal static string SelectVidosNvrs
        {
            get { return ResourceManager.GetString("SelectVidosNvrs", Culture); }
        }

        internal static string SelectDevicesDescription
        {
            get { return ResourceManager.GetString("SelectDevicesDescription", Culture); }
        }

        internal static string AssignEncoders
        {
            get { return ResourceManager.GetString("AssignEncoders", Culture); }
        }

        internal static string AssignStreamingGateways
        {
            get { return ResourceManager.GetString("AssignStreamingGateways", Culture); }
        }

        internal static string AssignDevicesDescription
        {
            get { return ResourceManager.GetString("AssignDevicesDescription", Culture); }
        }

        internal static string AuthenticateDevices
        {
            get { return ResourceManager.GetString("AuthenticateDevices", Culture); }
        }

        internal static string AuthenticateDevicesDescription
        {
            get { return ResourceManager.GetString("AuthenticateDevicesDescription", Culture); }
        }

        internal static string NeedToAuthenticate
        {
            get { return ResourceManager.GetString("NeedToAuthenticate", Culture); }
        }
    }
}
