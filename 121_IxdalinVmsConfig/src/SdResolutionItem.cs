using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>A resolution in the profile's resolution list; items of the same resolution are equal.</summary>
    public class SdResolutionItem
    {
        /// <summary>The text a profile's resolution (its CIF value) is shown with, as in the profile's resolution list.</summary>
        public static string GetResolutionDescription(int cif)
        {
            return new SdResolutionItem((VcsCIFResolution)cif).ToString();
        }

        public SdResolutionItem(VcsCIFResolution resolution)
        {
            Resolution = resolution;
        }

        public VcsCIFResolution Resolution { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as SdResolutionItem;
            return other != null && other.Resolution == Resolution;
        }

        public override int GetHashCode()
        {
            return Resolution.GetHashCode();
        }

        public override string ToString()
        {
            return Resolution.ToString();
        }
    }
}
