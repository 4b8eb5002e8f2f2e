/*
 * Chooses the Expect 100 setting for ONVIF connections: the default, true or false.
 */
namespace ObjectRepository.Packages.EventsAndAlarms {
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Types;

    /// <summary>
    /// The ONVIF expect 100 enumeration
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)OnvifExpect100Enum.Default, (int)OnvifExpect100Enum.ExpectTrue, (int)OnvifExpect100Enum.ExpectFalse })]
    [EnumFormats(FormatWithPrefix = new string[] { "Default", "True", "False" }, FormatWithoutPrefix = new string[] { "Default", "True", "False" })]
    public enum OnvifExpect100Enum : int {
        // Default is 0, so an unset field means Default rather than either explicit choice.
        Default = 0,
        ExpectTrue = 1,
        ExpectFalse = 2
    }
}
