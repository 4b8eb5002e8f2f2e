/*
 * Declares an ONVIF event source's definition, device number, topic, source item, value, value
 * type and trigger flag.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    public interface IOnvifEventSource
    {
        OnvifEventDefinitionDataObject EventDefinition { get; set; }
        int DeviceNumber { get; set; }
        string Topic { get; set; }
        string SourceItem { get; set; }
        string SourceValue { get; set; }
        OnvifTypeEnum SourceType { get; set; }
        bool TriggerEvent { get; set; }
    }
}
