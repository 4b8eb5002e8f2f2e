using System.Globalization;
using System.Resources;

namespace Ixdalin.Vms.Frontend.OpClient.UiStrings
{
    /// <summary>
    /// The texts of the image panes' data panels, for the current UI culture.
    /// </summary>
    public static class CameoSpace
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Frontend.OpClient.UiStrings.CameoSpace", typeof(CameoSpace).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string FaceRecognitionNoData => ResourceManager.GetString(nameof(FaceRecognitionNoData), Culture);
    }
}
