/*
 * Builds Infragistics value lists of hardware recording qualities from the latest object
 * repository and caches the predefined "use recording quality" entry. Each public builder calls
 * GetQualityList with either an empty exclusion set or one excluding UseRecordingQuality, and some
 * builders prepend a DBNull "disabled" item. Qualities that the given encoder does not use get a
 * shared blue appearance, which the static constructor creates.
 */
using System;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.Misc;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using ValueList = Infragistics.Win.ValueList;

namespace Ixdalin.Vms.Config.RecordingSettings
{
  internal static class QualityProvider
  {
    static QualityProvider()
    {
      unusedAppearance = new Appearance("Unused")
      {
        ForeColor = Color.Blue,
      };
    }

    /// <returns>null if not found</returns>
    internal static RecordingQualityDataObject GetUseRecordingQuality()
    {
      // The cache is filled on the first successful lookup. If no matching predefined quality
      // exists it stays null, so every later call scans the repository again.
      if (QualityProvider.useRecordingQuality == null)
      {
        foreach (RecordingQualityPredefinedDataObject quality in broker[typeof(RecordingQualityPredefinedDataObject)])
        {
          if (quality.QualityType == DefaultRecordingQuality.UseRecordingQuality)
          {
            QualityProvider.useRecordingQuality = quality;
            break;
          }
        }
      }
      return QualityProvider.useRecordingQuality;
    }

    internal static ValueList GetWithDisable(EncoderDeviceDataObject encoder)
    {
      var result = GetQualityList(encoder, new DefaultRecordingQuality[] { DefaultRecordingQuality.UseRecordingQuality });
      // Inserted at index 0 so the DBNull "disabled" entry comes before all qualities.
      result.ValueListItems.Insert(0, DBNull.Value, Resource.QualityDisabled);
      return result;
    }

    internal static ValueList GetWithoutDisabled(EncoderDeviceDataObject encoder)
    {
      return GetQualityList(encoder, new DefaultRecordingQuality[] { DefaultRecordingQuality.UseRecordingQuality });
    }


    /// <summary>
    /// An empty exclusion set keeps the UseRecordingQuality entry in the list.
    /// </summary>
    internal static ValueList GetWithUseRecording(EncoderDeviceDataObject encoder)
    {
      return GetQualityList(encoder, new DefaultRecordingQuality[] { });
    }

    internal static ValueList GetWithOutUseRecording(EncoderDeviceDataObject encoder)
    {
      return GetQualityList(encoder, new DefaultRecordingQuality[] { DefaultRecordingQuality.UseRecordingQuality });
    }

    internal static ValueList GetWithUseRecordingWithDisabled(EncoderDeviceDataObject encoder)
    {
      var result = GetQualityList(encoder, new DefaultRecordingQuality[] { });
      result.ValueListItems.Insert(0, DBNull.Value, Resource.QualityDisabled);
      return result;
    }


    private static ValueList GetQualityList(EncoderDeviceDataObject encoder, params DefaultRecordingQuality[] excludes)
    {
      var result = new ValueList();
      // Items are sorted by DisplayName ascending, and only qualities on the Hardware platform are
      // considered.
      foreach (RecordingQualityDataObject quality in broker[typeof(RecordingQualityDataObject)].Sort("DisplayName ASC"))
      {
        if (quality.Platform == EncoderPlatformEnum.Hardware)
        {
          // With no exclusions, every hardware quality is added.
          if (excludes == null || excludes.Length == 0 || !IsExcluded(quality, excludes))
          {
            var added = result.ValueListItems.Add(quality);
            // Qualities the encoder does not use yet get the blue "Unused" appearance.
            if (encoder != null && !encoder.IsQualityUsed(quality))
            {
              added.Appearance = unusedAppearance;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Only predefined qualities can match an exclusion; any other quality is never excluded, while
    /// a null quality counts as excluded.
    /// </summary>
    private static bool IsExcluded(RecordingQualityDataObject quality, DefaultRecordingQuality[] excludes)
    {
      if (quality == null)
      {
        return true;
      }
      if (excludes == null || excludes.Length == 0)
      {
        return false;
      }

      var predefinedQuality = quality as RecordingQualityPredefinedDataObject;
      if (predefinedQuality == null)
      {
        return false;
      }

      foreach (var exclude in excludes)
      {
        if (exclude.Equals(predefinedQuality.QualityType))
        {
          return true;
        }
      }

      return false;
    }


    /// <summary>
    /// Captured once when the type is initialized, so all lists and the cached entry come from this
    /// broker.
    /// </summary>
    static private readonly ObjectBroker broker = ObjectRepositoryAccess.Latest;
    static private RecordingQualityDataObject useRecordingQuality = null;
    static private readonly Appearance unusedAppearance = null;
  }
}
