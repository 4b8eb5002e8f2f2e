/*
 * Turns platform and stream enum values into text: long display names taken from Res, one-letter
 * platform codes and short stream tags, plus a conversion from recording streams to encoder
 * streams. FullName is where these pieces meet, appending a platform letter and a stream tag to a
 * group name, so those two tables decide what the combined names look like. Every switch ends in a
 * default that throws NotImplementedException, so a value added to any of these enums needs a case
 * here or callers fail at run time. The None members of the two platform enums are the only inputs
 * mapped to an empty string.
 */
using ObjectRepository.Packages.RecordingSettings;
using System;

namespace ObjectRepository.Packages
{
    public static class EncoderPlatformNameProvider
    {
        /// <summary>
        /// Display name for a device platform, chosen by a switch over DevicePlatformEnum; it
        /// shares its name with the EncoderPlatformEnum overload below, and the compiler picks
        /// between them by the argument's enum type.
        /// </summary>
        public static string PlatformName(DevicePlatformEnum platform)
        {
            switch (platform)
            {
                // None yields an empty string instead of throwing, so callers can show or
                // concatenate the result without checking for the no-platform case first.
                case DevicePlatformEnum.None:
                    return string.Empty;
                case DevicePlatformEnum.Cpp3:
                    return Res.Platform_Cpp3;
                case DevicePlatformEnum.CppEnc:
                    return Res.Platform_CppEnc;
                case DevicePlatformEnum.Cpp4:
                    return Res.Platform_Cpp4;
                case DevicePlatformEnum.Cpp5:
                    return Res.Platform_Cpp5;
                case DevicePlatformEnum.Cpp6:
                    return Res.Platform_Cpp6;
                case DevicePlatformEnum.Cpp7:
                    return Res.Platform_Cpp7;
                case DevicePlatformEnum.Cpp73:
                    return Res.Platform_Cpp73;
                case DevicePlatformEnum.Cpp13:
                    return Res.Platform_Cpp13;
                case DevicePlatformEnum.Cpp14dot1:
                    return Res.Platform_Cpp14dot1;
                // Three device values fall through to one label: Cpp14dot2, Cpp14m and
                // Cpp14dot2dotSMARC all display as Res.Platform_Cpp14dot2, so the displayed text
                // cannot tell them apart and the enum value must be kept where the difference
                // matters.
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                    return Res.Platform_Cpp14dot2;
                case DevicePlatformEnum.Cpp14dot3:
                    return Res.Platform_Cpp14dot3;
                // Any value without a case, including a newly added member or an integer cast to
                // the enum, throws NotImplementedException with the value in the message.
                default:
                    throw new NotImplementedException("device platform " + platform + " not implemented");
            }
        }

