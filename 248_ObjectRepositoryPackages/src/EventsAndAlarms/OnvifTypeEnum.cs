/*
 * Names the value type of an ONVIF event source: text, boolean or integer.
 */
namespace ObjectRepository.Packages.EventsAndAlarms {
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Types;

    /// <summary>
    /// ONVIF type
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)OnvifTypeEnum.Text, (int)OnvifTypeEnum.Boolean, (int)OnvifTypeEnum.Integer })]
    [EnumFormats(FormatWithPrefix = new string[] { "Text", "Boolean", "Integer" }, FormatWithoutPrefix = new string[] { "Text", "Boolean", "Integer" })]
    public enum OnvifTypeEnum : int {
        // Text is 0 and is therefore the value of an unset field.
        Text = 0,
        Boolean = 1,
        Integer = 2
    }
}
