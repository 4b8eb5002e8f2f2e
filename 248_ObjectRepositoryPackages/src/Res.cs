/*
 * Supplies the rest of the assembly with localized display strings and embedded alarm sounds, both
 * read from this assembly's own manifest resources. A static constructor runs before any member is
 * first used. It scans the manifest resource names for one ending in "resources.resources", keeps
 * the text before that suffix as a shared prefix, and builds a ResourceManager from the prefix
 * plus "Resources". Most properties pass a fixed key to GetString, which asks that manager for the
 * current UI culture's text. A few properties return fixed English literals instead.
 * GetAudioAsStream reuses the same prefix to open embedded .wav resources, so the sounds and the
 * string table must share one name prefix.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ObjectRepository.Packages
{
    /// <summary>
    /// Every member is static and shares the three private fields at the bottom, which the static
    /// constructor fills before any property, field or method is first touched. The properties are
    /// read-only wrappers around fixed resource keys. The key string inside each getter, not the
    /// property name, is what must exist in the resource table.
    /// </summary>
    internal class Res
    {
        /// <summary>
        /// Base names of the embedded alarm sounds, meant to be passed to GetAudioAsStream. That
        /// method adds the resource prefix and ".wav", so "GARTEVO_AlarmBell" resolves to
        /// "&lt;prefix&gt;GARTEVO_AlarmBell.wav".
        /// </summary>
        internal static string GARTEVO_AlarmBell_Name = "GARTEVO_AlarmBell";
        /// <summary>
        /// This base name is a plain string. It only becomes a stream when passed to
        /// GetAudioAsStream, which returns null if no embedded resource carries the built name.
        /// </summary>
        internal static string GARTEVO_AlarmBleep_Name ="GARTEVO_AlarmBleep";
        /// <summary>
        /// If the static constructor found the prefix MyApp., this name resolves to
        /// MyApp.GARTEVO_AlarmDodong.wav.
        /// </summary>
        internal static string GARTEVO_AlarmDodong_Name = "GARTEVO_AlarmDodong";

        /// <summary>
        /// Each read calls GetString again, so the text follows the current UI culture at the
        /// moment of the read, not at first use. An unknown key gives null rather than an
        /// exception.
        /// </summary>
        internal static string UnassignedLocation
        {
            get { return Res.GetString("UnassignedLocation"); }
        }

        /// <summary>
        /// Unlike most properties here, this one returns a fixed English literal and never touches
        /// the resource manager. It reads the same in every culture, and editing the resource file
        /// cannot change it.
        /// </summary>
        internal static string Quality_Excellent
        {
            get { return "Excellent"; }
        }

        internal static string Quality_Good
        {
            get { return "Good"; }
        }

        internal static string Quality_Normal
        {
            get { return "Normal"; }
        }

        /// <summary>
        /// From here the quality names go back to resource lookups. Each key equals its property
        /// name, so renaming the property without changing the key leaves the lookup as it was.
        /// </summary>
        internal static string Quality_Recording
        {
            get { return Res.GetString("Quality_Recording"); }
        }

        /// <summary>
        /// The 720p and 1080p names are separate keys rather than one formatted string, so each
        /// needs its own entry and translation.
        /// </summary>
        internal static string Quality_HD720p
        {
            get { return Res.GetString("Quality_HD720p"); }
        }

        internal static string Quality_HD1080p
        {
            get { return Res.GetString("Quality_HD1080p"); }
        }

        internal static string Quality_MinimumQualitySet
        {
            get { return Res.GetString("Quality_MinimumQualitySet"); }
        }

        /// <summary>
        /// Tree root and node names. ResourceManager lookups are case-sensitive by default, so the
        /// table must hold these keys exactly as written.
        /// </summary>
        internal static string LogicalTreeRootName
        {
            get { return Res.GetString("LogicalTreeRootName"); }
        }

        internal static string IDS_FavoritesTree
        {
            get { return Res.GetString("IDS_FavoritesTree"); }
        }

        internal static string ClipMarkTreeRoot
        {
            get { return Res.GetString("ClipMarkTreeRoot"); }
        }

        internal static string EventTreeRootName
        {
            get { return Res.GetString("EventTreeRootName"); }
        }

        internal static string IntuiKeyNodeName
        {
            get { return Res.GetString("IntuiKeyNodeName"); }
        }

        internal static string IntuiKey
        {
            get { return Res.GetString("IntuiKey"); }
        }

        internal static string GarsaFenDcz
        {
            get { return Res.GetString("GarsaFenDcz"); }
        }

        /// <summary>
        /// This group breaks the naming pattern because the property name and the key differ:
        /// UserGroupRootName reads IDS_USERGROUPROOTNAME. When tracing a text to the resource file,
        /// search for the key string, not the property name.
        /// </summary>
        internal static string UserGroupRootName
        {
            get { return Res.GetString("IDS_USERGROUPROOTNAME"); }
        }

        internal static string UserGroupAdminName
        {
            get { return Res.GetString("IDS_USERGROUPADMINNAME"); }
        }

        internal static string UserGroupPowerName
        {
            get { return Res.GetString("IDS_USERGROUPPOWERNAME"); }
        }

        internal static string UserGroupLiveName
        {
            get { return Res.GetString("IDS_USERGROUPLIVENAME"); }
        }

        /// <summary>
        /// The key IDS_USERGROUPOPERATORS does not follow the ...NAME form of its neighbours, so
        /// copy it exactly when adding similar entries.
        /// </summary>
        internal static string UserGroupOperatorName
        {
            get { return Res.GetString("IDS_USERGROUPOPERATORS"); }
        }

        internal static string UserPowerName
        {
            get { return Res.GetString("IDS_USERPOWERNAME"); }
        }

        internal static string UserLiveName
        {
            get { return Res.GetString("IDS_USERLIVENAME"); }
        }

        /// <summary>
        /// Another mismatch between property and key: UserOperatorName reads IDS_USEROPCLIENTNAME.
        /// </summary>
        internal static string UserOperatorName
        {
            get { return Res.GetString("IDS_USEROPCLIENTNAME"); }
        }

        internal static string CloneName
        {
            get { return Res.GetString("CloneName"); }
        }

        internal static string FourEyesGroupRootName
        {
            get { return Res.GetString("FourEyesGroupRootName"); }
        }

        internal static string AlwaysScheduleDisplayName
        {
            get { return Res.GetString("AlwaysScheduleDisplayName"); }
        }

        /// <summary>
        /// Device-name keys mix styles. Some are IDS_ in upper case, IDS_SystemEventDevice is mixed
        /// case, and ThreatLevelDevice has no prefix at all. Because lookups are case-sensitive,
        /// each key must match the table character for character.
        /// </summary>
        internal static string AlarmNotifierDeviceName
        {
            get { return Res.GetString("IDS_ALARMNOTIFIERDEVICE"); }
        }

        internal static string AuthenticationNotifierDevice
        {
            get { return Res.GetString("IDS_AUTHENTICATIONNOTIFIERDEVICE"); }
        }

        internal static string TimeControlledBackupNotifierDeviceName
        {
            get { return Res.GetString("IDS_TIMECONTROLLEDBACKUPNOTIFIERDEVICENAME"); }
        }

        internal static string ScriptLoggerDeviceName
        {
            get { return Res.GetString("IDS_SCRIPTLOGGERDEVICE"); }
        }

        internal static string SystemEventDeviceName
        {
            get { return Res.GetString("IDS_SystemEventDevice"); }
        }

        internal static string ThreatLevelDeviceName
        {
            get { return Res.GetString("ThreatLevelDevice"); }
        }

        internal static string DefaultAmgDisplayName
        {
            get { return Res.GetString("DefaultAmgDisplayName"); }
        }

        internal static string DefaultPrioritySetName
        {
            get { return Res.GetString("DefaultPrioritySetName"); }
        }

        internal static string DefaultColumnHeader
        {
            get { return Res.GetString("DefaultColumnHeader"); }
        }

        /// <summary>
        /// Recording-set names, one key per property, each resolved on every read like the rest.
        /// </summary>
        internal static string RecSetRecordingOff
        {
            get { return Res.GetString("RecSetRecordingOff"); }
        }

        internal static string RecSetRecording
        {
            get { return Res.GetString("RecSetRecording"); }
        }

        internal static string RecSetRecordingNightWeekend
        {
            get { return Res.GetString("RecSetRecordingNightWeekend"); }
        }

        internal static string RecSetAlarmRecording
        {
            get { return Res.GetString("RecSetAlarmRecording"); }
        }

        internal static string RecSetAlarmRecordingNightWeekend
        {
            get { return Res.GetString("RecSetAlarmRecordingNightWeekend"); }
        }

        internal static string RecSetContinuousAlarmRecording
        {
            get { return Res.GetString("RecSetContinuousAlarmRecording"); }
        }

        internal static string RecSetMigrated
        {
            get { return Res.GetString("RecSetMigrated"); }
        }


        internal static string VrmPool
        {
            get { return Res.GetString("VrmPool"); }
        }

        /// <summary>
        /// Each quality name has _2, _4 and _8 variants, and every variant is its own key. Nothing
        /// is computed from the number, so a new variant needs both a new resource entry and a new
        /// property.
        /// </summary>
        internal static string Quality_ImageOptimized
        {
            get { return Res.GetString("Quality_ImageOptimized"); }
        }

        internal static string Quality_ImageOptimized_2
        {
            get { return Res.GetString("Quality_ImageOptimized_2"); }
        }

        internal static string Quality_ImageOptimized_4
        {
            get { return Res.GetString("Quality_ImageOptimized_4"); }
        }

        internal static string Quality_ImageOptimized_8
        {
            get { return Res.GetString("Quality_ImageOptimized_8"); }
        }

        /// <summary>
        /// The Balanced names mirror the ImageOptimized set above: a base key plus _2, _4 and _8
        /// variants, each resolved independently.
        /// </summary>
        internal static string Quality_Balanced
        {
            get { return Res.GetString("Quality_Balanced"); }
        }

        internal static string Quality_Balanced_2
        {
            get { return Res.GetString("Quality_Balanced_2"); }
        }

        internal static string Quality_Balanced_4
        {
            get { return Res.GetString("Quality_Balanced_4"); }
        }

        internal static string Quality_Balanced_8
        {
            get { return Res.GetString("Quality_Balanced_8"); }
        }

        /// <summary>
        /// These keys spell BitRate with a capital R. The literal-returning BitrateOptimized
        /// properties further down use Bitrate, and both spellings are public names that callers
        /// must use as written.
        /// </summary>
        internal static string Quality_BitRateOptimized
        {
            get { return Res.GetString("Quality_BitRateOptimized"); }
        }

        internal static string Quality_BitRateOptimized_2
        {
            get { return Res.GetString("Quality_BitRateOptimized_2"); }
        }

        internal static string Quality_BitRateOptimized_4
        {
            get { return Res.GetString("Quality_BitRateOptimized_4"); }
        }

        internal static string Quality_BitRateOptimized_8
        {
            get { return Res.GetString("Quality_BitRateOptimized_8"); }
        }

        /// <summary>
        /// This literal and the eight that follow, plus the two after the blank lines, bypass the
        /// resource table like Quality_Excellent. They do not follow the current UI culture.
        /// </summary>
        internal static string Quality_Balanced_Quiet
        {
            get { return "Balanced quiet"; }
        }

        internal static string Quality_Balanced_Standard
        {
            get { return "Balanced standard"; }
        }

        internal static string Quality_Balanced_Busy
        {
            get { return "Balanced busy"; }
        }

        internal static string Quality_ImageOptimized_Quiet
        {
            get { return "Image optimized quiet"; }
        }

        internal static string Quality_ImageOptimized_Standard
        {
            get { return "Image optimized standard"; }
        }

        internal static string Quality_ImageOptimized_Busy
        {
            get { return "Image optimized busy"; }
        }

        /// <summary>
        /// These three return English text directly, so their names need not match any resource
        /// key.
        /// </summary>
        internal static string Quality_BitrateOptimized_Quiet
        {
            get { return "Bit rate optimized quiet"; }
        }

        internal static string Quality_BitrateOptimized_Standard
        {
            get { return "Bit rate optimized standard"; }
        }

        internal static string Quality_BitrateOptimized_Busy
        {
            get { return "Bit rate optimized busy"; }
        }


        internal static string Quality_PtzOptimized
        {
            get { return "PTZ optimized"; }
        }

        /// <summary>
        /// The literal is returned as it stands. The slash and digits are part of the display text
        /// and are not parsed anywhere in this class.
        /// </summary>
        internal static string Quality_CloudOptimized
        {
            get { return "Cloud optimized 1/8 FR"; }
        }

        /// <summary>
        /// Platform names. Every getter passes its own property name as the key, so the keys here
        /// must match the resource table one for one.
        /// </summary>
        internal static string Platform_Other
        {
            get { return Res.GetString("Platform_Other"); }
        }

        internal static string Platform_Cpp4Sd640x480
        {
            get { return Res.GetString("Platform_Cpp4Sd640x480"); }
        }

        internal static string Platform_Cpp4Sd4Cifp60Dome
        {
            get { return Res.GetString("Platform_Cpp4Sd4Cifp60Dome"); }
        }

        internal static string Platform_Cpp4Hd720p30
        {
            get { return Res.GetString("Platform_Cpp4Hd720p30"); }
        }

        internal static string Platform_Cpp4Hd720p60
        {
            get { return Res.GetString("Platform_Cpp4Hd720p60"); }
        }

        internal static string Platform_Cpp4Hd1080p30
        {
            get { return Res.GetString("Platform_Cpp4Hd1080p30"); }
        }

        internal static string Platform_Cpp4Hd1080p30Dome
        {
            get { return Res.GetString("Platform_Cpp4Hd1080p30Dome"); }
        }

        internal static string Platform_Cpp4MPp12
        {
            get { return Res.GetString("Platform_Cpp4MPp12"); }
        }

        internal static string Platform_Cpp5Sd4Cifp30
        {
            get { return Res.GetString("Platform_Cpp5Sd4Cifp30"); }
        }

        internal static string Platform_Cpp6UltraHd
        {
            get { return Res.GetString("Platform_Cpp6UltraHd"); }
        }

        /// <summary>
        /// Platform_OtherHd sits between Cpp6 entries but is an independent key. The order of
        /// properties has no effect on any lookup.
        /// </summary>
        internal static string Platform_OtherHd
        {
            get { return Res.GetString("Platform_OtherHd"); }
        }

        internal static string Platform_Cpp6Hd1080P30
        {
            get { return Res.GetString("Platform_Cpp6Hd1080P30"); }
        }

        /// <summary>
        /// The key repeats the property name exactly, including Ration. Renaming only one side
        /// makes the lookup return null.
        /// </summary>
        internal static string Platform_Cpp6Mp12Ration4To3
        {
            get { return Res.GetString("Platform_Cpp6Mp12Ration4To3"); }
        }

        internal static string Platform_Cpp6Mp5Ratio16To9
        {
            get { return Res.GetString("Platform_Cpp6Mp5Ratio16To9"); }
        }

        internal static string Platform_Cpp6Mp5Ratio4To3
        {
            get { return Res.GetString("Platform_Cpp6Mp5Ratio4To3"); }
        }

        internal static string Platform_Cpp73Hd1080P30
        {
            get { return Res.GetString("Platform_Cpp73Hd1080P30"); }
        }

        internal static string Platform_Cpp73UltraHd
        {
            get { return Res.GetString("Platform_Cpp73UltraHd"); }
        }

        internal static string Platform_Cpp73Mp5
        {
            get { return Res.GetString("Platform_Cpp73Mp5"); }
        }

        /// <summary>
        /// Family-level platform names: one key per family with no resolution part. The
        /// resolution-specific variants are separate keys above and below.
        /// </summary>
        internal static string Platform_Cpp3
        {
            get { return Res.GetString("Platform_Cpp3"); }
        }

        internal static string Platform_CppEnc
        {
            get { return Res.GetString("Platform_CppEnc"); }
        }

        internal static string Platform_Cpp4
        {
            get { return Res.GetString("Platform_Cpp4"); }
        }

        internal static string Platform_Cpp5
        {
            get { return Res.GetString("Platform_Cpp5"); }
        }

        internal static string Platform_Cpp6
        {
            get { return Res.GetString("Platform_Cpp6"); }
        }
        internal static string Platform_Cpp7
        {
            get { return Res.GetString("Platform_Cpp7"); }
        }
        internal static string Platform_Cpp73
        {
            get { return Res.GetString("Platform_Cpp73"); }
        }
        internal static string Platform_Cpp13
        {
            get { return Res.GetString("Platform_Cpp13"); }
        }
        internal static string Platform_Cpp14dot1
        {
            get { return Res.GetString("Platform_Cpp14dot1"); }
        }
        internal static string Platform_Cpp14dot2
        {
            get { return Res.GetString("Platform_Cpp14dot2"); }
        }
        internal static string Platform_Cpp14dot3
        {
            get { return Res.GetString("Platform_Cpp14dot3"); }
        }

        /// <summary>
        /// The V2 groups list resolutions per platform family. Each combination is a separate key,
        /// and a missing V2 key does not fall back to the plain key of the same family.
        /// </summary>
        internal static string Platform_Cpp3SDV2
        {
            get { return Res.GetString("Platform_Cpp3SDV2"); }
        }
        internal static string Platform_Cpp3HD720p30V2
        {
            get { return Res.GetString("Platform_Cpp3HD720p30V2"); }
        }
        internal static string Platform_Cpp3HD720p60V2
        {
            get { return Res.GetString("Platform_Cpp3HD720p60V2"); }
        }
        internal static string Platform_Cpp3HD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp3HD1080p30V2"); }
        }



        /// <summary>
        /// The Cpp4 V2 group has six entries and stops at 5Mp. The Cpp3 group above has four and
        /// stops at 1080p30.
        /// </summary>
        internal static string Platform_Cpp4SDV2
        {
            get { return Res.GetString("Platform_Cpp4SDV2"); }
        }
        internal static string Platform_Cpp4HD720p30V2
        {
            get { return Res.GetString("Platform_Cpp4HD720p30V2"); }
        }
        internal static string Platform_Cpp4HD720p60V2
        {
            get { return Res.GetString("Platform_Cpp4HD720p60V2"); }
        }
        internal static string Platform_Cpp4HD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp4HD1080p30V2"); }
        }
        internal static string Platform_Cpp4HD1080p60V2
        {
            get { return Res.GetString("Platform_Cpp4HD1080p60V2"); }
        }
        /// <summary>
        /// This key spells Mp, while the Cpp6, Cpp7 and Cpp73 groups spell MP. Because lookups are
        /// case-sensitive, the table must use this exact casing.
        /// </summary>
        internal static string Platform_Cpp4HD5MpV2
        {
            get { return Res.GetString("Platform_Cpp4HD5MpV2"); }
        }



        /// <summary>
        /// Among the V2 groups, the Cpp5 family has only this SD entry.
        /// </summary>
        internal static string Platform_Cpp5SDV2
        {
            get { return Res.GetString("Platform_Cpp5SDV2"); }
        }



        /// <summary>
        /// The Cpp6, Cpp7, Cpp73 and 13And14x V2 groups each list the same eight resolutions, SD
        /// through HD12MP, in the same order. That makes gaps easy to spot when a family is added.
        /// </summary>
        internal static string Platform_Cpp6SDV2
        {
            get { return Res.GetString("Platform_Cpp6SDV2"); }
        }
        internal static string Platform_Cpp6HD720p30V2
        {
            get { return Res.GetString("Platform_Cpp6HD720p30V2"); }
        }
        internal static string Platform_Cpp6HD720p60V2
        {
            get { return Res.GetString("Platform_Cpp6HD720p60V2"); }
        }
        internal static string Platform_Cpp6HD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp6HD1080p30V2"); }
        }
        internal static string Platform_Cpp6HD1080p60V2
        {
            get { return Res.GetString("Platform_Cpp6HD1080p60V2"); }
        }
        internal static string Platform_Cpp6HD5MPV2
        {
            get { return Res.GetString("Platform_Cpp6HD5MPV2"); }
        }
        internal static string Platform_Cpp6UHDV2
        {
            get { return Res.GetString("Platform_Cpp6UHDV2"); }
        }
        internal static string Platform_Cpp6HD12MPV2
        {
            get { return Res.GetString("Platform_Cpp6HD12MPV2"); }
        }



        internal static string Platform_Cpp7SDV2
        {
            get { return Res.GetString("Platform_Cpp7SDV2"); }
        }
        internal static string Platform_Cpp7HD720p30V2
        {
            get { return Res.GetString("Platform_Cpp7HD720p30V2"); }
        }
        internal static string Platform_Cpp7HD720p60V2
        {
            get { return Res.GetString("Platform_Cpp7HD720p60V2"); }
        }
        internal static string Platform_Cpp7HD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp7HD1080p30V2"); }
        }
        internal static string Platform_Cpp7HD1080p60V2
        {
            get { return Res.GetString("Platform_Cpp7HD1080p60V2"); }
        }
        internal static string Platform_Cpp7HD5MPV2
        {
            get { return Res.GetString("Platform_Cpp7HD5MPV2"); }
        }
        internal static string Platform_Cpp7UHDV2
        {
            get { return Res.GetString("Platform_Cpp7UHDV2"); }
        }
        internal static string Platform_Cpp7HD12MPV2
        {
            get { return Res.GetString("Platform_Cpp7HD12MPV2"); }
        }



        internal static string Platform_Cpp73SDV2
        {
            get { return Res.GetString("Platform_Cpp73SDV2"); }
        }
        internal static string Platform_Cpp73HD720p30V2
        {
            get { return Res.GetString("Platform_Cpp73HD720p30V2"); }
        }
        internal static string Platform_Cpp73HD720p60V2
        {
            get { return Res.GetString("Platform_Cpp73HD720p60V2"); }
        }
        internal static string Platform_Cpp73HD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp73HD1080p30V2"); }
        }
        internal static string Platform_Cpp73HD1080p60V2
        {
            get { return Res.GetString("Platform_Cpp73HD1080p60V2"); }
        }
        internal static string Platform_Cpp73HD5MPV2
        {
            get { return Res.GetString("Platform_Cpp73HD5MPV2"); }
        }
        internal static string Platform_Cpp73UHDV2
        {
            get { return Res.GetString("Platform_Cpp73UHDV2"); }
        }
        internal static string Platform_Cpp73HD12MPV2
        {
            get { return Res.GetString("Platform_Cpp73HD12MPV2"); }
        }



        internal static string Platform_Cpp13And14xSDV2
        {
            get { return Res.GetString("Platform_Cpp13And14xSDV2"); }
        }
        internal static string Platform_Cpp13And14xHD720p30V2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD720p30V2"); }
        }
        internal static string Platform_Cpp13And14xHD720p60V2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD720p60V2"); }
        }
        internal static string Platform_Cpp13And14xHD1080p30V2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD1080p30V2"); }
        }
        internal static string Platform_Cpp13And14xHD1080p60V2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD1080p60V2"); }
        }
        internal static string Platform_Cpp13And14xHD5MPV2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD5MPV2"); }
        }
        internal static string Platform_Cpp13And14xUHDV2
        {
            get { return Res.GetString("Platform_Cpp13And14xUHDV2"); }
        }
        internal static string Platform_Cpp13And14xHD12MPV2
        {
            get { return Res.GetString("Platform_Cpp13And14xHD12MPV2"); }
        }
        /// <summary>
        /// Group_Stream2And3 is a single key covering both streams, so they share one display text.
        /// </summary>
        internal static string Group_Stream1
        {
            get { return Res.GetString("Group_Stream1"); }
        }
        internal static string Group_Stream2And3
        {
            get { return Res.GetString("Group_Stream2And3"); }
        }

        /// <summary>
        /// Device type names, each resolved by a key equal to the property name.
        /// </summary>
        internal static string DeviceType_Vrm
        {
            get { return Res.GetString("DeviceType_Vrm"); }
        }

        internal static string DeviceType_VrmPool
        {
            get { return Res.GetString("DeviceType_VrmPool"); }
        }

        internal static string DeviceType_PrimaryVrm
        {
            get { return Res.GetString("DeviceType_PrimaryVrm"); }
        }

        internal static string DeviceType_SecondaryVrm
        {
            get { return Res.GetString("DeviceType_SecondaryVrm"); }
        }

        internal static string DeviceType_PrimaryFailoverVrm
        {
            get { return Res.GetString("DeviceType_PrimaryFailoverVrm"); }
        }

        internal static string DeviceType_SecondaryFailoverVrm
        {
            get { return Res.GetString("DeviceType_SecondaryFailoverVrm"); }
        }

        internal static string DeviceType_Vsg
        {
            get { return Res.GetString("DeviceType_Vsg"); }
        }

        internal static string DeviceType_Mvs
        {
            get { return Res.GetString("DeviceType_Mvs"); }
        }

        internal static string DeviceType_TaskActivityMonitor
        {
            get { return Res.GetString("DeviceType_TaskActivityMonitor"); }
        }

        internal static string DeviceType_Iscsi
        {
            get { return Res.GetString("DeviceType_Iscsi"); }
        }

        internal static string DeviceType_Lun
        {
            get { return Res.GetString("DeviceType_Lun"); }
        }

        internal static string DeviceType_Target
        {
            get { return Res.GetString("DeviceType_Target"); }
        }

        internal static string DeviceType_Monitor
        {
            get { return Res.GetString("DeviceType_Monitor"); }
        }

        /// <summary>
        /// DeviceType_Monitor and DeviceType_Monitors are separate keys, so the singular and plural
        /// texts are translated independently.
        /// </summary>
        internal static string DeviceType_Monitors
        {
            get { return Res.GetString("DeviceType_Monitors"); }
        }

        /// <summary>
        /// Subject groups appear here as a device type and again below as SubjectGroupName and
        /// SubjectGroupTitle. All three are distinct keys.
        /// </summary>
        internal static string DeviceType_SubjectGroup
        {
            get { return Res.GetString("DeviceType_SubjectGroup"); }
        }


        internal static string DeviceType_Trs
        {
            get { return Res.GetString("DeviceType_Trs"); }
        }


        internal static string DeviceType_TrsVideoStream
        {
            get { return Res.GetString("DeviceType_TrsVideoStream"); }
        }

        /// <summary>
        /// Bitrate optimization levels, each a separate key. No ordering or numeric value is
        /// attached here, only display text.
        /// </summary>
        internal static string BitrateOptimization_Off
        {
            get { return Res.GetString("BitrateOptimization_Off"); }
        }

        internal static string BitrateOptimization_Maximum
        {
            get { return Res.GetString("BitrateOptimization_Maximum"); }
        }

        internal static string BitrateOptimization_High
        {
            get { return Res.GetString("BitrateOptimization_High"); }
        }

        internal static string BitrateOptimization_Medium
        {
            get { return Res.GetString("BitrateOptimization_Medium"); }
        }

        internal static string BitrateOptimization_Low
        {
            get { return Res.GetString("BitrateOptimization_Low"); }
        }

        internal static string BitrateOptimization_Minimum
        {
            get { return Res.GetString("BitrateOptimization_Minimum"); }
        }
       
        internal static string PredefinedPosition
        {
            get { return Res.GetString("PredefinedPosition"); }
        }

        /// <summary>
        /// Camera control labels. On and off states come as separate keys, so each state has its
        /// own text.
        /// </summary>
        internal static string RvisionSonyNirModeOn
        {
            get { return Res.GetString("RvisionSonyNirModeOn"); }
        }

        internal static string RvisionSonyNirModeOff
        {
            get { return Res.GetString("RvisionSonyNirModeOff"); }
        }
        internal static string RvisionSonyAutoNirModeOn
        {
            get { return Res.GetString("RvisionSonyAutoNirModeOn"); }
        }

        internal static string RvisionSonyAutoNirModeOff
        {
            get { return Res.GetString("RvisionSonyAutoNirModeOff"); }
        }
        internal static string RvisionSonyNirIlluminatorOn
        {
            get { return Res.GetString("RvisionSonyNirIlluminatorOn"); }
        }

        internal static string RvisionSonyNirIlluminatorOff
        {
            get { return Res.GetString("RvisionSonyNirIlluminatorOff"); }
        }    
        
        internal static string RvisionSonyAutoIrisOn
        {
            get { return Res.GetString("RvisionSonyAutoIrisOn"); }
        }

        internal static string RvisionSonyAutoFocusOn
        {
            get { return Res.GetString("RvisionSonyAutoFocusOn"); }
        }

        internal static string RvisionSonyManualFocusOn
        {
            get { return Res.GetString("RvisionSonyManualFocusOn"); }
        }

        /// <summary>
        /// The property name ends in Foucs, but the getter reads a key ending in Focus. Callers use
        /// the property spelling, while the resource table must use the key spelling.
        /// </summary>
        internal static string RvisionSonyToggleAutoManualFoucs
        {
            get { return Res.GetString("RvisionSonyToggleAutoManualFocus"); }
        }

        internal static string RvisionSonyOrientationNormal
        {
            get { return Res.GetString("RvisionSonyOrientationNormal"); }
        }

        internal static string RvisionSonyOrientationInverted
        {
            get { return Res.GetString("RvisionSonyOrientationInverted"); }
        }

        internal static string RvisionSonyTriggerWiperCycle
        {
            get { return Res.GetString("RvisionSonyTriggerWiperCycle"); }
        }

        /// <summary>
        /// Short coded keys such as ON1, OFF1 and SET100 are passed through unchanged. No meaning
        /// is attached to the letters or digits here, so the resource table alone supplies the
        /// text.
        /// </summary>
        internal static string ON1
        {
            get { return Res.GetString("ON1"); }
        }

        internal static string OFF1
        {
            get { return Res.GetString("OFF1"); }
        }

        internal static string ON2
        {
            get { return Res.GetString("ON2"); }
        }

        internal static string OFF2
        {
            get { return Res.GetString("OFF2"); }
        }

        internal static string SET100
        {
            get { return Res.GetString("SET100"); }
        }

        internal static string ON8
        {
            get { return Res.GetString("ON8"); }
        }

        internal static string OFF8
        {
            get { return Res.GetString("OFF8"); }
        }

        /// <summary>
        /// Not every ON key has an OFF partner; ON15 and ON62, among others, stand alone. Code that
        /// pairs them cannot assume a counterpart exists.
        /// </summary>
        internal static string ON15
        {
            get { return Res.GetString("ON15"); }
        }

        internal static string ON62
        {
            get { return Res.GetString("ON62"); }
        }

        internal static string SET900
        {
            get { return Res.GetString("SET900"); }
        }

        internal static string ON100
        {
            get { return Res.GetString("ON100"); }
        }

        internal static string OFF100
        {
            get { return Res.GetString("OFF100"); }
        }

        internal static string ON101
        {
            get { return Res.GetString("ON101"); }
        }

        internal static string OFF101
        {
            get { return Res.GetString("OFF101"); }
        }

        internal static string ON50
        {
            get { return Res.GetString("ON50"); }
        }

        internal static string OFF50
        {
            get { return Res.GetString("OFF50"); }
        }

        internal static string ON51
        {
            get { return Res.GetString("ON51"); }
        }

        internal static string OFF51
        {
            get { return Res.GetString("OFF51"); }
        }

        internal static string ON52
        {
            get { return Res.GetString("ON52"); }
        }

        internal static string OFF52
        {
            get { return Res.GetString("OFF52"); }
        }

        internal static string ON53
        {
            get { return Res.GetString("ON53"); }
        }

        internal static string OFF53
        {
            get { return Res.GetString("OFF53"); }
        }

        internal static string ON24
        {
            get { return Res.GetString("ON24"); }
        }

        internal static string OFF24
        {
            get { return Res.GetString("OFF24"); }
        }

        internal static string ON14
        {
            get { return Res.GetString("ON14"); }
        }

        internal static string ON20
        {
            get { return Res.GetString("ON20"); }
        }

        internal static string OFF20
        {
            get { return Res.GetString("OFF20"); }
        }

        internal static string ON47
        {
            get { return Res.GetString("ON47"); }
        }

        internal static string ON66
        {
            get { return Res.GetString("ON66"); }
        }

        internal static string SET101
        {
            get { return Res.GetString("SET101"); }
        }

        internal static string SET102
        {
            get { return Res.GetString("SET102"); }
        }

        internal static string ON9
        {
            get { return Res.GetString("ON9"); }
        }

        internal static string ON18
        {
            get { return Res.GetString("ON18"); }
        }

        /// <summary>
        /// The keys are not in numeric order, with ON999 and ON997 sitting between unrelated
        /// entries. Lookup is by exact string only, so order does not matter.
        /// </summary>
        internal static string ON999
        {
            get { return Res.GetString("ON999"); }
        }

        internal static string ON997
        {
            get { return Res.GetString("ON997"); }
        }

        internal static string ON3
        {
            get { return Res.GetString("ON3"); }
        }

        internal static string ON4
        {
            get { return Res.GetString("ON4"); }
        }

        internal static string ON43
        {
            get { return Res.GetString("ON43"); }
        }

        internal static string OFF43
        {
            get { return Res.GetString("OFF43"); }
        }

        internal static string ON60
        {
            get { return Res.GetString("ON60"); }
        }

        internal static string OFF60
        {
            get { return Res.GetString("OFF60"); }
        }

        internal static string ON61
        {
            get { return Res.GetString("ON61"); }
        }

        internal static string ON63
        {
            get { return Res.GetString("ON63"); }
        }

        internal static string ON86
        {
            get { return Res.GetString("ON86"); }
        }

        internal static string OFF86
        {
            get { return Res.GetString("OFF86"); }
        }

        internal static string ON30
        {
            get { return Res.GetString("ON30"); }
        }

        internal static string ON44
        {
            get { return Res.GetString("ON44"); }
        }

        internal static string ON11
        {
            get { return Res.GetString("ON11"); }
        }

        internal static string ON42
        {
            get { return Res.GetString("ON42"); }
        }

        internal static string OFF42
        {
            get { return Res.GetString("OFF42"); }
        }

        internal static string ON41
        {
            get { return Res.GetString("ON41"); }
        }

        internal static string ON91
        {
            get { return Res.GetString("ON91"); }
        }

        internal static string ON90
        {
            get { return Res.GetString("ON90"); }
        }

        internal static string OFF90
        {
            get { return Res.GetString("OFF90"); }
        }

        internal static string SET802
        {
            get { return Res.GetString("SET802"); }
        }

        internal static string SET110
        {
            get { return Res.GetString("SET110"); }
        }

        internal static string ON40
        {
            get { return Res.GetString("ON40"); }
        }

        internal static string EventDataConditionSubjectGroups
        {
            get { return Res.GetString("EventDataConditionSubjectGroups"); }
        }

        internal static string TrsStructureNodeName
        {
            get { return Res.GetString("TrsStructureNodeName"); }
        }

        /// <summary>
        /// These device-type keys lack the DeviceType_ prefix used above. They are looked up under
        /// their own names, not as part of that family.
        /// </summary>
        internal static string AudioDeviceType
        {
            get { return Res.GetString("AudioDeviceType"); }
        }

        internal static string RelayDeviceType
        {
            get { return Res.GetString("RelayDeviceType"); }
        }

        internal static string InputDeviceType
        {
            get { return Res.GetString("InputDeviceType"); }
        }

        internal static string CameraDeviceType
        {
            get { return Res.GetString("CameraDeviceType"); }
        }

        internal static string CategoryDevices
        {
            get { return Res.GetString("CategoryDevices"); }
        }

        internal static string SubjectGroupName
        {
            get { return Res.GetString("SubjectGroupName"); }
        }

        internal static string SubjectGroupTitle
        {
            get { return Res.GetString("SubjectGroupTitle"); }
        }

        internal static string Parent
        {
            get { return Res.GetString("Parent"); }
        }

        internal static string Encoder
        {
            get { return Res.GetString("Encoder"); }
        }

        internal static string IscsiDevice
        {
            get { return Res.GetString("IscsiDevice"); }
        }

        internal static string LoadBalancingMode
        {
            get { return Res.GetString("LoadBalancingMode"); }
        }

        internal static string LoadBalancingPeriod
        {
            get { return Res.GetString("LoadBalancingPeriod"); }
        }

        internal static string DistributionDuration
        {
            get { return Res.GetString("DistributionDuration"); }
        }

        internal static string SecondaryTargetUsage
        {
            get { return Res.GetString("SecondaryTargetUsage"); }
        }

        internal static string AllowLargeLuns
        {
            get { return Res.GetString("AllowLargeLuns"); }
        }

        internal static string VideoStreamingGateway
        {
            get { return Res.GetString("VideoStreamingGateway"); }
        }

        /// <summary>
        /// DisplayName here is only a resource key. It returns whatever text the table holds under
        /// that name.
        /// </summary>
        internal static string DisplayName
        {
            get { return Res.GetString("DisplayName"); }
        }

        internal static string AlarmColor
        {
            get { return Res.GetString("AlarmColor"); }
        }

        internal static string CategoryMenu
        {
            get { return Res.GetString("CategoryMenu"); }
        }

        internal static string ScriptType
        {
            get { return Res.GetString("ScriptType"); }
        }

        internal static string Source
        {
            get { return Res.GetString("Source"); }
        }

        /// <summary>
        /// This is the last string property. Like the others, it returns null if the key is absent
        /// from both the current culture's table and the neutral one.
        /// </summary>
        internal static string SupportsUDPEncryption
        {
            get { return Res.GetString("SupportsUDPEncryption"); }
        }

        /// <summary>
        /// Every string property above funnels through here. It looks the key up in the shared
        /// ResourceManager under the current UI culture, falling back through parent cultures to
        /// the neutral resources. An unknown key returns null. If no base resource set can be found
        /// at all, the call throws MissingManifestResourceException.
        /// </summary>
        internal static string GetString(string name)
        {
            // The static constructor always assigns rm before this line can run, so rm is not null
            // here.
            return Res.rm.GetString(name);
        }
        /// <summary>
        /// Opens an embedded sound by base name, building the full resource name as prefix + name +
        /// ".wav". With prefix MyApp. and name GARTEVO_AlarmBell, that gives
        /// MyApp.GARTEVO_AlarmBell.wav. It returns null when no resource has that name. The caller
        /// owns the returned stream and must dispose it.
        /// </summary>
        internal static Stream GetAudioAsStream(string name)
        {
            // Unlike the prefix search, this name match is exact and case-sensitive. If no prefix
            // was found, null concatenates as an empty string, so the name is just name + ".wav".
            return Res.assembly.GetManifestResourceStream(Res.prefix + name + ".wav");
        }

        /// <summary>
        /// Formats a resource string with string.Format. For example, a stored "{0} of {1}" with
        /// list "3", "5" gives "3 of 5". An unknown key passes null as the format, which makes
        /// string.Format throw ArgumentNullException. A placeholder index beyond the end of list
        /// throws FormatException.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(Res.rm.GetString(name), list);
        }

        /// <summary>
        /// The single manager used for all string lookups, built once from the detected prefix.
        /// </summary>
        private static ResourceManager rm;

        /// <summary>
        /// The assembly that declares this class. Both the string lookups and the audio lookups
        /// read from it.
        /// </summary>
        private static Assembly assembly;

        /// <summary>
        /// The text before the resources-file suffix, or null if none matched. Both the string
        /// table's base name and every audio name use it, so the .wav files must carry the same
        /// prefix.
        /// </summary>
        private static string prefix;
        /// <summary>
        /// Runs once, before the first use of any static member, and must finish before rm,
        /// assembly and prefix are read. If it throws, every later use of Res fails with
        /// TypeInitializationException.
        /// </summary>
        static Res()
        {
            // Uses the declaring assembly rather than the calling one, so lookups behave the same
            // whoever calls them.
            Res.assembly = typeof(Res).Assembly;
            // Starts as null. If no name matches, concatenation treats null as empty and the base
            // name becomes plain "Resources".
            Res.prefix = null;
            string[] manifestResourceNames = Res.assembly.GetManifestResourceNames();
            // Every name is tested and the loop never breaks. If several names end in the suffix,
            // the last one in array order sets the prefix.
            for (int i = 0; i < manifestResourceNames.Length; i++)
            {
                // Lowercasing makes the suffix test case-insensitive, while the original name
                // keeps its case for the prefix. For example, MyApp.Resources.resources lowercases
                // to myapp.resources.resources, which is 25 characters long. The last match of the
                // 19-character suffix is at index 6.
                int matchIndex = manifestResourceNames[i].ToLower().LastIndexOf("resources.resources");
                // Accepts only a match that ends the name. In the example 6 == 25 - 19, so it
                // passes. A name such as x.resources.resources.bak matches at index 2, short of
                // its end at 6, and is skipped. Foo.MyResources.resources also passes, giving the
                // prefix Foo.My.
                if (matchIndex >= 0 && matchIndex == manifestResourceNames[i].Length - "resources.resources".Length)
                {
                    // Keeps the original-case text before the suffix, MyApp. in the example, and
                    // overwrites any earlier match.
                    Res.prefix = manifestResourceNames[i].Substring(0, matchIndex);
                }
            }
            // The prefix plus "Resources" rebuilds the base name, MyApp.Resources in the example.
            // ResourceManager appends .resources to it, which finds MyApp.Resources.resources for
            // the neutral culture. Culture-specific variants are sought under the same base name.
            Res.rm = new ResourceManager(Res.prefix +"Resources", Res.assembly);
        }
    }
}
