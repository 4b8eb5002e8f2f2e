/*
 * Hooks SNMP trap support into the configuration client and keeps the object repository in step
 * with an imported SNMP trap receiver configuration. The static entry point forwards host messages
 * to one shared instance, whose load step registers a menu for RMonAndSnmpNode nodes and an editor
 * for SnmpTrapReceiverDeviceDataObject. SnmpTrapConfigurationProvider imports the configuration
 * once and caches it, then writes receivers, VRM trap directives, filter rules and alarm mappings
 * into the object broker. Enabling or disabling monitoring re-applies that import first, then
 * edits the network address lists of the receivers reached through the directives.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.SnmpTrapUiControls.Properties;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp;
using System;
using System.Linq;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// Class representing the SNMP trap menu and editor extension.
    /// </summary>
    public class SnmpTrapEntryPoint : EntryPoint
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpTrapEntryPoint"/> class.
        /// </summary>
        private SnmpTrapEntryPoint()
        {
        }
        #endregion

        #region Instance Property cannot refactored

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public SnmpTrapEntryPoint Instance => entryPoint;

        #endregion

        #region Public Methods

        /// <summary>
        /// The entry point.
        /// </summary>
        /// <param name="msg">
        /// The message.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The result of processing the message.
        /// </returns>
        [RxEntryPointAttribute]
        public static bool Entry(Message msg, object data)
        {
            // Host messages go to the single shared instance created in the static field below,
            // not to a new object per call.
            return entryPoint.ProcessEntryPoint(msg, data);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// called to load the entry point.
        /// </summary>
        /// <param name="data">
        /// is the data to be sent with Load command.
        /// </param>
        /// <returns>
        /// true if the entry point was loaded successfully.
        /// </returns>
        protected override bool OnLoad(object data)
        {
            // Menus are registered before editors; both registrations only add providers and
            // cannot fail here, so loading always reports success.
            RegisterMenus();
            registerEditors();

            return true;
        }

        private void RegisterMenus()
        {
            MenuProviderFactory.MenuProvider.Add(
                typeof(RMonAndSnmpNode),
                new SnmpTrapStructureMenu());
        }

        private void registerEditors()
        {
            EditorProviderFactory.Instance.RegisterProvider(
                typeof(SnmpTrapReceiverDeviceDataObject),
                new SnmpTrapReceiverEditor());
        }
        /// <summary>
        /// called to unload the entry point.
        /// </summary>
        /// <param name="data">
        /// is the data to be sent with Unload command.
        /// </param>
        /// <returns>
        /// true if the entry point was unloaded successfully.
        /// </returns>
        protected override bool OnUnload(object data)
        {
            // Nothing registered in OnLoad is removed when unloading.
            return true;
        }

        /// <summary>
        /// Static initialization runs before the first access to Entry, so entryPoint is set by the
        /// time any message arrives.
        /// </summary>
        private static SnmpTrapEntryPoint entryPoint = new SnmpTrapEntryPoint();

        #endregion
    }

    internal class SnmpTrapConfigurationProvider : ISnmpTrapConfigurationProvider
    {
        private readonly ObjectRepository.IObjectBroker objectBroker;
        private readonly Model.ISnmpTrapConfigurationImporter configurationImporter;
        /// <summary>
        /// Cached result of configurationImporter.Import(); stays null until an import returns a
        /// value.
        /// </summary>
        private Model.SnmpTrapReceiverConfiguration snmpTrapReceiverConfiguration;


        public SnmpTrapConfigurationProvider(
            ObjectRepository.IObjectBroker objectBroker, Model.ISnmpTrapConfigurationImporter configurationImporter)
        {
            this.objectBroker = objectBroker;
            this.configurationImporter = configurationImporter;
        }

        private bool EnsureSnmpTrapConfigurationImported()
        {
            // The importer is called only while the cache is null, so a null result is retried on
            // the next call and a non-null one is reused for the provider's lifetime.
            snmpTrapReceiverConfiguration = snmpTrapReceiverConfiguration ?? configurationImporter.Import();
            return snmpTrapReceiverConfiguration != null;
        }

        /// <summary>
        /// Runs the import (if not cached) and then writes it into the broker on every call;
        /// repeated runs update the objects found through each directive's InternalName instead of
        /// creating new ones.
        /// </summary>
        internal bool EnsureSnmpTrapConfigurationPersisted()
        {
            if (!EnsureSnmpTrapConfigurationImported())
            {
                return false;
            }
            ImportSnmpTrapConfiguration(snmpTrapReceiverConfiguration);

            return true;
        }

        #region ISnmpTrapConfigurationProvider Members

        public bool IsSnmpTrapMonitoringSupported(int iScsiDeviceType)
        {
            if (!EnsureSnmpTrapConfigurationImported())
            {
                return false;
            }
            // Support is read from the imported configuration, not from the broker: a type is
            // supported when any directive's iSCSI types include it, e.g. type 3 with directives
            // listing {1,3} and {2} gives true.
            return 
                snmpTrapReceiverConfiguration.ISCSISnmpTrapReceiverDirectives.Any(
                    directive => directive.GetIscsiTypes().Contains(iScsiDeviceType));
        }

        public bool IsSnmpTrapMonitoringEnabled(System.Net.IPAddress iScsiNetworkAddress)
        {
            // Reads the broker's current directives without importing first, so it reports false
            // for every address until directives exist there.
            return GetSnmpTrapNetworkAddressLists().Any(list => list.IsIPinDeviceList(iScsiNetworkAddress));
        }

        public bool EnableSnmpTrapMonitoring(int iScsiDeviceType, System.Net.IPAddress iScsiNetworkAddress)
        {
            // The configuration is written to the broker first, so the directives filtered by
            // device type exist before their lists are changed.
            if (!EnsureSnmpTrapConfigurationPersisted())
            {
                return false;
            }
            var result = false;

            foreach (var list in GetSnmpTrapNetworkAddressLists(iScsiDeviceType))
            {
                // The non-short-circuit | makes AddSingleDevice run for every matching list; the
                // result is true if any one call returned true.
                result = list.AddSingleDevice(iScsiNetworkAddress) | result;
            }

            return result;
        }

        public bool DisableSnmpTrapMonitoring(System.Net.IPAddress iScsiNetworkAddress)
        {
            // Unlike enabling, removal is tried on the lists of all directives, whatever device
            // type they support.
            if (!EnsureSnmpTrapConfigurationPersisted())
            {
                return false;
            }
            var result = false;

            foreach (var list in GetSnmpTrapNetworkAddressLists())
            {
                // Every list is visited even after a true result, so the address is removed from
                // each list that holds it.
                result = list.RemoveSingleRangeDevice(iScsiNetworkAddress) | result;
            }

            return result;
        }

        #endregion

        private void ImportSnmpTrapConfiguration(Model.SnmpTrapReceiverConfiguration snmpTrapConfiguration)
        {
            // Maps resource keys to strings for the current culture, falling back to parent
            // cultures, so receiver names can be given localized display names.
            var resourceDictionary =
                Properties.SnmpTrapConfigurationResources.ResourceManager
                          .GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true)
                          .Cast<System.Collections.DictionaryEntry>()
                          .ToDictionary(entry => entry.Key.ToString(), entry => entry.Value.ToString());

            #region Create/Update Directives/Devices
            foreach (var directive in snmpTrapConfiguration.ISCSISnmpTrapReceiverDirectives)
            {
                var trapReceiver = directive.GetSnmpTrapReceiver(snmpTrapConfiguration);
                // A directive is found by InternalName equal to the configured trap receiver; this
                // decides between creating new objects and updating existing ones.
                var vrmTrapDirective =
                    objectBroker[typeof (ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective)]
                    .Filter("InternalName", directive.TrapReceiver)
                    .GetFirst<ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective>();

                SnmpTrapReceiverDeviceDataObject trapReceiverDeviceDataObject = null;
                // A receiver whose Name is a resource key gets the localized string; otherwise the
                // configured display name is used.
                var displayName = resourceDictionary.ContainsKey(trapReceiver.Name)
                                      ? resourceDictionary[trapReceiver.Name]
                                      : trapReceiver.DisplayName.Value;
                if (vrmTrapDirective == null)
                {
                    trapReceiverDeviceDataObject = new SnmpTrapReceiverDeviceDataObject(displayName, string.Empty,null);

                    // The receiver is added to the broker before the directive that points at it
                    // is created.
                    objectBroker.Add(trapReceiverDeviceDataObject);
                    foreach (var filterSetting in trapReceiver.SnmpTrapFilterSetting)
                    {
                        trapReceiverDeviceDataObject.SnmpTrapFilterRules.SnmpTrapFilterSettings.Add(
                            new SnmpTrapFilterSettingDataObject(filterSetting.OID,filterSetting.Value.Value));
                    }

                    // InternalName is set to the same value the lookup above filters on, so later
                    // imports find this directive and take the update path.
                    vrmTrapDirective = new ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective
                    {
                        Target = trapReceiverDeviceDataObject,
                        InternalName = directive.TrapReceiver
                    };
                    objectBroker.Add(vrmTrapDirective);
                    foreach (var iscsiType in directive.GetIscsiTypes())
                    {
                        // These types are what the device-type filter in
                        // GetSnmpTrapNetworkAddressLists(int) matches against.
                        vrmTrapDirective.SupportedStorageTypes.Add(iscsiType);
                    }
                }
                else
                {
                    trapReceiverDeviceDataObject =
                        (SnmpTrapReceiverDeviceDataObject)vrmTrapDirective.Target;

                    // An existing receiver's display name is replaced only when the configuration
                    // marks it as an override and the name differs.
                    if (trapReceiver.DisplayName.Override)
                    {
                        if (!displayName.Equals(trapReceiverDeviceDataObject.DisplayName))
                        {
                            trapReceiverDeviceDataObject.DisplayName = displayName;
                        }
                    }

                    // Lookups use this snapshot, so only settings that existed before the loop are
                    // matched by OID; settings missing from the configuration are left in place.
                    var tempSnmpTrapFilterSettings =
                        trapReceiverDeviceDataObject.SnmpTrapFilterRules.SnmpTrapFilterSettings.ToList();

                    foreach (var filterSetting in trapReceiver.SnmpTrapFilterSetting)
                    {
                        var existingSetting =
                            tempSnmpTrapFilterSettings.FirstOrDefault(
                                settingDataObject => settingDataObject.OID.Equals(filterSetting.OID));

                        if (existingSetting != null)
                        {
                            // A matching OID keeps its current value unless the configured value
                            // differs and is marked as an override.
                            if ((!existingSetting.Value.Equals(filterSetting.Value.Value)) && filterSetting.Value.Override)
                            {
                                existingSetting.Value = filterSetting.Value.Value;
                            }
                        }
                        else
                        {
                            trapReceiverDeviceDataObject.SnmpTrapFilterRules.SnmpTrapFilterSettings.Add(
                                new SnmpTrapFilterSettingDataObject(filterSetting.OID, filterSetting.Value.Value));
                        }
                    }
                }

                // Runs for new and existing receivers alike, so the alarm schedule follows the
                // configuration on every import.
                EnsureTriggerAlarm(trapReceiverDeviceDataObject, trapReceiver.TriggersAlarm);
            }
            #endregion
        }

        private void EnsureTriggerAlarm(SnmpTrapReceiverDeviceDataObject trapReceiverDataObject, bool triggersAlarm)
        {
            // The mapping is looked up by its Device, so each receiver is expected to have at most
            // one that is acted on here.
            var eventMapping = objectBroker[typeof (ObjectRepository.Packages.EventsAndAlarms.DeviceEventMappingDataObject)].Filter("Device",trapReceiverDataObject).GetFirst<ObjectRepository.Packages.EventsAndAlarms.DeviceEventMappingDataObject>();
            var alwaysSchedule = objectBroker[typeof (ObjectRepository.Packages.Schedules.DefaultAlwaysScheduleDataObject)].GetFirst<ObjectRepository.Packages.Schedules.DefaultAlwaysScheduleDataObject>();

            if (eventMapping != null)
            {
                // For an existing mapping only the alarm schedule changes: the always schedule
                // when alarms are triggered, null when they are not.
                eventMapping.EventSetting.AlarmSchedule = triggersAlarm ? alwaysSchedule : null;
            }
            else
            {
                // A new mapping starts from the state condition of the event type named
                // SnmpTrapEventId and its default alarm setting.
                var eventType = objectBroker[typeof (ObjectRepository.Packages.EventsAndAlarms.EventTypeDataObject)].Filter("Name",
                    "SnmpTrapEventId").GetFirst<ObjectRepository.Packages.EventsAndAlarms.EventTypeDataObject>();
                var eventStateCondition = objectBroker[typeof (ObjectRepository.Packages.EventsAndAlarms.EventStateConditionDataObject)].Filter("EventType", eventType).GetFirst<ObjectRepository.Packages.EventsAndAlarms.EventStateConditionDataObject>();
                var alarmSetting = (ObjectRepository.Packages.EventsAndAlarms.AlarmSettingItem)eventStateCondition.DefaultAlarmSetting;

                // The alarm setting's title takes the receiver's display name, which at this point
                // is the localized or overridden name set above.
                alarmSetting.Title = trapReceiverDataObject.DisplayName;

                // Logging always uses the always schedule, while the script schedule and scriptlet
                // come from the condition's initial event setting.
                eventMapping = new ObjectRepository.Packages.EventsAndAlarms.DeviceEventMappingDataObject
                {
                    Device = trapReceiverDataObject,
                    AlarmSetting = alarmSetting,
                    EventSetting = new ObjectRepository.Packages.EventsAndAlarms.EventSettingItem
                    {
                        AlarmSchedule = triggersAlarm ? alwaysSchedule : null,
                        LogSchedule = alwaysSchedule,
                        ScriptSchedule = eventStateCondition.InitialEventSetting.ScriptSchedule,
                        ReferencedScriptlet = eventStateCondition.InitialEventSetting.ReferencedScriptlet
                    },
                    EventStateCondition = eventStateCondition
                };

                objectBroker.Add(eventMapping);
            }
        }

        private System.Collections.Generic.IEnumerable<SnmpTrapDeviceListDataObject> GetSnmpTrapNetworkAddressLists(
            int iScsiDeviceType)
        {
            // Keeps only directives whose stored supported types contain the given device type.
            var filteredDirectives = GetVrmStorageSnmpTrapDirectives().Where(
                    directive => directive.SupportedStorageTypes.Contains(iScsiDeviceType));

            return GetSnmpTrapNetworkAddressLists(filteredDirectives);
        }

        private System.Collections.Generic.IEnumerable<SnmpTrapDeviceListDataObject> GetSnmpTrapNetworkAddressLists()
        {
            var vrmStorageSnmpTrapDirectives = GetVrmStorageSnmpTrapDirectives();

            return GetSnmpTrapNetworkAddressLists(vrmStorageSnmpTrapDirectives);
        }

        private System.Collections.Generic.IEnumerable<SnmpTrapDeviceListDataObject> GetSnmpTrapNetworkAddressLists(
            System.Collections.Generic.IEnumerable<ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective>
                vrmStorageSnmpTrapDirectives)
        {
                // OfType drops targets that are null or not trap receivers, so each directive
                // contributes at most one list.
                var trapReceivers =
                    vrmStorageSnmpTrapDirectives.Select(directive => directive.Target).OfType<SnmpTrapReceiverDeviceDataObject>();

                // The sequence is evaluated lazily, so the directives' targets are read when
                // callers enumerate it, not when this method returns.
                return trapReceivers.Select(receiver => receiver.NetworkAddressList);
        }

        private System.Collections.Generic.IEnumerable<ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective> GetVrmStorageSnmpTrapDirectives()
        {
            // Every VrmStorageSnmpTrapDirective in the broker, cast from the untyped broker
            // collection.
            return objectBroker[typeof (ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective)].Cast<ObjectRepository.Packages.Nvr.VrmStorageSnmpTrapDirective>();
        }
    }
}
