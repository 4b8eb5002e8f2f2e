namespace ObjectRepository.Packages
{
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;
    using System;
    
    /// <summary>
    /// Encoder stream enumeration
    /// </summary>
    [StaticEnum(Keys = new Int32[] { (Int32)EncoderStreamEnum.None, (Int32)EncoderStreamEnum.Stream1, (Int32)EncoderStreamEnum.Stream2, (Int32)EncoderStreamEnum.Stream3 })]
    [EnumFormats(FormatWithPrefix = new String[] { "None", "Stream1", "Stream2", "Stream3" }, FormatWithoutPrefix = new String[] { "None", "Stream1", "Stream2", "Stream3" })]
    public enum EncoderStreamEnum : int
    {
        // None means no stream is chosen; streams are numbered from 1.
        None = 0,
        Stream1 = 1,
        Stream2 = 2,
        Stream3 = 3,

        // The first and second stream under the names the recording presets use.
        Primary = Stream1,
        Secondary = Stream2,
        // The stream shown live when no recording stream is chosen (not in the keys: not stored).
        Live = 4
    }
}
