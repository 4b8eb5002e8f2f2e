/*
 * Numbers the encoder platforms a configuration can name, along with aliases and further names
 * that other code compares against. StaticEnum's Keys list 59 of the values. EnumFormats gives
 * display strings in the same order as those keys, each equal to its member name. Other (1),
 * Cpp4Hd1080P30Dome (7) and Cpp4MpP12 (8) are declared but appear in neither list. From Undefined
 * to MaxPlatform the members add no new number; each reuses an existing one.
 */
namespace ObjectRepository.Packages
{
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;
    using System;

    /// <summary>
    /// Encoder platform enumeration
    /// </summary>
    [StaticEnum(Keys = new Int32[] { (Int32)EncoderPlatformEnum.None, (Int32)EncoderPlatformEnum.Cpp4Sd640X480, (Int32)EncoderPlatformEnum.Cpp4Sd4CifDome, (Int32)EncoderPlatformEnum.Cpp4Hd720P30, (Int32)EncoderPlatformEnum.Cpp4Hd720P60, (Int32)EncoderPlatformEnum.Cpp4Hd1080P30, (Int32)EncoderPlatformEnum.Cpp5Sd4Cif, (Int32)EncoderPlatformEnum.Cpp6UltraHd, (Int32)EncoderPlatformEnum.OtherHd, (Int32)EncoderPlatformEnum.Cpp6Mp5Ratio16To9, (Int32)EncoderPlatformEnum.Cpp6Mp5Ratio4To3, (Int32)EncoderPlatformEnum.Cpp6Hd1080P30, (Int32)EncoderPlatformEnum.Cpp6Mp12Ration4To3, (Int32)EncoderPlatformEnum.Cpp73Hd1080P30, (Int32)EncoderPlatformEnum.Cpp73UltraHd, (Int32)EncoderPlatformEnum.Cpp73Mp5, (Int32)EncoderPlatformEnum.Cpp3SDV2, (Int32)EncoderPlatformEnum.Cpp3HD720p30V2, (Int32)EncoderPlatformEnum.Cpp3HD720p60V2, (Int32)EncoderPlatformEnum.Cpp3HD1080p30V2, (Int32)EncoderPlatformEnum.Cpp4SDV2, (Int32)EncoderPlatformEnum.Cpp4HD720p30V2, (Int32)EncoderPlatformEnum.Cpp4HD720p60V2, (Int32)EncoderPlatformEnum.Cpp4HD1080p30V2, (Int32)EncoderPlatformEnum.Cpp4HD1080p60V2, (Int32)EncoderPlatformEnum.Cpp4HD5MpV2, (Int32)EncoderPlatformEnum.Cpp5SDV2, (Int32)EncoderPlatformEnum.Cpp6SDV2, (Int32)EncoderPlatformEnum.Cpp6HD720p30V2, (Int32)EncoderPlatformEnum.Cpp6HD720p60V2, (Int32)EncoderPlatformEnum.Cpp6HD1080p30V2, (Int32)EncoderPlatformEnum.Cpp6HD1080p60V2, (Int32)EncoderPlatformEnum.Cpp6HD5MPV2, (Int32)EncoderPlatformEnum.Cpp6UHDV2, (Int32)EncoderPlatformEnum.Cpp6HD12MPV2, (Int32)EncoderPlatformEnum.Cpp7SDV2, (Int32)EncoderPlatformEnum.Cpp7HD720p30V2, (Int32)EncoderPlatformEnum.Cpp7HD720p60V2, (Int32)EncoderPlatformEnum.Cpp7HD1080p30V2, (Int32)EncoderPlatformEnum.Cpp7HD1080p60V2, (Int32)EncoderPlatformEnum.Cpp7HD5MPV2, (Int32)EncoderPlatformEnum.Cpp7UHDV2, (Int32)EncoderPlatformEnum.Cpp7HD12MPV2, (Int32)EncoderPlatformEnum.Cpp73SDV2, (Int32)EncoderPlatformEnum.Cpp73HD720p30V2, (Int32)EncoderPlatformEnum.Cpp73HD720p60V2, (Int32)EncoderPlatformEnum.Cpp73HD1080p30V2, (Int32)EncoderPlatformEnum.Cpp73HD1080p60V2, (Int32)EncoderPlatformEnum.Cpp73HD5MPV2, (Int32)EncoderPlatformEnum.Cpp73UHDV2, (Int32)EncoderPlatformEnum.Cpp73HD12MPV2, (Int32)EncoderPlatformEnum.Cpp13And14xSDV2, (Int32)EncoderPlatformEnum.Cpp13And14xHD720p30V2, (Int32)EncoderPlatformEnum.Cpp13And14xHD720p60V2, (Int32)EncoderPlatformEnum.Cpp13And14xHD1080p30V2, (Int32)EncoderPlatformEnum.Cpp13And14xHD1080p60V2, (Int32)EncoderPlatformEnum.Cpp13And14xHD5MPV2, (Int32)EncoderPlatformEnum.Cpp13And14xUHDV2, (Int32)EncoderPlatformEnum.Cpp13And14xHD12MPV2 })]
    [EnumFormats(FormatWithPrefix = new String[] { "None", "Cpp4Sd640X480", "Cpp4Sd4CifDome", "Cpp4Hd720P30", "Cpp4Hd720P60", "Cpp4Hd1080P30", "Cpp5Sd4Cif", "Cpp6UltraHd", "OtherHd", "Cpp6Mp5Ratio16To9", "Cpp6Mp5Ratio4To3", "Cpp6Hd1080P30", "Cpp6Mp12Ration4To3", "Cpp73Hd1080P30", "Cpp73UltraHd", "Cpp73Mp5", "Cpp3SDV2", "Cpp3HD720p30V2", "Cpp3HD720p60V2", "Cpp3HD1080p30V2", "Cpp4SDV2", "Cpp4HD720p30V2", "Cpp4HD720p60V2", "Cpp4HD1080p30V2", "Cpp4HD1080p60V2", "Cpp4HD5MpV2", "Cpp5SDV2", "Cpp6SDV2", "Cpp6HD720p30V2", "Cpp6HD720p60V2", "Cpp6HD1080p30V2", "Cpp6HD1080p60V2", "Cpp6HD5MPV2", "Cpp6UHDV2", "Cpp6HD12MPV2", "Cpp7SDV2", "Cpp7HD720p30V2", "Cpp7HD720p60V2", "Cpp7HD1080p30V2", "Cpp7HD1080p60V2", "Cpp7HD5MPV2", "Cpp7UHDV2", "Cpp7HD12MPV2", "Cpp73SDV2", "Cpp73HD720p30V2", "Cpp73HD720p60V2", "Cpp73HD1080p30V2", "Cpp73HD1080p60V2", "Cpp73HD5MPV2", "Cpp73UHDV2", "Cpp73HD12MPV2", "Cpp13And14xSDV2", "Cpp13And14xHD720p30V2", "Cpp13And14xHD720p60V2", "Cpp13And14xHD1080p30V2", "Cpp13And14xHD1080p60V2", "Cpp13And14xHD5MPV2", "Cpp13And14xUHDV2", "Cpp13And14xHD12MPV2" }, FormatWithoutPrefix = new String[] { "None", "Cpp4Sd640X480", "Cpp4Sd4CifDome", "Cpp4Hd720P30", "Cpp4Hd720P60", "Cpp4Hd1080P30", "Cpp5Sd4Cif", "Cpp6UltraHd", "OtherHd", "Cpp6Mp5Ratio16To9", "Cpp6Mp5Ratio4To3", "Cpp6Hd1080P30", "Cpp6Mp12Ration4To3", "Cpp73Hd1080P30", "Cpp73UltraHd", "Cpp73Mp5", "Cpp3SDV2", "Cpp3HD720p30V2", "Cpp3HD720p60V2", "Cpp3HD1080p30V2", "Cpp4SDV2", "Cpp4HD720p30V2", "Cpp4HD720p60V2", "Cpp4HD1080p30V2", "Cpp4HD1080p60V2", "Cpp4HD5MpV2", "Cpp5SDV2", "Cpp6SDV2", "Cpp6HD720p30V2", "Cpp6HD720p60V2", "Cpp6HD1080p30V2", "Cpp6HD1080p60V2", "Cpp6HD5MPV2", "Cpp6UHDV2", "Cpp6HD12MPV2", "Cpp7SDV2", "Cpp7HD720p30V2", "Cpp7HD720p60V2", "Cpp7HD1080p30V2", "Cpp7HD1080p60V2", "Cpp7HD5MPV2", "Cpp7UHDV2", "Cpp7HD12MPV2", "Cpp73SDV2", "Cpp73HD720p30V2", "Cpp73HD720p60V2", "Cpp73HD1080p30V2", "Cpp73HD1080p60V2", "Cpp73HD5MPV2", "Cpp73UHDV2", "Cpp73HD12MPV2", "Cpp13And14xSDV2", "Cpp13And14xHD720p30V2", "Cpp13And14xHD720p60V2", "Cpp13And14xHD1080p30V2", "Cpp13And14xHD1080p60V2", "Cpp13And14xHD5MPV2", "Cpp13And14xUHDV2", "Cpp13And14xHD12MPV2" })]
    public enum EncoderPlatformEnum : int
    {
        // Values 0 to 61 run without gaps in declaration order. H264 is MaxPlatform + 1 = 61 + 1 =
        // 62, and the dialog names count on from there, so NotSet is 63 and
        // Encoder_Generation5_RTSP is 62 + 19 = 81. Moving MaxPlatform would therefore shift every
        // one of them. Several names share one number: 61 is Cpp13And14xHD12MPV2, EvidLeon,
        // Cpp13CrossbarVcaSdVariant1 and MaxPlatform. So Enum.ToString on a shared value may give
        // any of those names, and a switch cannot use two of them as separate cases.
        None = 0,
        Other = 1,
        Cpp4Sd640X480 = 2,
        Cpp4Sd4CifDome = 3,
        Cpp4Hd720P30 = 4,
        Cpp4Hd720P60 = 5,
        Cpp4Hd1080P30 = 6,
        Cpp4Hd1080P30Dome = 7,
        Cpp4MpP12 = 8,
        Cpp5Sd4Cif = 9,
        Cpp6UltraHd = 10,
        OtherHd = 11,
        Cpp6Mp5Ratio16To9 = 12,
        Cpp6Mp5Ratio4To3 = 13,
        Cpp6Hd1080P30 = 14,
        Cpp6Mp12Ration4To3 = 15,
        Cpp73Hd1080P30 = 16,
        Cpp73UltraHd = 17,
        Cpp73Mp5 = 18,
        Cpp3SDV2 = 19,
        Cpp3HD720p30V2 = 20,
        Cpp3HD720p60V2 = 21,
        Cpp3HD1080p30V2 = 22,
        Cpp4SDV2 = 23,
        Cpp4HD720p30V2 = 24,
        Cpp4HD720p60V2 = 25,
        Cpp4HD1080p30V2 = 26,
        Cpp4HD1080p60V2 = 27,
        Cpp4HD5MpV2 = 28,
        Cpp5SDV2 = 29,
        Cpp6SDV2 = 30,
        Cpp6HD720p30V2 = 31,
        Cpp6HD720p60V2 = 32,
        Cpp6HD1080p30V2 = 33,
        Cpp6HD1080p60V2 = 34,
        Cpp6HD5MPV2 = 35,
        Cpp6UHDV2 = 36,
        Cpp6HD12MPV2 = 37,
        Cpp7SDV2 = 38,
        Cpp7HD720p30V2 = 39,
        Cpp7HD720p60V2 = 40,
        Cpp7HD1080p30V2 = 41,
        Cpp7HD1080p60V2 = 42,
        Cpp7HD5MPV2 = 43,
        Cpp7UHDV2 = 44,
        Cpp7HD12MPV2 = 45,
        Cpp73SDV2 = 46,
        Cpp73HD720p30V2 = 47,
        Cpp73HD720p60V2 = 48,
        Cpp73HD1080p30V2 = 49,
        Cpp73HD1080p60V2 = 50,
        Cpp73HD5MPV2 = 51,
        Cpp73UHDV2 = 52,
        Cpp73HD12MPV2 = 53,
        Cpp13And14xSDV2 = 54,
        Cpp13And14xHD720p30V2 = 55,
        Cpp13And14xHD720p60V2 = 56,
        Cpp13And14xHD1080p30V2 = 57,
        Cpp13And14xHD1080p60V2 = 58,
        Cpp13And14xHD5MPV2 = 59,
        Cpp13And14xUHDV2 = 60,
        Cpp13And14xHD12MPV2 = 61,

