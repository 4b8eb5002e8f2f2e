using System.ComponentModel.DataAnnotations;
using System.Device.Location;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.DataTypes;
using ObjectRepository.Database;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.RecordingSettings.Internal;
using ObjectRepository.Packages.Storage;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using Ixdalin.RuntimeExtension;
using Ixdalin.Collections;
using log4net;

namespace ObjectRepository.Packages.RecordingSettings
{
	public partial class RecordingSettingsPackage : IDataPackage
	{
		#region Private methods

		/// <summary>
		/// Adds the "balanced" preset for 15 encoder platforms, two per platform (Stream1, then
		/// Stream2), so 30 objects in all. Every entry shares DisplayName Res.Quality_Balanced and
		/// the InternalName text of DefaultRecordingQuality.Balanced, so within this method
		/// Platform and Stream are what tell entries apart. All of them leave frame quality and
		/// I-frame distance automatic and set EncodingInterval to 1. Nothing here undoes earlier
		/// Add calls if a later one throws, so a failure part way through leaves the entries before
		/// it added.
		/// </summary>
		private static void AddBalancedGroupsV28(IObjectBroker broker)
		{
			// The item variable gets a new object before every Add, so no object already handed to
			// the broker is changed later in this method. Unless noted otherwise, MaxBitrate is
			// twice Bitrate, e.g. 1000 gives 2000.
			RecordingQualityPredefinedDataObject item = new RecordingQualityPredefinedDataObject
				{
					Platform = EncoderPlatformEnum.Cpp4Sd640X480,
					Stream = EncoderStreamEnum.Stream1,
					// Intrinsic properties:
					DisplayName = Res.Quality_Balanced,
					InternalName = DefaultRecordingQuality.Balanced.ToString(),

					CIF = 11,
					Bitrate = 1000,
					MaxBitrate = 2000,
					UseManualFrameQualitySettings = false,
					UseManualIFrameDistanceSettings = false,
					EncodingInterval = 1
				};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd640X480,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 1000,
				MaxBitrate = 2000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Stream2 here is the same as Stream1 (CIF 11, 1000/2000). Cpp4Sd4CifDome and Other
			// also use the same values on both streams.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1600,
				MaxBitrate = 3200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1600,
				MaxBitrate = 3200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Both Cpp4Sd4CifDome streams use CIF 3 with 1600/3200.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4Hd720P30 and most of the HD and UltraHd platforms below take CIF from
			// DefaultSchedulesCount rather than a literal, so changing that constant also changes
			// their CIF. The Cpp4MpP12, Cpp5Sd4Cif, Other, OtherHd, Cpp6Mp12Ration4To3 and
			// Cpp6Mp5Ratio4To3 entries use literals and are unaffected.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// On the HD platforms Stream2 runs well below Stream1, here 1100/2200 against
			// 2500/5000.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P60,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3000,
				MaxBitrate = 6000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4Hd720P60 Stream1 is a little above the 30 fps variant, 3000/6000 against
			// 2500/5000.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P60,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1300,
				MaxBitrate = 2600,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 4000,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// This dome Stream1 does not double: MaxBitrate 7000 is 1.75 times Bitrate 4000. It
			// shares its maximum with the non-dome 1080P30 entry (3500/7000) but has a higher
			// Bitrate.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1300,
				MaxBitrate = 2600,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4MpP12,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 5000,
				MaxBitrate = 10000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4MpP12 uses the literal CIF 11 with 5000/10000 on Stream1 and 1500/3000 on
			// Stream2.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4MpP12,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 1500,
				MaxBitrate = 3000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1800,
				MaxBitrate = 1800,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// On Cpp5Sd4Cif, MaxBitrate equals Bitrate (1800/1800), which leaves no room above the
			// target. Stream2 below does the same with 500/500.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 500,
				MaxBitrate = 500,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6UltraHd,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 12000,
				MaxBitrate = 24000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6UltraHd Stream1 has the highest figures in this method, 12000/24000, shared only
			// with Cpp6Mp12Ration4To3 Stream1.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6UltraHd,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Other,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 2,
				Bitrate = 700,
				MaxBitrate = 1400,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Other is the only platform with CIF 2, and both of its streams use 700/1400.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Other,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 2,
				Bitrate = 700,
				MaxBitrate = 1400,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.OtherHd,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// OtherHd uses the literal CIF 3, unlike the HD Cpp platforms that read
			// DefaultSchedulesCount.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.OtherHd,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1500,
				MaxBitrate = 3000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6Hd1080P30 repeats the Cpp4Hd1080P30 figures exactly: 3500/7000 and 1100/2200.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 12000,
				MaxBitrate = 24000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6Mp12Ration4To3 appears under that enum name, with the literal CIF 11.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 7500,
				MaxBitrate = 10000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Stream1 Bitrate here is 75 % of MaxBitrate (7500 of 10000) rather than half, so
			// changes to one figure do not follow the usual doubling.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 8250,
				MaxBitrate = 11000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// The same 75 % ratio applies here (8250 of 11000). Stream2 below goes back to
			// doubling with 2500/5000.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
		}

		#endregion
	}
}
