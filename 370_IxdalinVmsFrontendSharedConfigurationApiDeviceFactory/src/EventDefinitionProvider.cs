using System;
using System.Linq;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory
{
    /// <summary>
    /// Finds the imported ONVIF event definition a new ONVIF encoder gets by default (113's device tree, 045's scan):
    /// the definition named as default for the encoder's manufacturer and model (248's IsMatchingDefaultModel), else
    /// the manufacturer's definition that names no model, else none.
    /// </summary>
    public class EventDefinitionProvider
    {
        private readonly IObjectBroker broker;

        public EventDefinitionProvider(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public OnvifEventDefinitionDataObject FindDefaultEventDefinition(string manufacturer, string model)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                return null;
            }
            var ofManufacturer = broker[typeof(OnvifEventDefinitionDataObject)].ToArray<OnvifEventDefinitionDataObject>()
                .Where(d => string.Equals(d.DefaultForManufacturer, manufacturer, StringComparison.OrdinalIgnoreCase))
                .ToList();
            return ofManufacturer.FirstOrDefault(d => d.IsMatchingDefaultModel(model)) ?? ofManufacturer.FirstOrDefault(d => d.IsEmptyDefaultModel);
        }
    }
}
