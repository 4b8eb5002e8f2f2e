namespace Ixdalin.Vms.Config.VcsConfigurator.View.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the VCS configuration dialogs' texts.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.VcsConfigurator.View.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string EditPasswordDialog_Title => ResourceManager.GetString("EditPasswordDialog_Title", Culture);

        internal static string PasswordsDontMatchError => ResourceManager.GetString("PasswordsDontMatchError", Culture);
    }
}
