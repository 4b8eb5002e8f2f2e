namespace ObjectRepository.Packages.RecordingSettings
{
  using Ixdalin.Cctv.DeviceApi;
  using ObjectRepository.Packages.Vms;
  using ObjectRepository.TypeSystem;

  public partial class RecordingSettingsPackage : IDataPackage
  {
    /// <summary>
    /// Adds one "Balanced" preset per stream for each encoder platform: 29 objects in 29 separate
    /// broker.Add calls. Every object gets the same DisplayName and InternalName, so within this
    /// method only the Platform and Stream pair tells two presets apart. Each of the first 28
    /// objects has a Stream1/Stream2 partner on the same platform. The last object is
    /// Cpp6Mp5Ratio4To3 Stream2, which has no Stream1 partner. When adding a platform, keep the
    /// pairs together. When changing a value, check whether the other stream of that platform
    /// should change too.
    /// </summary>
    internal static void AddBalancedGroups(IObjectBroker broker)
    {
      RecordingQualityPredefinedDataObject recordingQualityPredefinedDataObject1 = new RecordingQualityPredefinedDataObject();
      recordingQualityPredefinedDataObject1.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
      recordingQualityPredefinedDataObject1.Stream = EncoderStreamEnum.Stream1;
      // DisplayName is read from the localized resource once per object at the time it is created.
      // All 29 objects receive whatever Res.Quality_Balanced returns then.
      recordingQualityPredefinedDataObject1.DisplayName = Res.Quality_Balanced;
      // InternalName comes from the enum member name through ToString(). Renaming
      // DefaultRecordingQuality.Balanced would change the stored string for all 29 presets.
      recordingQualityPredefinedDataObject1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      // CIF values in this method are taken as stored enum-like codes of type ushort: 11, 3, 10
      // and 2 appear. They are not resolutions to compute with. Both streams of a platform always
      // share the same CIF code here.
      recordingQualityPredefinedDataObject1.CIF = (ushort) 11;
      recordingQualityPredefinedDataObject1.Bitrate = (uint) 1000;
      recordingQualityPredefinedDataObject1.MaxBitrate = (uint) 2000;
      recordingQualityPredefinedDataObject1.UseManualFrameQualitySettings = false;
      // UseManualIFrameDistanceSettings is true on every preset in this method. That makes
      // IFrameDistance take effect. UseManualFrameQualitySettings is false on every preset, and no
      // frame-quality value is set.
      recordingQualityPredefinedDataObject1.UseManualIFrameDistanceSettings = true;
      recordingQualityPredefinedDataObject1.IFrameDistance = 10;
      // EncodingInterval is 1 on every preset in this method. No preset here sets a different
      // interval.
      recordingQualityPredefinedDataObject1.EncodingInterval = (uint) 1;
      // The cast to object matches the broker's Add signature. It does not change the value being
      // added.
      broker.Add((object) recordingQualityPredefinedDataObject1);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject1 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject1.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
      // Stream2 on Cpp4Sd640X480 is identical to Stream1: CIF 11, 1000/2000, keyframe distance 10.
      // It is one of three platforms where the two streams match in every field. The other two are
      // Cpp4Sd4CifDome and Other.
      qualityPredefinedDataObject1.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject1.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject1.CIF = (ushort) 11;
      qualityPredefinedDataObject1.Bitrate = (uint) 1000;
      qualityPredefinedDataObject1.MaxBitrate = (uint) 2000;
      qualityPredefinedDataObject1.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject1.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject1.IFrameDistance = 10;
      qualityPredefinedDataObject1.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject1);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject2 = new RecordingQualityPredefinedDataObject();
      // Cpp4Sd4CifDome Stream1 and Stream2 are identical: CIF 3, 1600/3200, keyframe distance 10.
      qualityPredefinedDataObject2.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
      qualityPredefinedDataObject2.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject2.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject2.CIF = (ushort) 3;
      qualityPredefinedDataObject2.Bitrate = (uint) 1600;
      qualityPredefinedDataObject2.MaxBitrate = (uint) 3200;
      qualityPredefinedDataObject2.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject2.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject2.IFrameDistance = 10;
      qualityPredefinedDataObject2.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject2);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject3 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject3.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
      qualityPredefinedDataObject3.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject3.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject3.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject3.CIF = (ushort) 3;
      qualityPredefinedDataObject3.Bitrate = (uint) 1600;
      qualityPredefinedDataObject3.MaxBitrate = (uint) 3200;
      qualityPredefinedDataObject3.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject3.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject3.IFrameDistance = 10;
      qualityPredefinedDataObject3.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject3);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject4 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject4.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
      qualityPredefinedDataObject4.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject4.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject4.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject4.CIF = (ushort) 10;
      qualityPredefinedDataObject4.Bitrate = (uint) 2500;
      qualityPredefinedDataObject4.MaxBitrate = (uint) 5000;
      qualityPredefinedDataObject4.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject4.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject4.IFrameDistance = 30;
      qualityPredefinedDataObject4.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject4);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject5 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject5.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
      qualityPredefinedDataObject5.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject5.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject5.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject5.CIF = (ushort) 10;
      // Stream2 on the HD platforms uses a lower target than Stream1. Here it is 1100/2200 against
      // 2500/5000 on Stream1. The keyframe distance and the CIF code stay the same.
      qualityPredefinedDataObject5.Bitrate = (uint) 1100;
      qualityPredefinedDataObject5.MaxBitrate = (uint) 2200;
      qualityPredefinedDataObject5.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject5.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject5.IFrameDistance = 30;
      qualityPredefinedDataObject5.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject5);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject6 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject6.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
      qualityPredefinedDataObject6.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject6.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject6.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject6.CIF = (ushort) 10;
      qualityPredefinedDataObject6.Bitrate = (uint) 3000;
      qualityPredefinedDataObject6.MaxBitrate = (uint) 6000;
      qualityPredefinedDataObject6.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject6.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject6.IFrameDistance = 30;
      qualityPredefinedDataObject6.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject6);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject7 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject7.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
      qualityPredefinedDataObject7.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject7.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject7.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject7.CIF = (ushort) 10;
      qualityPredefinedDataObject7.Bitrate = (uint) 1300;
      qualityPredefinedDataObject7.MaxBitrate = (uint) 2600;
      qualityPredefinedDataObject7.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject7.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject7.IFrameDistance = 30;
      qualityPredefinedDataObject7.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject7);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject8 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject8.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
      qualityPredefinedDataObject8.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject8.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject8.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject8.CIF = (ushort) 10;
      qualityPredefinedDataObject8.Bitrate = (uint) 3500;
      qualityPredefinedDataObject8.MaxBitrate = (uint) 7000;
      qualityPredefinedDataObject8.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject8.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject8.IFrameDistance = 30;
      qualityPredefinedDataObject8.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject8);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject9 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject9.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
      qualityPredefinedDataObject9.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject9.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject9.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject9.CIF = (ushort) 10;
      // 1100/2200 is the Stream2 setting shared by Cpp4Hd720P30, Cpp4Hd1080P30, Cpp6UltraHd and
      // Cpp6Hd1080P30. Changing one of them breaks that symmetry unless the others change too.
      qualityPredefinedDataObject9.Bitrate = (uint) 1100;
      qualityPredefinedDataObject9.MaxBitrate = (uint) 2200;
      qualityPredefinedDataObject9.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject9.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject9.IFrameDistance = 30;
      qualityPredefinedDataObject9.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject9);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject10 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject10.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
      qualityPredefinedDataObject10.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject10.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject10.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject10.CIF = (ushort) 10;
      qualityPredefinedDataObject10.Bitrate = (uint) 4000;
      // This is one of the few presets where MaxBitrate is not twice Bitrate. The target is 4000
      // and the cap is 7000, so the ceiling is 1.75x the target. A cap of 8000 would follow the
      // usual 2x pattern. Stream2 of this platform keeps the 2x pattern at 1300/2600.
      qualityPredefinedDataObject10.MaxBitrate = (uint) 7000;
      qualityPredefinedDataObject10.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject10.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject10.IFrameDistance = 30;
      qualityPredefinedDataObject10.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject10);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject11 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject11.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
      qualityPredefinedDataObject11.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject11.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject11.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject11.CIF = (ushort) 10;
      // 1300/2600 is the Stream2 setting shared by Cpp4Hd720P60 and Cpp4Hd1080P30Dome.
      qualityPredefinedDataObject11.Bitrate = (uint) 1300;
      qualityPredefinedDataObject11.MaxBitrate = (uint) 2600;
      qualityPredefinedDataObject11.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject11.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject11.IFrameDistance = 30;
      qualityPredefinedDataObject11.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject11);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject12 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject12.Platform = EncoderPlatformEnum.Cpp4MpP12;
      qualityPredefinedDataObject12.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject12.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject12.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject12.CIF = (ushort) 11;
      // Cpp4MpP12 Stream1 is set to 5000/10000 with CIF code 11. Its Stream2 drops the target to
      // 1500/3000.
      qualityPredefinedDataObject12.Bitrate = (uint) 5000;
      qualityPredefinedDataObject12.MaxBitrate = (uint) 10000;
      qualityPredefinedDataObject12.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject12.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject12.IFrameDistance = 30;
      qualityPredefinedDataObject12.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject12);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject13 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject13.Platform = EncoderPlatformEnum.Cpp4MpP12;
      qualityPredefinedDataObject13.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject13.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject13.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject13.CIF = (ushort) 11;
      qualityPredefinedDataObject13.Bitrate = (uint) 1500;
      qualityPredefinedDataObject13.MaxBitrate = (uint) 3000;
      qualityPredefinedDataObject13.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject13.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject13.IFrameDistance = 30;
      qualityPredefinedDataObject13.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject13);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject14 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject14.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
      qualityPredefinedDataObject14.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject14.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject14.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject14.CIF = (ushort) 3;
      qualityPredefinedDataObject14.Bitrate = (uint) 1800;
      // On Cpp5Sd4Cif, MaxBitrate equals Bitrate on both streams: 1800/1800 here and 500/500
      // below. This gives no headroom above the target. Every other platform here leaves headroom:
      // most set MaxBitrate to twice Bitrate, and a few use a smaller margin.
      qualityPredefinedDataObject14.MaxBitrate = (uint) 1800;
      qualityPredefinedDataObject14.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject14.UseManualIFrameDistanceSettings = true;
      // Cpp5Sd4Cif uses a keyframe distance of 10, like the other SD and Other presets. The HD and
      // megapixel presets use 30. UseManualIFrameDistanceSettings is true everywhere, so this
      // value is what applies.
      qualityPredefinedDataObject14.IFrameDistance = 10;
      qualityPredefinedDataObject14.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject14);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject15 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject15.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
      qualityPredefinedDataObject15.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject15.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject15.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject15.CIF = (ushort) 3;
      qualityPredefinedDataObject15.Bitrate = (uint) 500;
      qualityPredefinedDataObject15.MaxBitrate = (uint) 500;
      qualityPredefinedDataObject15.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject15.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject15.IFrameDistance = 10;
      qualityPredefinedDataObject15.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject15);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject16 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject16.Platform = EncoderPlatformEnum.Cpp6UltraHd;
      qualityPredefinedDataObject16.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject16.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject16.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject16.CIF = (ushort) 10;
      // Cpp6UltraHd Stream1 has the highest values in this method, 12000/24000, matched only by
      // Cpp6Mp12Ration4To3 Stream1.
      qualityPredefinedDataObject16.Bitrate = (uint) 12000;
      qualityPredefinedDataObject16.MaxBitrate = (uint) 24000;
      qualityPredefinedDataObject16.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject16.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject16.IFrameDistance = 30;
      qualityPredefinedDataObject16.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject16);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject17 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject17.Platform = EncoderPlatformEnum.Cpp6UltraHd;
      qualityPredefinedDataObject17.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject17.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject17.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject17.CIF = (ushort) 10;
      qualityPredefinedDataObject17.Bitrate = (uint) 1100;
      qualityPredefinedDataObject17.MaxBitrate = (uint) 2200;
      qualityPredefinedDataObject17.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject17.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject17.IFrameDistance = 30;
      qualityPredefinedDataObject17.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject17);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject18 = new RecordingQualityPredefinedDataObject();
      // Other is the fallback group, using CIF code 2 with 700/1400 and keyframe distance 10 on
      // both streams. It is the only platform here using CIF code 2.
      qualityPredefinedDataObject18.Platform = EncoderPlatformEnum.Other;
      qualityPredefinedDataObject18.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject18.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject18.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject18.CIF = (ushort) 2;
      qualityPredefinedDataObject18.Bitrate = (uint) 700;
      qualityPredefinedDataObject18.MaxBitrate = (uint) 1400;
      qualityPredefinedDataObject18.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject18.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject18.IFrameDistance = 10;
      qualityPredefinedDataObject18.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject18);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject19 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject19.Platform = EncoderPlatformEnum.Other;
      qualityPredefinedDataObject19.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject19.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject19.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject19.CIF = (ushort) 2;
      qualityPredefinedDataObject19.Bitrate = (uint) 700;
      qualityPredefinedDataObject19.MaxBitrate = (uint) 1400;
      qualityPredefinedDataObject19.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject19.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject19.IFrameDistance = 10;
      qualityPredefinedDataObject19.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject19);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject20 = new RecordingQualityPredefinedDataObject();
      // OtherHd uses CIF code 3 with keyframe distance 30. CIF code 3 is otherwise used only by
      // the SD families Cpp4Sd4CifDome and Cpp5Sd4Cif, which use keyframe distance 10.
      qualityPredefinedDataObject20.Platform = EncoderPlatformEnum.OtherHd;
      qualityPredefinedDataObject20.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject20.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject20.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject20.CIF = (ushort) 3;
      // OtherHd Stream1 matches Cpp4Hd1080P30 and Cpp6Hd1080P30 Stream1 at 3500/7000.
      qualityPredefinedDataObject20.Bitrate = (uint) 3500;
      qualityPredefinedDataObject20.MaxBitrate = (uint) 7000;
      qualityPredefinedDataObject20.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject20.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject20.IFrameDistance = 30;
      qualityPredefinedDataObject20.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject20);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject21 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject21.Platform = EncoderPlatformEnum.OtherHd;
      qualityPredefinedDataObject21.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject21.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject21.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject21.CIF = (ushort) 3;
      // OtherHd Stream2 at 1500/3000 matches Cpp4MpP12 Stream2.
      qualityPredefinedDataObject21.Bitrate = (uint) 1500;
      qualityPredefinedDataObject21.MaxBitrate = (uint) 3000;
      qualityPredefinedDataObject21.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject21.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject21.IFrameDistance = 30;
      qualityPredefinedDataObject21.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject21);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject22 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject22.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
      qualityPredefinedDataObject22.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject22.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject22.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject22.CIF = (ushort) 10;
      qualityPredefinedDataObject22.Bitrate = (uint) 3500;
      qualityPredefinedDataObject22.MaxBitrate = (uint) 7000;
      qualityPredefinedDataObject22.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject22.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject22.IFrameDistance = 30;
      qualityPredefinedDataObject22.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject22);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject23 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject23.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
      qualityPredefinedDataObject23.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject23.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject23.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject23.CIF = (ushort) 10;
      qualityPredefinedDataObject23.Bitrate = (uint) 1100;
      qualityPredefinedDataObject23.MaxBitrate = (uint) 2200;
      qualityPredefinedDataObject23.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject23.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject23.IFrameDistance = 30;
      qualityPredefinedDataObject23.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject23);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject24 = new RecordingQualityPredefinedDataObject();
      // The platform name is used as it appears in EncoderPlatformEnum.
      qualityPredefinedDataObject24.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
      qualityPredefinedDataObject24.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject24.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject24.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject24.CIF = (ushort) 11;
      qualityPredefinedDataObject24.Bitrate = (uint) 12000;
      qualityPredefinedDataObject24.MaxBitrate = (uint) 24000;
      qualityPredefinedDataObject24.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject24.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject24.IFrameDistance = 30;
      qualityPredefinedDataObject24.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject24);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject25 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject25.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
      qualityPredefinedDataObject25.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject25.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject25.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject25.CIF = (ushort) 11;
      // Stream2 here at 2500/5000 matches Cpp6Mp5Ratio4To3 Stream2 and Cpp4Hd720P30 Stream1.
      qualityPredefinedDataObject25.Bitrate = (uint) 2500;
      qualityPredefinedDataObject25.MaxBitrate = (uint) 5000;
      qualityPredefinedDataObject25.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject25.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject25.IFrameDistance = 30;
      qualityPredefinedDataObject25.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject25);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject26 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject26.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
      qualityPredefinedDataObject26.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject26.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject26.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject26.CIF = (ushort) 10;
      qualityPredefinedDataObject26.Bitrate = (uint) 7500;
      // The cap is 10000 against a target of 7500, which is 1.33x rather than the usual 2x. The
      // cap stays the same as on Cpp4MpP12 Stream1, even though this target is 2500 higher than
      // that 5000.
      qualityPredefinedDataObject26.MaxBitrate = (uint) 10000;
      qualityPredefinedDataObject26.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject26.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject26.IFrameDistance = 30;
      qualityPredefinedDataObject26.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject26);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject27 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject27.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
      qualityPredefinedDataObject27.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject27.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject27.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject27.CIF = (ushort) 10;
      // Stream2 on Cpp6Mp5Ratio16To9 is set to 3500/7000, which is higher than any other Stream2
      // preset in this method.
      qualityPredefinedDataObject27.Bitrate = (uint) 3500;
      qualityPredefinedDataObject27.MaxBitrate = (uint) 7000;
      qualityPredefinedDataObject27.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject27.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject27.IFrameDistance = 30;
      qualityPredefinedDataObject27.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject27);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject28 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject28.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
      qualityPredefinedDataObject28.Stream = EncoderStreamEnum.Stream1;
      qualityPredefinedDataObject28.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject28.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject28.CIF = (ushort) 11;
      qualityPredefinedDataObject28.Bitrate = (uint) 8250;
      // Target 8250 and cap 11000 give a ratio of 0.75, so the target is three quarters of the
      // cap. This is the same proportion as on Cpp6Mp5Ratio16To9 Stream1 (7500/10000). Doubling
      // the target here would give 16500 instead.
      qualityPredefinedDataObject28.MaxBitrate = (uint) 11000;
      qualityPredefinedDataObject28.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject28.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject28.IFrameDistance = 30;
      qualityPredefinedDataObject28.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject28);
      RecordingQualityPredefinedDataObject qualityPredefinedDataObject29 = new RecordingQualityPredefinedDataObject();
      qualityPredefinedDataObject29.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
      qualityPredefinedDataObject29.Stream = EncoderStreamEnum.Stream2;
      qualityPredefinedDataObject29.DisplayName = Res.Quality_Balanced;
      qualityPredefinedDataObject29.InternalName = DefaultRecordingQuality.Balanced.ToString();
      qualityPredefinedDataObject29.CIF = (ushort) 11;
      qualityPredefinedDataObject29.Bitrate = (uint) 2500;
      qualityPredefinedDataObject29.MaxBitrate = (uint) 5000;
      qualityPredefinedDataObject29.UseManualFrameQualitySettings = false;
      qualityPredefinedDataObject29.UseManualIFrameDistanceSettings = true;
      qualityPredefinedDataObject29.IFrameDistance = 30;
      qualityPredefinedDataObject29.EncodingInterval = (uint) 1;
      broker.Add((object) qualityPredefinedDataObject29);
    }
  }
}
