/*
 * Numbers the GOP structures a recording can use.
 */
namespace ObjectRepository.Packages.RecordingSettings {
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages;
    using ObjectRepository.Types;
    using System;

    /// <summary>
    /// GOP structure enumeration
    /// </summary>
    [StaticEnum(Keys = new Int32[] { (Int32)GopStructureEnum.IP, (Int32)GopStructureEnum.IBP, (Int32)GopStructureEnum.IBBP })]
    [EnumFormats(FormatWithPrefix = new String[] { "IP", "BP", "BBP" }, FormatWithoutPrefix = new String[] { "IP", "BP", "BBP" })]
    public enum GopStructureEnum : int {
        // The display strings drop the leading I, so IBP shows as "BP". IPOnly (3) has neither a
        // key nor a display string.
        IP = 0,
        IBP = 1,
        IBBP = 2,

        // The name of the quality profile dialog (121).
        IPOnly = 3
    }
}