        /// <summary>
        /// Display name for an encoder platform; each listed value reads its own Res.Platform_
        /// property and no two cases share one. Resource names do not always copy the enum name,
        /// e.g. Cpp5Sd4Cif reads Platform_Cpp5Sd4Cifp30 and Cpp4Sd4CifDome reads
        /// Platform_Cpp4Sd4Cifp60Dome, so go by the case, not by spelling.
        /// </summary>
        public static string PlatformName(EncoderPlatformEnum platform)
        {
            switch (platform)
            {
                case EncoderPlatformEnum.Other:
                    return Res.Platform_Other;
                case EncoderPlatformEnum.Cpp5Sd4Cif:
                    return Res.Platform_Cpp5Sd4Cifp30;
                case EncoderPlatformEnum.Cpp4Sd640X480:
                    return Res.Platform_Cpp4Sd640x480;
                case EncoderPlatformEnum.Cpp4Sd4CifDome:
                    return Res.Platform_Cpp4Sd4Cifp60Dome;
                case EncoderPlatformEnum.Cpp4MpP12:
                    return Res.Platform_Cpp4MPp12;
                case EncoderPlatformEnum.Cpp4Hd720P60:
                    return Res.Platform_Cpp4Hd720p60;
                case EncoderPlatformEnum.Cpp4Hd720P30:
                    return Res.Platform_Cpp4Hd720p30;
                case EncoderPlatformEnum.Cpp4Hd1080P30:
                    return Res.Platform_Cpp4Hd1080p30;
                case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
                    return Res.Platform_Cpp4Hd1080p30Dome;
                case EncoderPlatformEnum.Cpp6UltraHd:
                    return Res.Platform_Cpp6UltraHd;
                case EncoderPlatformEnum.OtherHd:
                    return Res.Platform_OtherHd;
                // As in the device overload, None is the only value returned as an empty string;
                // Other and OtherHd each have a resource of their own.
                case EncoderPlatformEnum.None:
                    return string.Empty;
                case EncoderPlatformEnum.Cpp6Hd1080P30:
                    return Res.Platform_Cpp6Hd1080P30;
                case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
                    return Res.Platform_Cpp6Mp12Ration4To3;
                case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
                    return Res.Platform_Cpp6Mp5Ratio16To9;
                case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
                    return Res.Platform_Cpp6Mp5Ratio4To3;
                case EncoderPlatformEnum.Cpp73Hd1080P30:
                    return Res.Platform_Cpp73Hd1080P30;
                case EncoderPlatformEnum.Cpp73UltraHd:
                    return Res.Platform_Cpp73UltraHd;
                case EncoderPlatformEnum.Cpp73Mp5:
                    return Res.Platform_Cpp73Mp5;
                case EncoderPlatformEnum.Cpp3SDV2:
                    return Res.Platform_Cpp3SDV2;
                case EncoderPlatformEnum.Cpp3HD720p30V2:
                    return Res.Platform_Cpp3HD720p30V2;
                case EncoderPlatformEnum.Cpp3HD720p60V2:
                    return Res.Platform_Cpp3HD720p60V2;
                case EncoderPlatformEnum.Cpp3HD1080p30V2:
                    return Res.Platform_Cpp3HD1080p30V2;
                case EncoderPlatformEnum.Cpp4SDV2:
                    return Res.Platform_Cpp4SDV2;
                case EncoderPlatformEnum.Cpp4HD720p30V2:
                    return Res.Platform_Cpp4HD720p30V2;
                case EncoderPlatformEnum.Cpp4HD720p60V2:
                    return Res.Platform_Cpp4HD720p60V2;
                case EncoderPlatformEnum.Cpp4HD1080p30V2:
                    return Res.Platform_Cpp4HD1080p30V2;
                case EncoderPlatformEnum.Cpp4HD1080p60V2:
                    return Res.Platform_Cpp4HD1080p60V2;
                case EncoderPlatformEnum.Cpp4HD5MpV2:
                    return Res.Platform_Cpp4HD5MpV2;
                case EncoderPlatformEnum.Cpp5SDV2:
                    return Res.Platform_Cpp5SDV2;
                case EncoderPlatformEnum.Cpp6SDV2:
                    return Res.Platform_Cpp6SDV2;
                case EncoderPlatformEnum.Cpp6HD720p30V2:
                    return Res.Platform_Cpp6HD720p30V2;
                case EncoderPlatformEnum.Cpp6HD720p60V2:
                    return Res.Platform_Cpp6HD720p60V2;
                case EncoderPlatformEnum.Cpp6HD1080p30V2:
                    return Res.Platform_Cpp6HD1080p30V2;
                case EncoderPlatformEnum.Cpp6HD1080p60V2:
                    return Res.Platform_Cpp6HD1080p60V2;
                case EncoderPlatformEnum.Cpp6HD5MPV2:
                    return Res.Platform_Cpp6HD5MPV2;
                case EncoderPlatformEnum.Cpp6UHDV2:
                    return Res.Platform_Cpp6UHDV2;
                case EncoderPlatformEnum.Cpp6HD12MPV2:
                    return Res.Platform_Cpp6HD12MPV2;
                case EncoderPlatformEnum.Cpp7SDV2:
                    return Res.Platform_Cpp7SDV2;
                case EncoderPlatformEnum.Cpp7HD720p30V2:
                    return Res.Platform_Cpp7HD720p30V2;
                case EncoderPlatformEnum.Cpp7HD720p60V2:
                    return Res.Platform_Cpp7HD720p60V2;
                case EncoderPlatformEnum.Cpp7HD1080p30V2:
                    return Res.Platform_Cpp7HD1080p30V2;
                case EncoderPlatformEnum.Cpp7HD1080p60V2:
                    return Res.Platform_Cpp7HD1080p60V2;
                case EncoderPlatformEnum.Cpp7HD5MPV2:
                    return Res.Platform_Cpp7HD5MPV2;
                case EncoderPlatformEnum.Cpp7UHDV2:
                    return Res.Platform_Cpp7UHDV2;
                case EncoderPlatformEnum.Cpp7HD12MPV2:
                    return Res.Platform_Cpp7HD12MPV2;
                case EncoderPlatformEnum.Cpp73SDV2:
                    return Res.Platform_Cpp73SDV2;
                case EncoderPlatformEnum.Cpp73HD720p30V2:
                    return Res.Platform_Cpp73HD720p30V2;
                case EncoderPlatformEnum.Cpp73HD720p60V2:
                    return Res.Platform_Cpp73HD720p60V2;
                case EncoderPlatformEnum.Cpp73HD1080p30V2:
                    return Res.Platform_Cpp73HD1080p30V2;
                case EncoderPlatformEnum.Cpp73HD1080p60V2:
                    return Res.Platform_Cpp73HD1080p60V2;
                case EncoderPlatformEnum.Cpp73HD5MPV2:
                    return Res.Platform_Cpp73HD5MPV2;
                case EncoderPlatformEnum.Cpp73UHDV2:
                    return Res.Platform_Cpp73UHDV2;
                case EncoderPlatformEnum.Cpp73HD12MPV2:
                    return Res.Platform_Cpp73HD12MPV2;
                case EncoderPlatformEnum.Cpp13And14xSDV2:
                    return Res.Platform_Cpp13And14xSDV2;
                case EncoderPlatformEnum.Cpp13And14xHD720p30V2:
                    return Res.Platform_Cpp13And14xHD720p30V2;
                case EncoderPlatformEnum.Cpp13And14xHD720p60V2:
                    return Res.Platform_Cpp13And14xHD720p60V2;
                case EncoderPlatformEnum.Cpp13And14xHD1080p30V2:
                    return Res.Platform_Cpp13And14xHD1080p30V2;
                case EncoderPlatformEnum.Cpp13And14xHD1080p60V2:
                    return Res.Platform_Cpp13And14xHD1080p60V2;
                case EncoderPlatformEnum.Cpp13And14xHD5MPV2:
                    return Res.Platform_Cpp13And14xHD5MPV2;
                case EncoderPlatformEnum.Cpp13And14xUHDV2:
                    return Res.Platform_Cpp13And14xUHDV2;
                case EncoderPlatformEnum.Cpp13And14xHD12MPV2:
                    return Res.Platform_Cpp13And14xHD12MPV2;
                // Unlisted values throw, so a member added to EncoderPlatformEnum must be covered
                // here and in PlatformNameShort, or FullName throws for it too.
                default:
                    throw new NotImplementedException("encoder platform " + platform + " not implemented");
            }
        }

