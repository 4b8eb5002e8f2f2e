/*
 * Wraps a bit rate optimization value for a list. Equality and hash code depend on that value
 * alone, so a list can find the item for a given value, and the enum name serves as the display
 * text.
 */
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>A bit rate optimization in the profile's list; items of the same optimization are equal.</summary>
    internal class BitrateOptimizationItem
    {
        public BitrateOptimizationItem(BitrateOptimizationEnum bitrateOptimization)
        {
            BitrateOptimization = bitrateOptimization;
        }

        public BitrateOptimizationEnum BitrateOptimization { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as BitrateOptimizationItem;
            // Null or any other type is never equal.
            return other != null && other.BitrateOptimization == BitrateOptimization;
        }

        public override int GetHashCode()
        {
            return BitrateOptimization.GetHashCode();
        }

        public override string ToString()
        {
            return BitrateOptimization.ToString();
        }
    }
}
