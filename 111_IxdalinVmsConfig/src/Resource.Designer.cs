namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The texts of the VRM dialogs (Resource.resx).
    /// </summary>
    internal class Resource
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Ixdalin.Vms.Config.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ColumnNameNetworkAddress
        {
            get { return ResourceManager.GetString("ColumnNameNetworkAddress", resourceCulture); }
        }

        internal static string ColumnNameDisplayName
        {
            get { return ResourceManager.GetString("ColumnNameDisplayName", resourceCulture); }
        }

        internal static string MessageInvalidNetworkAddress
        {
            get { return ResourceManager.GetString("MessageInvalidNetworkAddress", resourceCulture); }
        }

        internal static string MessageDeviceAlreadyExists
        {
            get { return ResourceManager.GetString("MessageDeviceAlreadyExists", resourceCulture); }
        }

        internal static string Other
        {
            get { return ResourceManager.GetString("Other", resourceCulture); }
        }

        internal static string RetrievingData
        {
            get { return ResourceManager.GetString("RetrievingData", resourceCulture); }
        }

        internal static string RetrievingDataFailed
        {
            get { return ResourceManager.GetString("RetrievingDataFailed", resourceCulture); }
        }
    }
}
