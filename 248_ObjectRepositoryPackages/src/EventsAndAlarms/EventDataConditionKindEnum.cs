/*
 * Names the kinds of data condition an event can carry: none, or membership in subject groups.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// The key list and both format lists run in the same order, so 0 is shown as "None" and 1 as
    /// the subject group text.
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)EventDataConditionKindEnum.None, (int)EventDataConditionKindEnum.SubjectGroups })]
    [EnumFormats( 
        FormatWithPrefix = new string[] { "None", "Lives in subject group(s):" }, 
        FormatWithoutPrefix = new string[] { "None", "Lives in subject group(s):" })]
    public enum EventDataConditionKindEnum : int 
    {
        // None is 0 and is therefore the value of an unset field.
        None = 0,
        SubjectGroups = 1
    }
}
