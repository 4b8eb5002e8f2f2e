/*
 * Looks up the Scan views' texts by key in the embedded Resource table. The ResourceManager is
 * created on first use and reused afterwards. Each property calls GetString with the optional
 * Culture.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.Views
{
    /// <summary>The texts of Resource.resx.</summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's namespace and file name, or
                    // every lookup fails.
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.ConfigClient.Scan.Views.Resource", typeof(Resource).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// When null, ResourceManager uses the current thread's UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ButtonNext
        {
            // GetString returns null for a key the table does not contain.
            get { return ResourceManager.GetString("ButtonNext", Culture); }
        }

        internal static string ButtonFinish
        {
            get { return ResourceManager.GetString("ButtonFinish", Culture); }
        }

        internal static string StepInfo
        {
            get { return ResourceManager.GetString("StepInfo", Culture); }
        }

        internal static string FilterDesciptionDisabled
        {
            get { return ResourceManager.GetString("FilterDesciptionDisabled", Culture); }
        }

        internal static string MessageNoChannelsLeft
        {
            get { return ResourceManager.GetString("MessageNoChannelsLeft", Culture); }
        }
    }
}
