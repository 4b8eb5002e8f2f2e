using System;
using Ixdalin.Util.Fx;
using Ixdalin.Vms.Core.EventTree;
using ObjectRepository.Packages.Invariant;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.TrackType;

namespace ObjectRepository.Packages.RecordingSettings
{
	/// <summary>
    /// Contains objects that are necessary to configure the solution's recording settings.
    /// </summary>
    /// <remarks>
    /// For example, the default schedules and the default recording qualities.
    /// </remarks>
	public partial class RecordingSettingsPackage : IDataPackage
	{
        #region Cpp7/3 profiles default groups
        #region BitrateOptimized for all streams of Cpp7/3

        /// <summary>
        /// Cpp7/3 bitrate-optimized group at one image per second, using the ProfileParam count of
        /// 1. Each call passes two pairs of numbers, and in every pair the second value is double
        /// the first, e.g. 1700/3400 and 700/1400 for Hd1080P30.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73(IObjectBroker broker)
        {
            // The third argument is the images-per-second count. The IPS=2, 4 and 8 variants below
            // pass 2, 4 and 8 here.
            var profileParam = new ProfileParam(Res.Quality_BitRateOptimized, DefaultRecordingQuality.BitrateOptimized.ToString(), 1);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 1700, 3400, 700, 1400, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParam, VcsCIFResolution.Sd432p, 6000, 12000, 500, 1000, true, 30);
            // Mp5 uses Vga, while the other two platforms use Sd432p.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParam, VcsCIFResolution.Vga, 4000, 8000, 1200, 2400, true, 30);
        }

        #endregion

