namespace Ixdalin.Vms.Client.OpClient.SaveService.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the save service's messages.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Client.OpClient.SaveService.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string NoPrintersInstalledErrorMessage => ResourceManager.GetString("NoPrintersInstalledErrorMessage", Culture);

        internal static string UnknownPrinterName => ResourceManager.GetString("UnknownPrinterName", Culture);

        internal static string InvalidPrinterSettingsFormat => ResourceManager.GetString("InvalidPrinterSettingsFormat", Culture);
    }
}