        // Bounds the packages compare platforms against (the code relies on the numeric order). Undefined is a
        // quality for no particular platform; the V2 platforms run from
        // IxdalinMaxiDomeSingle to EvidLeon; Cpp10Dual1 is the last one before CPP13 (presets of the older
        // bitrate tables up to it); Cpp13CrossbarVcaSdVariant1 and MaxPlatform are the last one.
        Undefined = None,
        // The platform of the NVR recording qualities as the recording settings page (120) lists them: no encoder platform.
        Hardware = None,
        IxdalinMaxiDomeSingle = Cpp3SDV2,
        EvidLeon = Cpp13And14xHD12MPV2,
        Cpp10Dual1 = Cpp73HD12MPV2,
        Cpp13CrossbarVcaSdVariant1 = Cpp13And14xHD12MPV2,
        MaxPlatform = Cpp13And14xHD12MPV2,
        // The platform assumed for streams without an encoder of their own (plain H.264; not in the keys).
        H264 = MaxPlatform + 1,

        // The platform names of the quality profile dialog (121): no platform of this data model carries them.
        NotSet = H264 + 1,
        AGP = H264 + 2,
        Unknown = H264 + 3,
        DNA = H264 + 4,
        DNA5000 = H264 + 5,
        DNA5000_50 = H264 + 6,
        DNA5000_60 = H264 + 7,
        XFM4 = H264 + 8,
        Dinion7000 = H264 + 9,
        Gen2 = H264 + 10,
        Gen2WiFi = H264 + 11,
        Dinion8000 = H264 + 12,
        FlexiDomeXFE = H264 + 13,
        Barix = H264 + 14,
        Barix_XF = H264 + 15,
        Davantix = H264 + 16,
        DomeCam_Generation4 = H264 + 17,
        Encoder_Generation5 = H264 + 18,
        Encoder_Generation5_RTSP = H264 + 19
    }
}