        #region ImageOptimized2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Image-optimized group at IPS=2. The first number of each pair is the higher one, as in
        /// 6370/9554 or 22294/25479, rather than the strict 1:2 ratio of the bitrate-optimized
        /// groups.
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 6370, 9554, 2150, 3503, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 22294, 25479, 2150, 3503, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 9554, 19109, 4777, 7166, true, 30);
        }

        #endregion

        #region Balanced2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Balanced group at IPS=2. Every pair is roughly 1:2, e.g. 2627/5255, and each value lies
        /// between the image-optimized and bitrate-optimized values for the same platform.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 2627, 5255, 756, 1513, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 9554, 19109, 557, 1115, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 6370, 12739, 1991, 3981, true, 30);
        }

        #endregion

        #region BitrateOptimized2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Bitrate-optimized group at IPS=2. This holds the lowest values of the three IPS=2
        /// groups, e.g. 1354/2707 for Hd1080P30 against 6370/9554 for image-optimized.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_2, DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1354, 2707, 557, 1115, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 4777, 9554, 398, 796, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 3185, 6370, 955, 1911, true, 30);
        }

        #endregion

        #region ImageOptimized4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Image-optimized group at IPS=4. The values are lower than at IPS=2 for Hd1080P30 (3773
        /// against 6370).
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 3773, 5660, 1274, 2075, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 16587, 18957, 1600, 2607, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 7109, 14218, 3554, 5332, true, 30);
        }

        #endregion

        #region Balanced4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Balanced group at IPS=4. Its pairs keep the roughly 1:2 ratio, e.g. 1557/3113.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1557, 3113, 448, 896, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 7109, 14218, 415, 829, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 4739, 9479, 1481, 2962, true, 30);
        }

        #endregion

        #region BitrateOptimized4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Bitrate-optimized group at IPS=4. For Hd1080P30 this gives 802/1604, lower than the
        /// 1354/2707 used at IPS=2.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 802, 1604, 330, 660, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 3554, 7109, 296, 592, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 2370, 4739, 711, 1422, true, 30);
        }

        #endregion

        #region ImageOptimized8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Image-optimized group at IPS=8. The UltraHd values (10881/12436) stay well above the
        /// other platforms, while Hd1080P30 drops to 1466/2200.
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1466, 2200, 495, 807, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 10881, 12436, 1049, 1710, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 4663, 9327, 2332, 3498, true, 30);
        }

        #endregion

        #region Balanced8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Balanced group at IPS=8. Hd1080P30 falls to 605/1210.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 605, 1210, 174, 348, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 4663, 9327, 272, 544, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 3109, 6218, 972, 1943, true, 30);
        }

        #endregion

        #region BitrateOptimized8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Bitrate-optimized group at IPS=8. This holds the smallest Cpp7/3 values, e.g. 312/623
        /// for Hd1080P30.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 312, 623, 128, 257, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 2332, 4663, 194, 389, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 1554, 3109, 466, 933, true, 30);
        }

        #endregion

        #endregion
		
        #region Default quality settings (old)

		/// <summary>
		/// Creates the three older single-stream presets, named Excellent, Good and Normal. Each
		/// step down halves Bitrate and MaxBitrate and doubles EncodingInterval, so Excellent is
		/// 2048/4096 at interval 1 and Normal is 512/1024 at interval 4.
		/// </summary>
		internal static void AddDefaultQualitiesGoodNormalExcellent(ObjectBroker broker)
		{
			// A single variable is reused for every preset. Each block must start with a new
			// object, or broker.Add would receive the same instance again with changed values.
			RecordingQualityPredefinedDataObject q;

			// Add "Excellent" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Excellent;
			q.InternalName = DefaultRecordingQuality.Excellent.ToString();
			// CIF drops by one per step: Excellent 3, Good 2, Normal 1.
			q.CIF = 3;
			q.Bitrate = 2048;
			q.MaxBitrate = 4096;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 1;
			broker.Add(q);

			// Add "Good" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Good;
			q.InternalName = DefaultRecordingQuality.Good.ToString();
			q.CIF = 2;
			q.Bitrate = 1024;
			q.MaxBitrate = 2048;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 2;
			// Of the three presets, only Good sets IsDefault. Moving the default to another preset
			// means clearing it here, or two presets will carry the flag.
			q.IsDefault = true;
			broker.Add(q);

			// Add "Normal" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Normal;
			q.InternalName = DefaultRecordingQuality.Normal.ToString();
			q.CIF = 1;
			q.Bitrate = 512;
			q.MaxBitrate = 1024;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 4;
			broker.Add(q);          
		}

		#endregion

		#region Default quality settings (new for streams)

        #region Cpp4/5/6, v2.8

        /// <summary>
        /// Adds the three v2.8 groups in a fixed order: image optimized, balanced, then bitrate
        /// optimized.
        /// </summary>
        private static void AddDefaultGroupQualitiesV28(ObjectBroker broker)
        {
            // Cpp4/5/6, Version 2.8

            // Image optimized
            AddImageOptimizedGroupsV28(broker);

            // Balanced
            AddBalancedGroupsV28(broker);

			// Bitrate optimized
            AddBitrateOptimizedGroupsV28(broker);
        }

        /// <summary>
        /// Adds the default groups through the unversioned group methods, in the same three-group
        /// order as the versioned entry points.
        /// </summary>
        internal static void AddDefaultGroupQualities(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroups(broker);

			// Balanced
			AddBalancedGroups(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroups(broker);
		}

        #endregion

        #region Cpp4/5/6, v3.7, IPS=2

        /// <summary>
        /// Version-specific entry point for v3.7 at IPS=2. AddDefaultGroupQualitiesIps2 below calls
        /// the unversioned methods instead.
        /// </summary>
        private static void AddDefaultGroupQualitiesIps2V37(ObjectBroker broker)
        {
            // Cpp4/5/6, Version 3.7, IPS=2
            // Image optimized
            AddImageOptimizedGroupsIps2V37(broker);

            // Balanced
            AddBalancedGroupsIps2V37(broker);

            // Bitrate optimized
            AddBitrateOptimizedGroupsIps2V37(broker);
        }

        /// <summary>
        /// Internal entry point for IPS=2. It uses the unversioned group methods rather than the
        /// V37 ones.
        /// </summary>
        internal static void AddDefaultGroupQualitiesIps2(ObjectBroker broker)
        {
            // Use the latest default encoder version

            // Image OPTIMIZED
            AddImageOptimizedGroupsIps2(broker);

            // Balanced
            AddBalancedGroupsIps2(broker);

            // Bitrate OPTIMIZED
            AddBitrateOptimizedGroupsIps2(broker);
        }

        #endregion

		#region Cpp4/5/6, v3.7, IPS=4

		/// <summary>
		/// Version-specific entry point for v3.7 at IPS=4.
		/// </summary>
		private static void AddDefaultGroupQualitiesIps4V37(ObjectBroker broker)
		{
			// Cpp4/5/6, Version 3.7, IPS=4
            // Image optimized
			AddImageOptimizedGroupsIps4V37(broker);

			// Balanced
			AddBalancedGroupsIps4V37(broker);

			// Bitrate optimized
			AddBitrateOptimizedGroupsIps4V37(broker);
		}

		/// <summary>
		/// Internal entry point for IPS=4, using the unversioned group methods.
		/// </summary>
		internal static void AddDefaultGroupQualitiesIps4(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroupsIps4(broker);

			// Balanced
			AddBalancedGroupsIps4(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroupsIps4(broker);
		}

		#endregion

		#region Cpp4/5/6, v3.7, IPS=8

		/// <summary>
		/// Version-specific entry point for v3.7 at IPS=8.
		/// </summary>
		private static void AddDefaultGroupQualitiesIps8V37(ObjectBroker broker)
		{
			// Cpp4/5/6, Version 3.7, IPS=8
            // Image optimized
			AddImageOptimizedGroupsIps8V37(broker);

			// Balanced
			AddBalancedGroupsIps8V37(broker);

			// Bitrate optimized
			AddBitrateOptimizedGroupsIps8V37(broker);
		}

		/// <summary>
		/// Internal entry point for IPS=8, using the unversioned group methods.
		/// </summary>
		internal static void AddDefaultGroupQualitiesIps8(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroupsIps8(broker);

			// Balanced
			AddBalancedGroupsIps8(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroupsIps8(broker);
		}

		#endregion

        #region Other HD

        /// <summary>
        /// Adds the two OtherHd stream settings to an existing proxy. Both streams copy the proxy's
        /// DisplayName, so the proxy's name must be set before this is called.
        /// </summary>
        private void AddOtherHdToProxy(RecordingQualityProxyDataObject proxyDo)
        {
            // Stream1
            RecordingQualityDataObject qualityDo = new RecordingQualityDataObject();
            qualityDo.Platform = EncoderPlatformEnum.OtherHd;
            qualityDo.Stream = EncoderStreamEnum.Stream1;
            qualityDo.DisplayName = proxyDo.DisplayName;
            qualityDo.CIF = 3;
            // These numbers match the OtherHd ImageOptimized preset in AddImageOptimizedGroupsV28:
            // Stream1 5000/10000 and Stream2 2000/4000. Change both places together to keep them
            // the same.
            qualityDo.Bitrate = 5000;
            qualityDo.MaxBitrate = 10000;
            qualityDo.UseManualFrameQualitySettings = false;
            // Unlike the older presets above, this does not switch on manual I-frame distance.
            qualityDo.UseManualIFrameDistanceSettings = false;
            qualityDo.EncodingInterval = 1;
            // The link is set in both directions: the quality goes into proxyDo.Qualities and also
            // points back through QualityProxy. Setting only one side leaves the two objects out
            // of step.
            proxyDo.Qualities.Add(qualityDo);
            qualityDo.QualityProxy = proxyDo;
			// Stream2
			qualityDo = new RecordingQualityDataObject();
            qualityDo.Platform = EncoderPlatformEnum.OtherHd;
            qualityDo.Stream = EncoderStreamEnum.Stream2;
            qualityDo.DisplayName = proxyDo.DisplayName;
            qualityDo.CIF = 3;
            qualityDo.Bitrate = 2000;
            qualityDo.MaxBitrate = 4000;
            qualityDo.UseManualFrameQualitySettings = false;
            qualityDo.UseManualIFrameDistanceSettings = false;
            qualityDo.EncodingInterval = 1;
            proxyDo.Qualities.Add(qualityDo);
            qualityDo.QualityProxy = proxyDo;
        }
        #endregion

        #region Image Optimized

		/// <summary>
		/// Adds the ImageOptimized preset per platform and stream. Every entry shares the same
		/// DisplayName and InternalName and differs only in Platform, Stream, CIF and bitrates.
		/// This method also adds the Cpp6 v3.7 entries near its end.
		/// </summary>
		private static void AddImageOptimizedGroupsV28(IObjectBroker broker)
        {
            #region Cpp4 V2.8

            RecordingQualityPredefinedDataObject q;

			// Stream1
			q = new RecordingQualityPredefinedDataObject();
			// Both Cpp4Sd640X480 streams get the same values, 2500/4000 at CIF 11.
			q.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2500;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2500;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 4000;
			q.MaxBitrate = 6000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 4000;
			q.MaxBitrate = 6000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// For the HD platforms, Stream2 carries a lower bitrate than Stream1. For Cpp4Hd720P30
			// that is 2700/4400 against 6000/9000.
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            // CIF here takes the value of DefaultSchedulesCount, not a literal. Changing that
            // constant changes these presets as well.
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 7500;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 3300;
			q.MaxBitrate = 5000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 3300;
			q.MaxBitrate = 5000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// Cpp4MpP12 is the only Cpp4 platform where Stream2 falls to 2000/4000 while Stream1
			// stays at 9000/12000.
			q.Platform = EncoderPlatformEnum.Cpp4MpP12;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 9000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4MpP12;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2000;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion

			#region Cpp5 V2.8

			q = new RecordingQualityPredefinedDataObject();
			// For Cpp5Sd4Cif, Bitrate equals MaxBitrate on both streams (2000 and 700), so there
			// is no headroom above the target.
			q.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 2000;
			q.MaxBitrate = 2000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 700;
			q.MaxBitrate = 700;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion

			#region Cpp6 V2.8

			q = new RecordingQualityPredefinedDataObject();
			// Cpp6UltraHd Stream1 has the highest v2.8 values, 28000/32000. Stream2 uses the same
			// 2700/4400 as other HD second streams.
			q.Platform = EncoderPlatformEnum.Cpp6UltraHd;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 28000;
			q.MaxBitrate = 32000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6UltraHd;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
        
			// Rest platform for all streams
            q = new RecordingQualityPredefinedDataObject();
            // Other is the fallback platform, and both of its streams get the same settings (CIF
            // 3, 1000/2000).
            q.Platform = EncoderPlatformEnum.Other;
            q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 1000;
            q.MaxBitrate = 2000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Other;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3;
			q.Bitrate = 1000;
			q.MaxBitrate = 2000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			// MAIN HD STREAMS (Stream1 and Stream2)
			q = new RecordingQualityPredefinedDataObject();
			// The OtherHd values must stay the same as those set in AddOtherHdToProxy.
			q.Platform = EncoderPlatformEnum.OtherHd;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 5000;
            q.MaxBitrate = 10000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);

            q = new RecordingQualityPredefinedDataObject();
            q.Platform = EncoderPlatformEnum.OtherHd;
            q.Stream = EncoderStreamEnum.Stream2;
            q.DisplayName = Res.Quality_ImageOptimized;
            q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 2000;
            q.MaxBitrate = 4000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);
            #endregion

            #region Cpp6 V3.7
            // The Cpp6 v3.7 entries are added in the same call as the v2.8 ones, so running this
            // method also creates them.
            q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// Cpp6Mp12Ration4To3 uses CIF 11 with 28000/32000 on Stream1 and 6000/9000 on Stream2.
			q.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 28000;
			q.MaxBitrate = 32000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// For Cpp6Mp5Ratio16To9, CIF comes from DefaultSchedulesCount, while the 4:3 variant
			// below uses the literal 11.
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 12000;
			q.MaxBitrate = 15000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// The 4:3 Mp5 platform has a higher Stream1 rate (13200/16500) than the 16:9 one
			// (12000/15000).
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 13200;
			q.MaxBitrate = 16500;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion
		}
		#endregion

		#endregion
    }
}
