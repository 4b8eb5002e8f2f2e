namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    using System.Globalization;
    using System.Resources;

    /// <summary>The texts of the capabilities (Resource.resx beside it).</summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string FamLegacyDevice => ResourceManager.GetString("FamLegacyDevice", Culture);
        internal static string FamAmbarellaDevice => ResourceManager.GetString("FamAmbarellaDevice", Culture);
        internal static string FamAmbarellaHdDevice => ResourceManager.GetString("FamAmbarellaHdDevice", Culture);
        internal static string FamVsg => ResourceManager.GetString("FamVsg", Culture);
    }
}