        /// <summary>
        /// One-letter platform code used by FullName; None gives an empty string and every other
        /// listed value a single capital letter. Letters are unique only within a group of values:
        /// the older values use A to R, each once, while each V2 family restarts at A, so "A"
        /// stands for Cpp4MpP12 as well as every SDV2 value, and a code cannot be read back to a
        /// platform without knowing its family.
        /// </summary>
        public static string PlatformNameShort(EncoderPlatformEnum platform)
        {
            switch (platform)
            {
                case EncoderPlatformEnum.Other:
                    return "O";
                case EncoderPlatformEnum.Cpp5Sd4Cif:
                    return "H";
                case EncoderPlatformEnum.Cpp4Sd640X480:
                    return "G";
                case EncoderPlatformEnum.Cpp4Sd4CifDome:
                    return "F";
                case EncoderPlatformEnum.Cpp4MpP12:
                    return "A";
                case EncoderPlatformEnum.Cpp4Hd720P60:
                    return "E";
                case EncoderPlatformEnum.Cpp4Hd720P30:
                    return "D";
                case EncoderPlatformEnum.Cpp4Hd1080P30:
                    return "B";
                case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
                    return "C";
                case EncoderPlatformEnum.Cpp6UltraHd:
                    return "I";
                case EncoderPlatformEnum.OtherHd:
                    return "J";
                case EncoderPlatformEnum.Cpp6Hd1080P30:
                    return "K";
                case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
                    return "L";
                case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
                    return "M";
                case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
                    return "N";
                case EncoderPlatformEnum.Cpp73Hd1080P30:
                    return "P";
                case EncoderPlatformEnum.Cpp73UltraHd:
                    return "Q";
                case EncoderPlatformEnum.Cpp73Mp5:
                    return "R";
                case EncoderPlatformEnum.None:
                    return string.Empty;
                // In the V2 families the letter follows resolution and frame rate in a fixed
                // order: A SD, B 720p30, C 720p60, D 1080p30, E 1080p60, F 5MP, G UHD, H 12MP.
                // Cpp3 stops at D, Cpp4 at F and Cpp5 has only A, while Cpp6, Cpp7, Cpp73 and
                // Cpp13And14x run the full A to H.
                case EncoderPlatformEnum.Cpp3SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp3HD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp3HD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp3HD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp4SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp4HD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp4HD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp4HD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp4HD1080p60V2:
                    return "E";
                case EncoderPlatformEnum.Cpp4HD5MpV2:
                    return "F";
                // Cpp5 has only the SD entry in the V2 set, so it gets just "A".
                case EncoderPlatformEnum.Cpp5SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp6SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp6HD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp6HD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp6HD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp6HD1080p60V2:
                    return "E";
                case EncoderPlatformEnum.Cpp6HD5MPV2:
                    return "F";
                case EncoderPlatformEnum.Cpp6UHDV2:
                    return "G";
                case EncoderPlatformEnum.Cpp6HD12MPV2:
                    return "H";
                case EncoderPlatformEnum.Cpp7SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp7HD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp7HD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp7HD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp7HD1080p60V2:
                    return "E";
                case EncoderPlatformEnum.Cpp7HD5MPV2:
                    return "F";
                case EncoderPlatformEnum.Cpp7UHDV2:
                    return "G";
                case EncoderPlatformEnum.Cpp7HD12MPV2:
                    return "H";
                case EncoderPlatformEnum.Cpp73SDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp73HD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp73HD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp73HD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp73HD1080p60V2:
                    return "E";
                case EncoderPlatformEnum.Cpp73HD5MPV2:
                    return "F";
                case EncoderPlatformEnum.Cpp73UHDV2:
                    return "G";
                case EncoderPlatformEnum.Cpp73HD12MPV2:
                    return "H";
                case EncoderPlatformEnum.Cpp13And14xSDV2:
                    return "A";
                case EncoderPlatformEnum.Cpp13And14xHD720p30V2:
                    return "B";
                case EncoderPlatformEnum.Cpp13And14xHD720p60V2:
                    return "C";
                case EncoderPlatformEnum.Cpp13And14xHD1080p30V2:
                    return "D";
                case EncoderPlatformEnum.Cpp13And14xHD1080p60V2:
                    return "E";
                case EncoderPlatformEnum.Cpp13And14xHD5MPV2:
                    return "F";
                case EncoderPlatformEnum.Cpp13And14xUHDV2:
                    return "G";
                case EncoderPlatformEnum.Cpp13And14xHD12MPV2:
                    return "H";
                default:
                    throw new NotImplementedException("encoder platform " + platform + " not implemented");
            }
        }

