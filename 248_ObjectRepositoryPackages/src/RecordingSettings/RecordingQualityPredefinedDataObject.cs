/*
 * Marks a quality set as a predefined preset, identified by a name string that only this assembly
 * can assign. QualityType turns that name back into a DefaultRecordingQuality by comparing it with
 * each enum member's name in turn, and throws when none matches. All encoding values and defaults
 * come from RecordingQualityDataObject.
 */
using System;
using System.Reflection;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
namespace ObjectRepository.Packages.RecordingSettings
{
    [DataClass(typeof(RecordingSettingsPackage))]
    public class RecordingQualityPredefinedDataObject : RecordingQualityDataObject
    {
        /// <summary>
        /// The setter is internal, so code outside this assembly can read the preset name but not
        /// change it.
        /// </summary>
        [DataMember]
        public string InternalName
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            internal set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Each check compares InternalName with an enum member's ToString using string.Equals,
        /// which is ordinal and case-sensitive. Example: "Hd720P" gives Hd720P, but "hd720p"
        /// matches nothing and throws. A null InternalName fails every comparison and also throws.
        /// A DefaultRecordingQuality member added later needs its own branch here, or presets with
        /// that name throw.
        /// </summary>
        public DefaultRecordingQuality QualityType
        {
            get
            {
                if (DefaultRecordingQuality.Excellent.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Excellent;
                if (DefaultRecordingQuality.Good.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Good;
                if (DefaultRecordingQuality.Normal.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Normal;
                if (DefaultRecordingQuality.RecordingQuality.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.RecordingQuality;
                if (DefaultRecordingQuality.Hd720P.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Hd720P;
                if (DefaultRecordingQuality.Hd1080P.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Hd1080P;
                if (DefaultRecordingQuality.MinimumQualitySet.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.MinimumQualitySet;
                if (DefaultRecordingQuality.GroupQuality.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.GroupQuality;
                if (DefaultRecordingQuality.Balanced.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Balanced;
                if (DefaultRecordingQuality.Balanced2.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Balanced2;
                if (DefaultRecordingQuality.Balanced4.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Balanced4;
                if (DefaultRecordingQuality.Balanced8.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.Balanced8;
                if (DefaultRecordingQuality.BitrateOptimized.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimized;
                if (DefaultRecordingQuality.BitrateOptimized2.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimized2;
                if (DefaultRecordingQuality.BitrateOptimized4.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimized4;
                if (DefaultRecordingQuality.BitrateOptimized8.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimized8;
                if (DefaultRecordingQuality.ImageOptimized.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimized;
                if (DefaultRecordingQuality.ImageOptimized2.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimized2;
                if (DefaultRecordingQuality.ImageOptimized4.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimized4;
                if (DefaultRecordingQuality.ImageOptimized8.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimized8;
                if (DefaultRecordingQuality.ImageOptimizedQuiet.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimizedQuiet;
                if (DefaultRecordingQuality.ImageOptimizedStandard.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimizedStandard;
                if (DefaultRecordingQuality.ImageOptimizedBusy.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.ImageOptimizedBusy;
                if (DefaultRecordingQuality.BalancedQuiet.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BalancedQuiet;
                if (DefaultRecordingQuality.BalancedStandard.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BalancedStandard;
                if (DefaultRecordingQuality.BalancedBusy.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BalancedBusy;
                if (DefaultRecordingQuality.BitrateOptimizedQuiet.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimizedQuiet;
                if (DefaultRecordingQuality.BitrateOptimizedStandard.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimizedStandard;
                if (DefaultRecordingQuality.BitrateOptimizedBusy.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.BitrateOptimizedBusy;
                if (DefaultRecordingQuality.PtzOptimized.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.PtzOptimized;
                if (DefaultRecordingQuality.CloudOptimized.ToString().Equals(InternalName))
                    return DefaultRecordingQuality.CloudOptimized;
                // Reached for any name not listed above, including an unset InternalName.
                throw new InvalidOperationException("The InternalName is not defined");
            }
        }

        /// <summary>
        /// The base constructor still runs and seeds the default quality values. InternalName stays
        /// unset, so QualityType throws until it is assigned.
        /// </summary>
        public RecordingQualityPredefinedDataObject()
        {
        }
    }
}
