using System.Globalization;
using System.Resources;

namespace Ixdalin.Frontend.UiStrings
{
    /// <summary>
    /// The texts of the map controls, for the current UI culture.
    /// </summary>
    public static class Maps
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Frontend.UiStrings.Maps", typeof(Maps).Assembly);

        public static CultureInfo Culture { get; set; }

        /// <summary>Format with the HTTP status code ({0}) a map provider answered its access test with.</summary>
        public static string ApiTestFailedMessage => ResourceManager.GetString(nameof(ApiTestFailedMessage), Culture);

        public static string ScaleInFoot => ResourceManager.GetString(nameof(ScaleInFoot), Culture);

        public static string ScaleInKilometers => ResourceManager.GetString(nameof(ScaleInKilometers), Culture);

        public static string ScaleInMeters => ResourceManager.GetString(nameof(ScaleInMeters), Culture);

        public static string ScaleInMiles => ResourceManager.GetString(nameof(ScaleInMiles), Culture);
    }
}
