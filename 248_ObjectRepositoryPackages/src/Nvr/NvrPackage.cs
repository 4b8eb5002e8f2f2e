/*
 * Installs and migrates the NVR and VRM data model and provides static helpers for failover
 * relationships. Install creates four structure objects, each only when none of its type exists.
 * Upgrade runs one numbered migration per call; the steps move legacy backup NVRs into failover
 * objects, rearrange encoders, storages and pools, adjust storage limits and SNMP trap support,
 * and finally remove every NVR-related object. The helpers find NVRs by address and the failover
 * object that controls an NVR, and detach NVRs from failovers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// MajorVersion 21 matches the highest step that Upgrade handles.
    /// </summary>
    [DataPackage(MinorVersion = 0, MajorVersion = 21)]
    public class NvrPackage : IDataPackage
    {
        /// <summary>
        /// Detaches the NVR from the first failover found to control it; returns false when no
        /// failover lists it.
        /// </summary>
        internal static bool RemoveFailoverFromNVR(ObjectBroker broker, NVRDataObject nvr)
        {
            FailoverNVRDataObject failoverNVR = FailoverServer(broker, nvr);
            if (failoverNVR == null)
            {
                return false;
            }

            failoverNVR.ControlledServers.Remove(nvr);
            return true;
        }

        /// <summary>
        /// Linear scan over all failover objects; returns the first whose ControlledServers
        /// contains the NVR, or null.
        /// </summary>
        internal static FailoverNVRDataObject FailoverServer(ObjectBroker broker, NVRDataObject nvr)
        {
            foreach (FailoverNVRDataObject current in broker[typeof(FailoverNVRDataObject)])
            {
                if (current.ControlledServers.Contains(nvr))
                {
                    return current;
                }
            }

            return null;
        }

        /// <summary>
        /// A null broker or a null or empty address returns null without searching.
        /// </summary>
        internal static NVRDataObject FindNVR(ObjectBroker broker, string networkAddress)
        {
            if (broker == null || string.IsNullOrEmpty(networkAddress))
            {
                return null;
            }

            foreach (NVRDataObject current in broker[typeof(NVRDataObject)])
            {
                // Both addresses are upper-cased before comparing, so "nvr-a" matches "NVR-A"; the
                // first match wins.
                if (current.NetworkAddress.ToUpper() == networkAddress.ToUpper())
                {
                    return current;
                }
            }

            return null;
        }

        internal static bool IsFailoverUsed(FailoverNVRDataObject failoverNVR)
        {
            // A null failover counts as unused, as does one controlling no servers.
            return failoverNVR != null && failoverNVR.ControlledServers.Count > 0;
        }

        /// <summary>
        /// Clearing ControlledServers detaches this failover from every NVR at once; a null
        /// argument is ignored.
        /// </summary>
        internal static void RemoveFailoverFromAllNVRs(FailoverNVRDataObject failoverNVR)
        {
            if (failoverNVR != null)
            {
                failoverNVR.ControlledServers.Clear();
            }
        }

        /// <summary>
        /// Each creator does nothing when an object of its type already exists, so Install can
        /// share them with the upgrade steps.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
            CreateLocalStorage(broker);
            CreateVidosNvrNode(broker);
            EnsureLiveOnlyStructureDataObject(broker);
            CreateVrmStructure(broker);
        }

        private void CreateLocalStorage(ObjectBroker broker)
        {
            if (!broker[typeof(LocalStorageDataObject)].Exists())
            {
                var localStorageDataObject = new LocalStorageDataObject();
                broker.Add(localStorageDataObject);
            }
        }

        private void CreateVidosNvrNode(ObjectBroker broker)
        {
            if (!broker[typeof(VidosNvrNodeDataObject)].Exists())
            {
                var vidosNvrNode = new VidosNvrNodeDataObject();
                broker.Add(vidosNvrNode);
            }
        }

        private void EnsureLiveOnlyStructureDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(LiveOnlyStructureDataObject)].Exists())
            {
                var liveOnlyStructureDataObject = new LiveOnlyStructureDataObject();
                // The live-only structure is given a fixed display name that is the type name as a
                // literal string.
                liveOnlyStructureDataObject.DisplayName = "LiveOnlyStructureDataObject";
                broker.Add(liveOnlyStructureDataObject);
            }
        }

        private void CreateVrmStructure(ObjectBroker broker)
        {
            if (!broker[typeof(VrmStructureDataObject)].Exists())
            {
                var vrmStructureDataObject = new VrmStructureDataObject();
                broker.Add(vrmStructureDataObject);
            }
        }

        /// <summary>
        /// Each recognized version runs its step and returns true; an unknown version returns
        /// false.
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            if (newMajorVersion == 2)
            {
                // Converts legacy NVRs flagged as backup servers into FailoverNVRDataObject
                // instances and removes the old objects.
                foreach (NVRDataObject value in helper.Broker[typeof(NVRDataObject)])
                {
                    // IsBackupServer and the old ControlledServers are read through member codes
                    // built by name, so the stored values are reached even though the current
                    // NVRDataObject type is not used to read them.
                    TypeCode memberCode = TypeManager.CreateMemberCode(typeof(NVRDataObject), "IsBackupServer", typeof(bool));
                    bool isBackupServer = (bool)helper.GetMemberValue(DataObject.GetObjectId(value), memberCode, ValueDataType.UndefinedOrOneTimeValue);
                    if (isBackupServer)
                    {
                        TypeCode controlledServersMemberCode = TypeManager.CreateMemberCode(typeof(NVRDataObject), "ControlledServers", typeof(NVRDataObject));
                        FailoverNVRDataObject failoverNVRDataObject = new FailoverNVRDataObject
                        {
                            DisplayName = value.DisplayName,
                            NetworkAddress = value.NetworkAddress
                        };
                        // Each stored reference value is cast to an ObjectId and resolved through
                        // the broker, carrying the legacy controlled servers over to the new
                        // failover object.
                        foreach (ValueAccessor memberValue in helper.GetMemberValues(DataObject.GetObjectId(value), controlledServersMemberCode, ValueDataType.Reference))
                        {
                            NVRDataObject objectById = helper.Broker.GetObjectById<NVRDataObject>((ObjectId)memberValue);
                            failoverNVRDataObject.ControlledServers.Add(objectById);
                        }

                        // The new failover is added before references are moved onto it, and the
                        // old NVR is removed only after GetReferences has been walked, so its
                        // referrers can still be found.
                        helper.Broker.Add(failoverNVRDataObject);

                        foreach (DataObject current in helper.Broker.GetReferences(value))
                        {
                            DeviceEventMappingDataObject deviceEventMapping = current as DeviceEventMappingDataObject;
                            if (deviceEventMapping != null)
                            {
                                // Event mappings are repointed to the failover, while event
                                // conditions get the failover added to their device list; the old
                                // device is not taken out of that list here.
                                deviceEventMapping.Device = failoverNVRDataObject;
                            }

                            EventConditionItem eventConditionItem = current as EventConditionItem;
                            if (eventConditionItem != null)
                            {
                                eventConditionItem.Devices.Add(failoverNVRDataObject);
                            }
                        }

                        helper.Broker.Remove(value);
                    }
                }

                return true;
            }

            if (newMajorVersion == 3)
            {
                CreateLocalStorage(helper.Broker);
                return true;
            }

            if (newMajorVersion == 4)
            {
                CreateVidosNvrNode(helper.Broker);
                return true;
            }

            if (newMajorVersion == 5)
            {
                // Keeps only the VidosNvrDataObject instances listed in the first node's Nvrs,
                // making that node their parent, and removes the rest.
                VidosNvrNodeDataObject first = helper.Broker[typeof(VidosNvrNodeDataObject)].GetFirst<VidosNvrNodeDataObject>();
                foreach (VidosNvrDataObject current in helper.Broker[typeof(VidosNvrDataObject)])
                {
                    if (!first.Nvrs.Contains(current))
                    {
                        helper.Broker.Remove(current);
                    }
                    else
                    {
                        current.Parent = first;
                    }
                }

                return true;
            }

            if (newMajorVersion == 6)
            {
                // Every storage is given a StorageTypeIScsi built with its parameterless
                // constructor, overwriting any earlier value.
                foreach (VrmStorage current in helper.Broker[typeof(VrmStorage)])
                {
                    current.IScsiType = new StorageTypeIScsi();
                }

                return true;
            }

            if (newMajorVersion == 7)
            {
                // Moves every encoder from local storage to the live-only structure; the live-only
                // object is ensured first so GetFirst finds one.
                EnsureLiveOnlyStructureDataObject(helper.Broker);
                var localStorage = (LocalStorageDataObject)helper.Broker[typeof(LocalStorageDataObject)].GetFirst();
                var liveOnly = (LiveOnlyStructureDataObject)helper.Broker[typeof(LiveOnlyStructureDataObject)].GetFirst();

                IList<ObjectRepository.Packages.Vms.EncoderDeviceDataObject> listToRemove = new List<ObjectRepository.Packages.Vms.EncoderDeviceDataObject>();
                foreach (ObjectRepository.Packages.Vms.EncoderDeviceDataObject current in localStorage.Encoders)
                {
                    liveOnly.AddLiveOnlyDevice(current);
                    listToRemove.Add(current);
                    Logger.InfoFormat("Moved Encoder from LocalStorage to LiveOnly: {0}", current);
                }

                // Encoders are removed in a second loop so localStorage.Encoders is not changed
                // while it is being enumerated.
                foreach (ObjectRepository.Packages.Vms.EncoderDeviceDataObject current in listToRemove)
                {
                    localStorage.Encoders.Remove(current);
                }

                return true;
            }

            if (newMajorVersion == 8)
            {
                // Runs the same keep-or-remove pass over Vidos NVRs as version 5.
                VidosNvrNodeDataObject first = helper.Broker[typeof(VidosNvrNodeDataObject)].GetFirst<VidosNvrNodeDataObject>();
                foreach (VidosNvrDataObject current in helper.Broker[typeof(VidosNvrDataObject)])
                {
                    if (!first.Nvrs.Contains(current))
                    {
                        helper.Broker.Remove(current);
                    }
                    else
                    {
                        current.Parent = first;
                    }
                }

                return true;
            }

            if (newMajorVersion == 9)
            {
                foreach (VrmStorage current in helper.Broker[typeof(VrmStorage)])
                {
                    StorageTypeIScsi iScsiType = current.IScsiType;
                    // Known iSCSI types with Minor of 7 or more are shifted up by one, keeping
                    // Text: Minor 7 becomes 8 and 10 becomes 11; unknown types and Minor below 7
                    // are untouched.
                    if (!iScsiType.IsUnknown && iScsiType.Minor >= 7)
                    {
                        current.IScsiType = new StorageTypeIScsi(iScsiType.Minor + 1, iScsiType.Text);
                    }
                }

                return true;
            }

            if (newMajorVersion == 10)
            {
                foreach (VrmStorage current in helper.Broker[typeof(VrmStorage)])
                {
                    // Storages whose type Minor is 11 after the previous step get a new
                    // EseriesStorageDataObject that copies their parent, name, credentials and
                    // management address into ManagementIp1.
                    if (current.IScsiType.Minor == 11)
                    {
                        var eseries = new EseriesStorageDataObject(current.IScsiType)
                        {
                            Parent = current.Parent,
                            DisplayName = current.DisplayName,
                            UserName = current.UserName,
                            Password = current.Password,
                            ManagementIp1 = current.ManagementIp
                        };
                        // The link is set in both directions: the storage points to its new parent
                        // and the parent lists the storage as IscsiController1; the storage itself
                        // is kept.
                        current.EseriesParent = eseries;
                        eseries.IscsiController1 = current;
                    }
                }

                return true;
            }

            if (newMajorVersion == 11)
            {
                foreach (VrmDataObject current in helper.Broker[typeof(VrmDataObject)])
                {
                    // Each VRM gets one new private pool created with itself and 0.
                    current.PrivatePools.Add(new VrmPoolDataObject(current, 0));
                }

                return true;
            }

            if (newMajorVersion == 12)
            {
                foreach (VrmDataObject current in helper.Broker[typeof(VrmDataObject)])
                {
                    // Every VRM is set to the standard HTTP and HTTPS ports, 80 and 443, replacing
                    // any earlier values.
                    current.HttpPort = 80;
                    current.HttpsPort = 443;
                }

                return true;
            }

            if (newMajorVersion == 13)
            {
                foreach (VrmDataObject current in helper.Broker[typeof(VrmDataObject)])
                {
                    // Moves each VRM's storages, encoders and streaming gateways into its first
                    // pool; First() throws InvalidOperationException for a VRM with no pools.
                    VrmPoolDataObject first = current.Pools.First();

                    foreach (VrmStorage storage in current.Storages)
                    {
                        first.PrivateStorages.Add(storage);
                    }

                    foreach (global::ObjectRepository.Packages.Vms.EncoderDeviceDataObject encoder in current.Encoders)
                    {
                        first.PrivateEncoders.Add(encoder);
                    }

                    foreach (StreamingGatewayDataObject gateway in current.StreamingGateways)
                    {
                        first.PrivateStreamingGateways.Add(gateway);
                    }
                }

                return true;
            }

            if (newMajorVersion == 14)
            {
                // The member codes are built from package, type and member names as strings;
                // PrivatePools is paired with a code named Pools, while the other five keep their
                // own names.
                TypeCode networkAddress = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "NetworkAddress", typeof(string));
                TypeCode userName = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "UserName", typeof(string));
                TypeCode password = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "Password", typeof(string));
                TypeCode httpPort = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "HttpPort", typeof(int));
                TypeCode httpsPort = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "HttpsPort", typeof(int));
                TypeCode privatePools = TypeManager.CreateMemberCode("NvrPackage", "VrmDataObject", "Pools", typeof(VrmPoolDataObject));

                helper.MemberCopy(typeof(VrmDataObject), "NetworkAddress", networkAddress);
                helper.MemberCopy(typeof(VrmDataObject), "UserName", userName);
                helper.MemberCopy(typeof(VrmDataObject), "Password", password);
                helper.MemberCopy(typeof(VrmDataObject), "HttpPort", httpPort);
                helper.MemberCopy(typeof(VrmDataObject), "HttpsPort", httpsPort);
                helper.MemberCopy(typeof(VrmDataObject), "PrivatePools", privatePools);

                // After the copies, the VRM structure is ensured and every VRM is added to its
                // Vrms collection.
                CreateVrmStructure(helper.Broker);

                VrmStructureDataObject structure = helper.Broker[typeof(VrmStructureDataObject)].GetFirst<VrmStructureDataObject>();
                foreach (VrmDataObject vrm in helper.Broker[typeof(VrmDataObject)])
                {
                    structure.Vrms.Add(vrm);
                }

                return true;
            }

            if (newMajorVersion == 15)
            {
                // Moves every entry from Vrms to VrmNodes and then empties Vrms; the loop casts
                // each entry to OperatingVrmDataObject, so every entry must be of that type.
                VrmStructureDataObject structure = helper.Broker[typeof(VrmStructureDataObject)].GetFirst<VrmStructureDataObject>();
                foreach (OperatingVrmDataObject vrm in structure.Vrms)
                {
                    structure.VrmNodes.Add(vrm);
                }

                // Clearing happens after the loop so Vrms is not changed while it is enumerated.
                structure.Vrms.Clear();
                return true;
            }

            if (newMajorVersion == 16)
            {
                foreach (VrmStorage current in helper.Broker[typeof(VrmStorage)])
                {
                    // For storages with deviceTypeMinor 24, only a MaxBitrate above 170 is capped:
                    // 200 becomes 170 with 128 sessions, while 150 is left alone.
                    if (current.deviceTypeMinor == 24 && current.MaxBitrate > 170)
                    {
                        current.MaxBitrate = 170;
                        current.MaxSessions = 128;
                    }
                }

                return true;
            }

            if (newMajorVersion == 17)
            {
                foreach (VrmStorage current in helper.Broker[typeof(VrmStorage)])
                {
                    // Unlike version 16, this sets 170 and 128 on every type-24 storage without
                    // managed load balancing, whatever its current bitrate, so 150 is raised to
                    // 170.
                    if (current.deviceTypeMinor == 24 && current.ManagedLoadBalancing == false)
                    {
                        current.MaxBitrate = 170;
                        current.MaxSessions = 128;
                    }
                }

                return true;
            }

            if (newMajorVersion == 18)
            {
                UpgradeV18(helper.Broker);
                return true;
            }

            if (newMajorVersion == 19)
            {
                UpgradeV19(helper.Broker);
                return true;
            }

            if (newMajorVersion == 20)
            {
                UpgradeV20(helper.Broker);
                return true;
            }

            if (newMajorVersion == 21)
            {
                UpgradeV21(helper.Broker);
                return true;
            }

            return false;
        }

        private void UpgradeV18(ObjectBroker broker)
        {
            // Every operating VRM gets random passwords for its non-admin users.
            foreach (OperatingVrmDataObject vrm in broker[typeof(OperatingVrmDataObject)])
            {
                vrm.SetRandomPasswordsForNonAdminUsers();
            }
        }

        private void UpgradeV19(ObjectBroker broker)
        {
            int immediateStorageType = 26;
            int iscsiStorageType = 27;
            // Twenty trap names; a directive is changed only when its InternalName equals one of
            // them exactly, since string equality is case-sensitive.
            string[] interestedAlarmNames 
                        = { "trapFanNormal", "trapFanWarning", "trapFanCritical", 
                            "trapTemperatureNormal", "trapTemperatureWarning", "trapTemperatureCritical", 
                            "trapChassisIntrusion", "trapChassisIntrusionCleared", 
                            "trapStorageSMARTCheckNormal", "trapStorageSMARTCheckWarning", "trapStorageSMARTCheckCritical", 
                            "trapPowerSupplyNormal", "trapPowerSupplyWarning", "trapPowerSupplyCritical", 
                            "trapCpuFaultNormal", "trapCpuFaultWarning", "trapCpuFaultCritical", 
                            "trapStorageAdapterStatusNormal", "trapStorageAdapterStatusWarning", "trapStorageAdapterStatusCritical" };
            foreach (VrmStorageSnmpTrapDirective sdo in broker[typeof(VrmStorageSnmpTrapDirective)])
            {
                if (interestedAlarmNames.Contains(sdo.InternalName))
                {
                    var supportedStorageTypes = sdo.SupportedStorageTypes;
                    // The two storage type numbers are added only when absent, so running the step
                    // again adds no duplicates.
                    if (!supportedStorageTypes.Contains(immediateStorageType))
                    {
                        supportedStorageTypes.Add(immediateStorageType);
                    }

                    if (!supportedStorageTypes.Contains(iscsiStorageType))
                    {
                        supportedStorageTypes.Add(iscsiStorageType);
                    }
                }
            }
        }

        private void UpgradeV20(ObjectBroker broker)
        {
            int dellStorageType = 28;
            // The same twenty trap names as version 19.
            string[] interestedAlarmNames 
                        = { "trapFanNormal", "trapFanWarning", "trapFanCritical", 
                            "trapTemperatureNormal", "trapTemperatureWarning", "trapTemperatureCritical", 
                            "trapChassisIntrusion", "trapChassisIntrusionCleared", 
                            "trapStorageSMARTCheckNormal", "trapStorageSMARTCheckWarning", "trapStorageSMARTCheckCritical", 
                            "trapPowerSupplyNormal", "trapPowerSupplyWarning", "trapPowerSupplyCritical", 
                            "trapCpuFaultNormal", "trapCpuFaultWarning", "trapCpuFaultCritical", 
                            "trapStorageAdapterStatusNormal", "trapStorageAdapterStatusWarning", "trapStorageAdapterStatusCritical" };
            foreach (VrmStorageSnmpTrapDirective sdo in broker[typeof(VrmStorageSnmpTrapDirective)])
            {
                if (interestedAlarmNames.Contains(sdo.InternalName))
                {
                    var supportedStorageTypes = sdo.SupportedStorageTypes;
                    // One storage type number is added to each matching directive, and only when
                    // it is not already present.
                    if (!supportedStorageTypes.Contains(dellStorageType))
                    {
                        supportedStorageTypes.Add(dellStorageType);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all objects of five NVR-related types in a fixed order: Vidos NVRs, their nodes,
        /// redundant NVRs, failover NVRs, then plain NVRs.
        /// </summary>
        internal void UpgradeV21(ObjectBroker broker)
        {
            foreach (VidosNvrDataObject vidosNvr in broker[typeof(VidosNvrDataObject)])
            {
                broker.Remove(vidosNvr);
            }

            foreach (VidosNvrNodeDataObject vidosNvrNode in broker[typeof(VidosNvrNodeDataObject)])
            {
                broker.Remove(vidosNvrNode);
            }

            foreach (RedundantNVRDataObject redundantNvr in broker[typeof(RedundantNVRDataObject)])
            {
                broker.Remove(redundantNvr);
            }

            foreach (FailoverNVRDataObject failoverNvr in broker[typeof(FailoverNVRDataObject)])
            {
                broker.Remove(failoverNvr);
            }

            foreach (NVRDataObject nvr in broker[typeof(NVRDataObject)])
            {
                broker.Remove(nvr);
            }
        }

        /// <summary>
        /// Branch reintegration is not handled: it always returns false with version -1.
        /// </summary>
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion,
                                      string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        /// <summary>
        /// Used only by the version 7 step to log each encoder it moves.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(NvrPackage));
    }
}
