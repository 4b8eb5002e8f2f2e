using System.Globalization;
using System.Resources;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common
{
    /// <summary>The texts of the config client's common parts, for the current UI culture.</summary>
    internal static class Resource
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Frontend.ConfigClient.Common.Resource", typeof(Resource).Assembly);

        public static CultureInfo Culture { get; set; }

        /// <summary>Format with the number of items not shown ({0}).</summary>
        public static string MoreItems => ResourceManager.GetString(nameof(MoreItems), Culture);
    }
}
