namespace ObjectRepository.Packages
{
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;
    using System;

    /// <summary>
    /// Devicce platform enumeration
    /// </summary>
    [StaticEnum(Keys = new Int32[] { (Int32)DevicePlatformEnum.None, (Int32)DevicePlatformEnum.Cpp3, (Int32)DevicePlatformEnum.Cpp4, (Int32)DevicePlatformEnum.CppEnc, (Int32)DevicePlatformEnum.Cpp5, (Int32)DevicePlatformEnum.Cpp6, (Int32)DevicePlatformEnum.Cpp7, (Int32)DevicePlatformEnum.Cpp73, (Int32)DevicePlatformEnum.Cpp13, (Int32)DevicePlatformEnum.Cpp14dot1, (Int32)DevicePlatformEnum.Cpp14dot2, (Int32)DevicePlatformEnum.Cpp14m, (Int32)DevicePlatformEnum.Cpp14dot2dotSMARC, (Int32)DevicePlatformEnum.Cpp14dot3, (Int32)DevicePlatformEnum.Cpp8, (Int32)DevicePlatformEnum.Cpp9, (Int32)DevicePlatformEnum.Cpp11, (Int32)DevicePlatformEnum.Other })]
    [EnumFormats(FormatWithPrefix = new String[] { "None", "Cpp3", "Cpp4", "CppEnc", "Cpp5", "Cpp6", "Cpp7", "Cpp7.3", "Cpp13", "Cpp14.1", "Cpp14.2", "Cpp14m", "Cpp14.2-SMARC", "Cpp14.3", "Cpp8", "Cpp9", "Cpp11", "Other" }, FormatWithoutPrefix = new String[] { "None", "Cpp3", "Cpp4", "CppEnc", "Cpp5", "Cpp6", "Cpp7", "Cpp7.3", "Cpp13", "Cpp14.1", "Cpp14.2", "Cpp14m", "Cpp14.2-SMARC", "Cpp14.3", "Cpp8", "Cpp9", "Cpp11", "Other" })]
    public enum DevicePlatformEnum : int
    {
        // Value 8 is skipped and Other is 255; the numbers are used as keys, so existing values
        // must not be renumbered.
        None = 0,
        Cpp3 = 1,
        Cpp4 = 2,
        CppEnc = 3,
        Cpp5 = 4,
        Cpp6 = 5,
        Cpp7 = 6,
        Cpp73 = 7,
        Cpp13 = 9,
        Cpp14dot1 = 10,
        Cpp14dot2 = 11,
        Cpp14m = 12,
        Cpp14dot2dotSMARC = 13,
        Cpp14dot3 = 14,
        // Platforms the VCS package's device type table names (the numbers are not known here): 8 is the free slot
        // between Cpp7.3 and Cpp13, Cpp9 and Cpp11 follow Cpp14.3.
        Cpp8 = 8,
        Cpp9 = 15,
        Cpp11 = 16,
        // The VideoJet platform the recording settings page (120) tells apart (its number is not known here).
        VJ = 17,
        Other = 255
    }
}