        /// <summary>
        /// Group display name for an encoder stream; Stream2 and Stream3 share
        /// Res.Group_Stream2And3, so only Stream1 has a name of its own, while StreamNameShort
        /// still keeps all three apart.
        /// </summary>
        public static string StreamName(EncoderStreamEnum stream)
        {
            switch (stream)
            {
                case EncoderStreamEnum.Stream1:
                    return Res.Group_Stream1;
                case EncoderStreamEnum.Stream2:
                case EncoderStreamEnum.Stream3:
                    return Res.Group_Stream2And3;
                default:
                    throw new NotImplementedException("stream " + stream + " not implemented");
            }
        }

        /// <summary>
        /// Stream tag that FullName appends last: "S", the stream number, then "$", e.g. Stream3
        /// gives "S3$"; unlisted values throw.
        /// </summary>
        public static string StreamNameShort(EncoderStreamEnum stream)
        {
            switch (stream)
            {
                case EncoderStreamEnum.Stream1:
                    return "S1$";
                case EncoderStreamEnum.Stream2:
                    return "S2$";
                case EncoderStreamEnum.Stream3:
                    return "S3$";
                default:
                    throw new NotImplementedException("stream " + stream + " not implemented");
            }
        }

        /// <summary>
        /// Extension method, callable as recordingStream.Convert(); numbered recording streams map
        /// to the encoder stream with the same number and any other value throws.
        /// </summary>
        public static EncoderStreamEnum Convert(this RecordingStreamEnum recordingStream)
        {
            switch (recordingStream)
            {
                // IframeOnly shares Stream1 with Stream1 itself, so the mapping cannot be
                // reversed: an EncoderStreamEnum.Stream1 result does not say which of the two it
                // came from.
                case RecordingStreamEnum.Stream1:
                case RecordingStreamEnum.IframeOnly:
                    return EncoderStreamEnum.Stream1;
                case RecordingStreamEnum.Stream2:
                    return EncoderStreamEnum.Stream2;
                case RecordingStreamEnum.Stream3:
                    return EncoderStreamEnum.Stream3;
                default:
                    throw new NotImplementedException("cannot convert " + recordingStream);
            }
        }

        /// <summary>
        /// Joins a group name, the platform letter and the stream tag, e.g. "Cam" with Cpp6UHDV2
        /// and Stream2 gives "Cam" + "G" + "S2$" = "CamGS2$". Because V2 letters repeat across
        /// families, Cpp7UHDV2 with the same group and stream also gives "CamGS2$".
        /// </summary>
        public static string FullName(string groupName, EncoderPlatformEnum platform, EncoderStreamEnum stream)
        {
            // With no platform the group name comes back unchanged and the stream is never looked
            // at, so even a stream value that StreamNameShort would reject does not throw here.
            if (platform == EncoderPlatformEnum.None)
            {
                return groupName;
            }
            // The platform letter is looked up before the stream tag, so when both values are
            // unmapped the exception reports the platform; a null groupName acts as an empty
            // prefix in string concatenation.
            return groupName + PlatformNameShort(platform) + StreamNameShort(stream);
        }
    }
}
